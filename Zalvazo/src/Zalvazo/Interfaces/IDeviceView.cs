/*
 * Profile view for a device, given a resource stream source and an id.
 */
namespace Zalvazo.Interfaces
{
    public interface IDeviceView : IProfileView
    {
        void Initialize(IGetStreamData resources);
        void SetId(string id);
    }
}
