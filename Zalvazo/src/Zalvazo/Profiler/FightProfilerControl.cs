using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using Zalvazo.Devices;
using Zalvazo.Profiler.Plugins;

namespace Zalvazo.Profiler
{
    /// <summary>
    /// Profiler Control to support Flight Devices.
    /// </summary>
    public class FightProfilerControl : ProfilerControlBase
    {
        private ProfilerControlBase.IsDeviceValidDelegate m_isDeviceValid;
        private List<HidDevice> m_deviceList = new List<HidDevice>();

        /// <summary>
        /// Default Constructor - For a flight stick.
        /// </summary>
        //---------------------------------------------------------------------------------
        // Function:   FlightProfilerControl
        // Purpose:    Default Constructor - For a flight stick.
        // Parameters: isValid - a function which will determine if a device can be used by this device profiler.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public FightProfilerControl(ProfilerControlBase.IsDeviceValidDelegate isValid) : base(isValid)
        {
            // The validity test is kept here because the base class throws its copy away.
            m_isDeviceValid = isValid;
        }

        /// <summary>
        /// Start overlap for Flight Profiling.
        /// </summary>
        //---------------------------------------------------------------------------------
        // Function:   Start
        // Details:    Start overlap for Flight Profiling.
        // Parameters: .
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        public override void Start()
        {
            base.Start();

            // Plugins start before enumeration, so the devices already present, which arrive as
            // add events, reach plugins that are already running.
            StartDeviceEnumeration(HidDevice.InterfaceGuid);
        }

        //---------------------------------------------------------------------------------
        // Function:   OnAdded
        // Purpose:    Handler to inform plugins of a Device Add event.
        // Parameters: e - Device which has been added.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        protected override void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            base.Event_OnDeviceAdded(sender, e);

            try
            {
                // A new HidDevice is opened from the link name, and this control owns it until
                // removal disposes it.
                if (m_isDeviceValid.Invoke(e.Device) == true)
                {
                    HidDevice device = new HidDevice(e.Device.LinkName);
                    m_deviceList.Add(device);
                    AddDeviceToPlugins(device);
                }
                else
                {
                    Debug.WriteLine("FlightProfilerControl: Invalid Device: " + e.Device.LinkName);
                }
            }
            catch (Exception ee)
            {
                // Any failure in validation or device opening is swallowed after a debug assert,
                // so one bad device does not stop later add events.
                Debug.Assert(false, "FlightProfilerControl: Add Exception: " + ee.Message);
            }
        }

        //---------------------------------------------------------------------------------
        // Function:   OnRemoved
        // Purpose:    Handler to inform plugins of a Device Remove event.
        // Parameters: e - Device which has been removed.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        protected override void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
            base.Event_OnDeviceRemoved(sender, e);

            // The loop runs over a copy, so removing from the list inside it is allowed. Link
            // names match without regard to case.
            foreach (HidDevice device in m_deviceList.ToArray()) // Iterate
            {
                if (String.Compare(e.Device.LinkName, device.LinkName, true, CultureInfo.InvariantCulture) == 0)
                {
                    // The device is disposed before plugins are told it is gone, so RemoveDevice
                    // must not use its handle.
                    device.Dispose();
                    m_deviceList.Remove(device);
                    RemoveDeviceFromPlugins(device);
                }
            }
        }

        //---------------------------------------------------------------------------------
        // Function:   AddDeviceToPlugins
        // Purpose:    Adds a device to the plugins.
        // Parameters: device.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void AddDeviceToPlugins(HidDevice device)
        {
            // Only plugins that implement IHidDeviceAware receive devices, and the rest are
            // skipped.
            foreach (IPlugin profile in Plugins) // Iterate
            {
                if (profile is IHidDeviceAware)
                {
                    (profile as IHidDeviceAware).AddDevice(device);
                }
            }
        }

        //---------------------------------------------------------------------------------
        // Function:   RemoveDeviceFromPlugins
        // Purpose:    Removes a device from plugins.
        // Parameters: device.
        // Returns:    .
        //---------------------------------------------------------------------------------
        //{C8DAC92B-C44D-42eb-B932-8128CF7A6ECE}
        private void RemoveDeviceFromPlugins(HidDevice device)
        {
            foreach (IPlugin profile in Plugins) // Iterate
            {
                if (profile is IHidDeviceAware)
                {
                    (profile as IHidDeviceAware).RemoveDevice(device);
                }
            }
        }
    }
}
