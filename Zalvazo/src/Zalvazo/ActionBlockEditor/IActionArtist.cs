/*
 * Contract for an action block editor element: it holds the actions for one device type, exposes
 * its child controls and what lies under the mouse, and can clone itself.
 */
using System.Windows.Controls;

namespace Zalvazo.ActionBlockEditor
{
    public interface IActionArtist
    {
        BraveRia.Schema.SD.Event.EnumDeviceType DeviceType { get; }
        bool IsMultiAction { get; set; }
        BraveRia.Schema.SD.Action[] Actions { get; }
        UserControl ElementUnderMouse { get; }
        ITimeArtist TimeArtistUnderMouse { get; }
        UIElementCollection Children { get; }
        bool AddAction(BraveRia.Schema.SD.Action action);
        IActionArtist Clone();
        void SetActionTime(uint time);
    }
}
