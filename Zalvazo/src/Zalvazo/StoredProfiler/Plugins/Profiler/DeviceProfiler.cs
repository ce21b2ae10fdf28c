/*
 * Keeps one T per added HID device, each set up with the name, icons, profile directory and
 * interface path given to the constructor. Start and Stop set the running flag and forward to
 * every existing T. A device added while running has its T started at once, and one added while
 * stopped waits for the next Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zalvazo.Devices;
using System.Drawing;
using Zalvazo.Profiler.Plugins;

namespace Zalvazo.StoredProfiler.Plugins.Profiler
{
    /// <summary>
    /// T needs a parameterless constructor because AddDevice creates each instance with new T().
    /// </summary>
    public class DeviceProfiler<T> : IPlugin, Zalvazo.Profiler.IHidDeviceAware
        where T : IProfilerUi, new()
    {
        public DeviceProfiler(string deviceName, Icon unprofiledIcon, Icon profiledIcon,
            string userInterface, string profileDirectory)
        {
            this.m_deviceName = deviceName;
            this.m_profileDirectory = profileDirectory;
            this.m_unprofiledIcon = unprofiledIcon;
            this.m_profiledIcon = profiledIcon;
            this.m_userInterface = userInterface;
        }


        #region IPlugin Interface
        public void Start()
        {
            this.m_running = true;
            // First, loop through any existing entries in the control list and call Start()
            foreach (T control in this.m_controlList.ToArray())
            {
                control.Start();
            }
        }

        public void Stop()
        {
            this.m_running = false;
            foreach (T control in this.m_controlList.ToArray())
            {
                control.Stop();
            }
        }

        public void Pause()
        {
            Stop();
        }

        public void Resume()
        {
            Start();
        }

        #endregion IPlugin Interface

        public void AddDevice(HidDevice device)
        {
            T control = new T();
            // Setup runs before the control is stored or started, so every control in the list has
            // been configured.
            control.Setup(this.m_deviceName, device, this.m_profileDirectory,
                    this.m_unprofiledIcon, this.m_profiledIcon, this.m_userInterface);
            this.m_controlList.Add(control);
            if (this.m_running)
            {
                control.Start();
            }
        }

        public void RemoveDevice(HidDevice device)
        {
            foreach (T control in this.m_controlList.ToArray())
            {
                // Stops at the first control whose LinkName matches ignoring case, closing it
                // before removing it from the list.
                if (String.Compare(device.LinkName, control.LinkName,
                            true, CultureInfo.InvariantCulture) == 0)
                {
                    control.Close();
                    this.m_controlList.Remove(control);
                    break;
                }
            }
        }


        #region Implementation

        /// <summary>
        /// False until Start, so controls created by AddDevice before then are left unstarted.
        /// </summary>
        private bool m_running;
        private string m_deviceName;
        private string m_profileDirectory;
        private Icon m_unprofiledIcon;
        private Icon m_profiledIcon;
        private string m_userInterface;
        private List<T> m_controlList = new List<T>();
        #endregion Implementation
    }
}
