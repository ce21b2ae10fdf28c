/*
 * Tracks valid HID devices reported by the base class's device-change events and forwards each
 * arrival or removal to every plugin that implements IHidDeviceAware. Devices are opened here from
 * their link names and disposed here on removal. A plugin added later is first handed all devices
 * already known. A static ProfileUploaded event lets any code announce an upload to all
 * subscribers.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using Zalvazo.Devices;
using Zalvazo.Helpers;
using Zalvazo.Profiler;
using Zalvazo.Profiler.Plugins;

namespace Zalvazo.StoredProfiler
{
    public class ProfilerControl : Zalvazo.Profiler.ProfilerControlBase
    {
        public ProfilerControl(IsDeviceValidDelegate isValid) : base(isValid)
        {
            this.m_isDeviceValid = isValid;
        }

        /// <summary>
        /// Static, so one set of subscribers is shared by every instance, and it is raised with a
        /// null sender.
        /// </summary>
        public static event EventHandler<ProfileUploadedEventArgs> ProfileUploaded;

        public static void FireProfileUploaded(ProfileUploadedEventArgs args)
        {
            // Only notify if there are subscribers
            if (ProfileUploaded != null)
            {
                ProfileUploaded(null, args);
            }
        }

        #region Overrides
        public override void AddPlugin(IPlugin plugIn)
        {
            // Existing devices are handed to the plugin before base.AddPlugin runs.
            if (plugIn is IHidDeviceAware)
            {
                IHidDeviceAware deviceAware = plugIn as IHidDeviceAware;
                foreach (HidDevice device in this.m_deviceList)
                {
                    deviceAware.AddDevice(device);
                }
            }
            base.AddPlugin(plugIn);
        }

        public override void Start()
        {
            base.Start();

            // Device enumeration begins only after base.Start, and only for
            // HidDevice.InterfaceGuid.
            StartDeviceEnumeration(HidDevice.InterfaceGuid);
        }
        #endregion Overrides
        
        #region Overrides
        #region Event Handling
        protected override void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            base.Event_OnDeviceAdded(sender, e);
            // A failure in the validity check or in opening the device is swallowed, and that
            // device is simply not tracked.
            try
            {
                if (this.m_isDeviceValid(e.Device))
                {
                    HidDevice device = new HidDevice(e.Device.LinkName);
                    this.m_deviceList.Add(device);
                    AddDeviceToPlugins(device);
                }
            }
            catch { }
        }

        protected override void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
            base.Event_OnDeviceRemoved(sender, e);
            // Every entry with a matching LinkName, ignoring case, is disposed, dropped and then
            // passed to the plugins; ProfileLinker and DeviceProfiler only compare its LinkName.
            foreach (HidDevice device in this.m_deviceList.ToArray())
            {
                if (String.Compare(e.Device.LinkName, device.LinkName,
                            true, CultureInfo.InvariantCulture) == 0)
                {
                    device.Dispose();
                    this.m_deviceList.Remove(device);
                    RemoveDeviceFromPlugins(device);
                }
            }
        }
        #endregion Event Handling
        #endregion Overrides
        
        #region Implentation
        private List<HidDevice> m_deviceList = new List<HidDevice>();

        private IsDeviceValidDelegate m_isDeviceValid;

        private void AddDeviceToPlugins(HidDevice device)
        {
            foreach (IPlugin plug in this.Plugins)
            {
                if (plug is IHidDeviceAware)
                {
                    (plug as IHidDeviceAware).AddDevice(device);
                }
            }
        }

        private void RemoveDeviceFromPlugins(HidDevice device)
        {
            foreach (IPlugin plug in this.Plugins)
            {
                if (plug is IHidDeviceAware)
                {
                    (plug as IHidDeviceAware).RemoveDevice(device);
                }
            }
        }


        #endregion Implementation
    }
}
