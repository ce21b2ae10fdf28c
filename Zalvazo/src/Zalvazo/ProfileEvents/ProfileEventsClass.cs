/*
 * Groups the application's events into one object. Each event is a Notifier created when the
 * object is constructed and exposed read-only as INotify, so listeners register on the same
 * notifier that a sender broadcasts on. For some events, a FirstHandler method fills the
 * notifier's single OptionalFirstHandler slot, which Broadcast calls before the registered
 * handlers. Senders and listeners only meet if they use the same instance, which
 * EventsInstance.Events provides; a separately constructed ProfileEventsClass has its own
 * independent notifiers.
 */
using System;
using Zalvazo.Interfaces;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;

namespace Zalvazo.ProfileEvents
{
    /// <summary>
    /// Contains only wiring. Every getter returns the same field each time and every FirstHandler
    /// method is a plain assignment, so all ordering rules live in Notifier.Broadcast.
    /// </summary>
    public class ProfileEventsClass : IProfileEvents
    {
        /// <summary>
        /// No FirstHandler method is offered for this event, so listeners added with Register run
        /// only in the order they were added.
        /// </summary>
        public INotify<NewProfileDataArgs> NewProfileData
        {
            get
            {
                return nNewProfileData;
            }
        }
        public INotify<ShiftStateAddedArgs> ShiftStateAdded
        {
            get
            {
                return nShiftStateAdded;
            }
        }
        /// <summary>
        /// Assigns rather than adds: a second call replaces the earlier first handler, and passing
        /// null clears the slot, because Broadcast checks it for null.
        /// </summary>
        public void ShiftStateAddedFirstHandler(Handler<ShiftStateAddedArgs> handler)
        {
            nShiftStateAdded.OptionalFirstHandler = handler;
        }
        public INotify<ShiftStateDeletedArgs> ShiftStateDeleted
        {
            get
            {
                return nShiftStateDeleted;
            }
        }
        /// <summary>
        /// Follows the same single-slot rule as ShiftStateAddedFirstHandler. The handler runs ahead
        /// of the registered ones only when the broadcast argument is not null.
        /// </summary>
        public void ShiftStateDeletedFirstHandler(Handler<ShiftStateDeletedArgs> handler)
        {
            nShiftStateDeleted.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// Shift-state data changes and selection changes use two separate notifiers, so a
        /// broadcast on one does not reach listeners of the other.
        /// </summary>
        public INotify<ShiftStateDataChangeArgs> ShiftStateDataChange
        {
            get
            {
                return nShiftStateDataChange;
            }
        }
        public INotify<ShiftStateSelectionChangeArgs> ShiftStateSelectionChange
        {
            get
            {
                return nShiftStateSelectionChange;
            }
        }
        /// <summary>
        /// Paired with ControlDataChangeFirstHandler below. That first handler sees each non-null
        /// data-change argument before any registered listener does.
        /// </summary>
        public INotify<ControlDataChangeArgs> ControlDataChange
        {
            get
            {
                return nControlDataChange;
            }
        }
        /// <summary>
        /// Notifier does not catch exceptions thrown by this first handler. They propagate to the
        /// code that broadcast, and the registered listeners for that broadcast are not called.
        /// </summary>
        public void ControlDataChangeFirstHandler(Handler<ControlDataChangeArgs> handler)
        {
            nControlDataChange.OptionalFirstHandler = handler;
        }
        public INotify<ControlSelectionChangeArgs> ControlSelectionChange
        {
            get
            {
                return nControlSelectionChange;
            }
        }
        public INotify<HidControlEventArgs> ControlValueChanged
        {
            get
            {
                return nControlValueChanged;
            }
        }
        public INotify<NoArgs> LanguageChanged
        {
            get
            {
                return nLanguageChanged;
            }
        }
        /// <summary>
        /// Among the HidDevice events, only device opening has a first-handler slot;
        /// HidDeviceClosed, HidDevicePluggedIn and HidDeviceRemoved have none.
        /// </summary>
        public INotify<HidDeviceOpenedArgs> HidDeviceOpened
        {
            get
            {
                return nHidDeviceOpened;
            }
        }
        public void HidDeviceOpenedFirstHandler(Handler<HidDeviceOpenedArgs> handler)
        {
            nHidDeviceOpened.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// Opened and closed use different argument types and notifiers, so one handler delegate
        /// type cannot be registered on both.
        /// </summary>
        public INotify<HidDeviceClosedArgs> HidDeviceClosed
        {
            get
            {
                return nHidDeviceClosed;
            }
        }
        /// <summary>
        /// Plug-in and removal share DeviceChangeEventArgs but sit on separate notifiers. One
        /// handler method can be registered on both, yet each registration is called only for its
        /// own event.
        /// </summary>
        public INotify<DeviceChangeEventArgs> HidDevicePluggedIn
        {
            get
            {
                return nHidDevicePluggedIn;
            }
        }
        public INotify<DeviceChangeEventArgs> HidDeviceRemoved
        {
            get
            {
                return nHidDeviceRemoved;
            }
        }
        public INotify<SeedChangedArgs> SeedChanged
        {
            get
            {
                return nSeedChanged;
            }
        }
        /// <summary>
        /// Like the other FirstHandler methods, the slot holds one delegate, and a later call
        /// silently drops the earlier one.
        /// </summary>
        public void SeedChangedFirstHandler(Handler<SeedChangedArgs> handler)
        {
            nSeedChanged.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// The three editor events share EventArgs but each has its own notifier, so closing,
        /// gaining focus and losing focus are subscribed to separately.
        /// </summary>
        public INotify<EventArgs> EditorClosing
        {
            get
            {
                return nEditorClosing;
            }
        }
        public INotify<EventArgs> EditorGotFocus
        {
            get
            {
                return nEditorGotFocus;
            }
        }
        public INotify<EventArgs> EditorLostFocus
        {
            get
            {
                return nEditorLostFocus;
            }
        }
        public INotify<ToolStripVisibleArgs> ToolStripVisible
        {
            get
            {
                return nToolStripVisible;
            }
        }
        /// <summary>
        /// Each Command_ event below is a separate notifier with its own FirstHandler method. All
        /// of them use NoArgs except Command_DeleteProfile, which carries DeleteProfileEventArgs.
        /// </summary>
        public INotify<NoArgs> Command_SaveProfile
        {
            get
            {
                return nCommand_SaveProfile;
            }
        }
        /// <summary>
        /// A first handler is skipped when the broadcast argument is null, so senders of this
        /// command must pass a non-null argument for the first handler to run.
        /// </summary>
        public void Command_SaveProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_SaveProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_SaveasProfile
        {
            get
            {
                return nCommand_SaveasProfile;
            }
        }
        /// <summary>
        /// Command_SaveasProfile has a slot distinct from Command_SaveProfile's, so setting one
        /// first handler leaves the other command unchanged.
        /// </summary>
        public void Command_SaveasProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_SaveasProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_OpenProfile
        {
            get
            {
                return nCommand_OpenProfile;
            }
        }
        public void Command_OpenProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_OpenProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_TestProfile
        {
            get
            {
                return nCommand_TestProfile;
            }
        }
        public void Command_TestProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_TestProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_NewProfile
        {
            get
            {
                return nCommand_NewProfile;
            }
        }
        public void Command_NewProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_NewProfile.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// Unlike the other Command_ events, this one carries DeleteProfileEventArgs, so its
        /// handlers take that type rather than NoArgs.
        /// </summary>
        public INotify<DeleteProfileEventArgs> Command_DeleteProfile
        {
            get
            {
                return nCommand_DeleteProfile;
            }
        }
        /// <summary>
        /// Pass null to remove the first handler; Broadcast then only goes through the registered
        /// list.
        /// </summary>
        public void Command_DeleteProfileFirstHandler(Handler<DeleteProfileEventArgs> handler)
        {
            nCommand_DeleteProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_ActivateProfile
        {
            get
            {
                return nCommand_ActivateProfile;
            }
        }
        public void Command_ActivateProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_ActivateProfile.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_PrintProfile
        {
            get
            {
                return nCommand_PrintProfile;
            }
        }
        public void Command_PrintProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_PrintProfile.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// ProfileButtonActivatedChanged, ViewButtonActivatedChanged and BrandingChanged use
        /// argument types named like the events themselves, and none of them has a FirstHandler
        /// method.
        /// </summary>
        public INotify<ProfileButtonActivatedChanged> ProfileButtonActivatedChanged
        {
            get
            {
                return nProfileButtonActivatedChanged;
            }
        }
        public INotify<NoArgs> Command_ViewPressed
        {
            get
            {
                return nCommand_ViewPressed;
            }
        }
        public void Command_ViewPressedFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_ViewPressed.OptionalFirstHandler = handler;
        }
        public INotify<NoArgs> Command_ClearProfile
        {
            get
            {
                return nCommand_ClearProfile;
            }
        }
        public void Command_ClearProfileFirstHandler(Handler<NoArgs> handler)
        {
            nCommand_ClearProfile.OptionalFirstHandler = handler;
        }
        public INotify<ViewButtonActivatedChanged> ViewButtonActivatedChanged
        {
            get
            {
                return nViewButtonActivatedChanged;
            }
        }
        public INotify<BrandingChanged> BrandingChanged
        {
            get
            {
                return nBrandingChanged;
            }
        }
        /// <summary>
        /// SetViewById and DeviceChanged, like the HID-opened event and the command events, have a
        /// FirstHandler method, so one listener can be placed ahead of the registered ones.
        /// </summary>
        public INotify<SetViewByIdArgs> SetViewById
        {
            get
            {
                return nSetViewById;
            }
        }
        public void SetViewByIdFirstHandler(Handler<SetViewByIdArgs> handler)
        {
            nSetViewById.OptionalFirstHandler = handler;
        }
        public INotify<DeviceChangedArgs> DeviceChanged
        {
            get
            {
                return nDeviceChanged;
            }
        }
        public void DeviceChangedFirstHandler(Handler<DeviceChangedArgs> handler)
        {
            nDeviceChanged.OptionalFirstHandler = handler;
        }
        /// <summary>
        /// The remaining events, from GenericViewButton to ProfileModifiedExternally, have no
        /// FirstHandler method and deliver only to registered handlers.
        /// </summary>
        public INotify<GenericViewButtonEventArgs> GenericViewButton
        {
            get
            {
                return nGenericViewButton;
            }
        }
        public INotify<StartupProfileChangedEventArgs> StartupProfileChanged
        {
            get
            {
                return nStartupProfileChanged;
            }
        }
        public INotify<ProfileRenamedEventArgs> ProfileRenamed
        {
            get
            {
                return nProfileRenamed;
            }
        }
        public INotify<NoArgs> ProfileModifiedExternally
        {
            get
            {
                return nProfileModifiedExternally;
            }
        }

        /// <summary>
        /// Field initializers run at construction, so every property returns a non-null notifier
        /// from the first call and the same one afterwards. This keeps registrations alive for the
        /// object's lifetime.
        /// </summary>
        Notifier<NewProfileDataArgs> nNewProfileData = new Notifier<NewProfileDataArgs>();
        Notifier<ShiftStateAddedArgs> nShiftStateAdded = new Notifier<ShiftStateAddedArgs>();
        Notifier<ShiftStateDeletedArgs> nShiftStateDeleted = new Notifier<ShiftStateDeletedArgs>();
        Notifier<ShiftStateDataChangeArgs> nShiftStateDataChange = new Notifier<ShiftStateDataChangeArgs>();
        Notifier<ShiftStateSelectionChangeArgs> nShiftStateSelectionChange = new Notifier<ShiftStateSelectionChangeArgs>();
        Notifier<ControlDataChangeArgs> nControlDataChange = new Notifier<ControlDataChangeArgs>();
        Notifier<ControlSelectionChangeArgs> nControlSelectionChange = new Notifier<ControlSelectionChangeArgs>();
        Notifier<HidControlEventArgs> nControlValueChanged = new Notifier<HidControlEventArgs>();
        Notifier<NoArgs> nLanguageChanged = new Notifier<NoArgs>();
        Notifier<HidDeviceOpenedArgs> nHidDeviceOpened = new Notifier<HidDeviceOpenedArgs>();
        Notifier<HidDeviceClosedArgs> nHidDeviceClosed = new Notifier<HidDeviceClosedArgs>();
        /// <summary>
        /// Two distinct Notifier objects of the same type. Sharing one between plug-in and removal
        /// would merge the two events' listeners.
        /// </summary>
        Notifier<DeviceChangeEventArgs> nHidDevicePluggedIn = new Notifier<DeviceChangeEventArgs>();
        Notifier<DeviceChangeEventArgs> nHidDeviceRemoved = new Notifier<DeviceChangeEventArgs>();
        Notifier<SeedChangedArgs> nSeedChanged = new Notifier<SeedChangedArgs>();
        /// <summary>
        /// Three separate EventArgs notifiers for the editor events. Like all fields here, they are
        /// never reassigned inside the class, so stored INotify references stay valid.
        /// </summary>
        Notifier<EventArgs> nEditorClosing = new Notifier<EventArgs>();
        Notifier<EventArgs> nEditorGotFocus = new Notifier<EventArgs>();
        Notifier<EventArgs> nEditorLostFocus = new Notifier<EventArgs>();
        Notifier<ToolStripVisibleArgs> nToolStripVisible = new Notifier<ToolStripVisibleArgs>();
        /// <summary>
        /// One notifier per command, so registering for Command_SaveProfile does not deliver
        /// Command_SaveasProfile or any other command.
        /// </summary>
        Notifier<NoArgs> nCommand_SaveProfile = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_SaveasProfile = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_OpenProfile = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_TestProfile = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_NewProfile = new Notifier<NoArgs>();
        Notifier<DeleteProfileEventArgs> nCommand_DeleteProfile = new Notifier<DeleteProfileEventArgs>();
        Notifier<NoArgs> nCommand_ActivateProfile = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_PrintProfile = new Notifier<NoArgs>();
        Notifier<ProfileButtonActivatedChanged> nProfileButtonActivatedChanged = new Notifier<ProfileButtonActivatedChanged>();
        Notifier<NoArgs> nCommand_ViewPressed = new Notifier<NoArgs>();
        Notifier<NoArgs> nCommand_ClearProfile = new Notifier<NoArgs>();
        Notifier<ViewButtonActivatedChanged> nViewButtonActivatedChanged = new Notifier<ViewButtonActivatedChanged>();
        Notifier<BrandingChanged> nBrandingChanged = new Notifier<BrandingChanged>();
        Notifier<SetViewByIdArgs> nSetViewById = new Notifier<SetViewByIdArgs>();
        Notifier<DeviceChangedArgs> nDeviceChanged = new Notifier<DeviceChangedArgs>();
        Notifier<GenericViewButtonEventArgs> nGenericViewButton = new Notifier<GenericViewButtonEventArgs>();
        Notifier<StartupProfileChangedEventArgs> nStartupProfileChanged = new Notifier<StartupProfileChangedEventArgs>();
        Notifier<ProfileRenamedEventArgs> nProfileRenamed = new Notifier<ProfileRenamedEventArgs>();
        /// <summary>
        /// To add an event, add a field here and a getter above, plus a FirstHandler method only if
        /// the event needs a first-handler slot.
        /// </summary>
        Notifier<NoArgs> nProfileModifiedExternally = new Notifier<NoArgs>();
    }
}
