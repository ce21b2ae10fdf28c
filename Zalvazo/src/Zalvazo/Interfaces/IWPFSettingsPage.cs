/*
 * Contract for a WPF settings page: enable, relocalise, tear down.
 */
using System.Windows.Controls;

namespace Zalvazo.Interfaces
{
    public interface IWPFSettingsPage
    {
        bool IsEnabled { get; set; }

        void ApplyLocalisationStrings();
        void Uninitialize();
    }
}
