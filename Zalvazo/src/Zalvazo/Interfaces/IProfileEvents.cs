/*
 * Gathers the profile editor's notification channels, each exposed as an INotify that parts can
 * register with and broadcast on. The channels cover profile data, shift states, control data and
 * selection, live control values, language, HID devices being opened, closed, plugged in and
 * removed, seeds, editor focus and closing, toolbar visibility, profile commands, view and
 * branding changes, the startup profile, renaming, and external modification.
 */
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using System;

namespace Zalvazo.Interfaces
{
    public interface IProfileEvents
    {
	    INotify<NewProfileDataArgs> NewProfileData { get; }

	    INotify<ShiftStateAddedArgs> ShiftStateAdded { get; }
	    INotify<ShiftStateDeletedArgs> ShiftStateDeleted { get; }
	    INotify<ShiftStateDataChangeArgs> ShiftStateDataChange { get; }
	    INotify<ShiftStateSelectionChangeArgs> ShiftStateSelectionChange { get; }

	    INotify<ControlDataChangeArgs> ControlDataChange { get; }
	    INotify<ControlSelectionChangeArgs> ControlSelectionChange { get; }

	    /// <summary>
	    /// Carries live control values as HidControlEventArgs, apart from the edited control data
	    /// channels above.
	    /// </summary>
	    INotify<HidControlEventArgs> ControlValueChanged { get; }

	    INotify<NoArgs> LanguageChanged { get; }

	    INotify<HidDeviceOpenedArgs> HidDeviceOpened { get; }
	    INotify<HidDeviceClosedArgs> HidDeviceClosed { get; }
	    INotify<DeviceChangeEventArgs> HidDevicePluggedIn { get; }
	    INotify<DeviceChangeEventArgs> HidDeviceRemoved { get; }
        INotify<SeedChangedArgs> SeedChanged { get; }

	    /// <summary>
	    /// These editor lifecycle channels use plain EventArgs rather than NoArgs.
	    /// </summary>
	    INotify<EventArgs> EditorClosing { get; }
	    INotify<EventArgs> EditorGotFocus { get; }
	    INotify<EventArgs> EditorLostFocus { get; }

	    INotify<ToolStripVisibleArgs> ToolStripVisible { get; }

	    /// <summary>
	    /// Every command channel but delete carries NoArgs; delete carries DeleteProfileEventArgs.
	    /// </summary>
	    INotify<NoArgs> Command_SaveProfile { get; }
	    INotify<NoArgs> Command_SaveasProfile { get; }
	    INotify<NoArgs> Command_OpenProfile { get; }
	    INotify<DeleteProfileEventArgs> Command_DeleteProfile { get; }
	    INotify<NoArgs> Command_TestProfile { get; }
	    INotify<NoArgs> Command_NewProfile { get; }
	    INotify<NoArgs> Command_ActivateProfile { get; }

	    INotify<NoArgs> Command_ViewPressed { get; }
	    INotify<NoArgs> Command_PrintProfile { get; }
	    INotify<NoArgs> Command_ClearProfile { get; }
	    INotify<ProfileButtonActivatedChanged> ProfileButtonActivatedChanged { get; }
        INotify<ViewButtonActivatedChanged> ViewButtonActivatedChanged { get; }

        INotify<BrandingChanged> BrandingChanged { get; }

        INotify<SetViewByIdArgs> SetViewById { get; }

        INotify<DeviceChangedArgs> DeviceChanged { get; }

        INotify<GenericViewButtonEventArgs> GenericViewButton { get; }

        INotify<StartupProfileChangedEventArgs> StartupProfileChanged { get; }

        INotify<ProfileRenamedEventArgs> ProfileRenamed { get; }

        INotify<NoArgs> ProfileModifiedExternally { get; }
    }
}
