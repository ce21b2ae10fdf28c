/*
 * Supplies a device's profile views, optionally per skin id, and its application view per skin.
 */
using System.Collections.ObjectModel;

namespace Zalvazo.Interfaces
{
    public interface IProfileDevice
    {
        ReadOnlyCollection<IProfileView> Views();
        ReadOnlyCollection<IProfileView> Views(string skinId);
        IApplicationView ApplicationView(string skinId);
    }
}
