using System;
using BraveRia.Schema.SD;

namespace Zalvazo.CustomArgs
{
    /// <summary>
    /// A profile and its controller replace the ones shown.
    /// </summary>
    public class NewProfileDataArgs : EventArgs
    {
        public NewProfileDataArgs(Profile profile, Controller controller)
        {
            Profile = profile;
            Controller = controller;
        }

        public Profile Profile { get; private set; }
        public Controller Controller { get; private set; }
    }

    /// <summary>
    /// Base of the events about one shift state.
    /// </summary>
    public class ShiftStateArgs : EventArgs
    {
        public ShiftStateArgs(Shift shiftState)
        {
            ShiftState = shiftState;
        }

        public Shift ShiftState { get; private set; }
    }

    public class ShiftStateAddedArgs : ShiftStateArgs
    {
        public ShiftStateAddedArgs(Shift shiftState) : base(shiftState) { }
    }

    public class ShiftStateDeletedArgs : ShiftStateArgs
    {
        public ShiftStateDeletedArgs(Shift shiftState) : base(shiftState) { }
    }

    public class ShiftStateSelectionChangeArgs : ShiftStateArgs
    {
        public ShiftStateSelectionChangeArgs(Shift shiftState) : base(shiftState) { }
    }

    public class ToolStripVisibleArgs : EventArgs
    {
        public ToolStripVisibleArgs(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// Asks the editor to show the view with this id.
    /// </summary>
    public class SetViewByIdArgs : EventArgs
    {
        public SetViewByIdArgs(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// Events that carry no data of their own.
    /// </summary>
    public class NoArgs : EventArgs { }
    public class ShiftStateDataChangeArgs : EventArgs { }
    public class ControlSelectionChangeArgs : EventArgs { }
    public class HidDeviceOpenedArgs : EventArgs { }
    public class HidDeviceClosedArgs : EventArgs { }
    public class SeedChangedArgs : EventArgs { }
    public class DeleteProfileEventArgs : EventArgs { }
    public class ProfileButtonActivatedChanged : EventArgs { }
    public class ViewButtonActivatedChanged : EventArgs { }
    public class BrandingChanged : EventArgs { }
    public class DeviceChangedArgs : EventArgs { }
    public class GenericViewButtonEventArgs : EventArgs { }
    public class StartupProfileChangedEventArgs : EventArgs { }
    public class ProfileRenamedEventArgs : EventArgs { }
    public class ContactUsArgs : EventArgs { }
    public class DownloadProfilesArgs : EventArgs { }
    public class DownloadSoftwareArgs : EventArgs { }
    public class ViewManualArgs : EventArgs { }
}
