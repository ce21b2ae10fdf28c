namespace Zalvazo.Profiler.Plugins.GroupedDevices
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Zalvazo.Exceptions;

    /// <summary>
    /// One tray icon for the devices of one group: a profile chosen is applied to each of them.
    /// </summary>
    internal sealed class DeviceGroupControl : ProfilerUi
    {
        private Guid m_groupId;
        private List<CompositeDevice> m_devices = new List<CompositeDevice>();

        public DeviceGroupControl(string deviceName, string profileDirectory, Icon unprofiledIcon, Icon profiledIcon, string userInterface, Guid groupId)
            : base(deviceName, profileDirectory, unprofiledIcon, profiledIcon, userInterface)
        {
            m_groupId = groupId;
        }

        public event EventHandler<DeviceMovedGroupEventArgs> DeviceMovedGroup;

        public bool IsEmpty
        {
            get { lock (m_devices) return m_devices.Count == 0; }
        }

        public void AddDevice(CompositeDevice device)
        {
            lock (m_devices) m_devices.Add(device);
        }

        public bool RemoveDevice(CompositeDevice device)
        {
            lock (m_devices) return m_devices.Remove(device);
        }

        public CompositeDevice FindDevice(string linkName)
        {
            lock (m_devices) return m_devices.Find(d => d.IsMe(linkName));
        }

        public override void SetProfile(string profile)
        {
            foreach (CompositeDevice device in Devices())
            {
                try
                {
                    // A DeviceException from one device is swallowed, so the remaining devices
                    // still get the profile.
                    device.ProgrammableInterface.Profile = profile;
                }
                catch (DeviceException)
                {
                }
            }
        }

        public override void ClearProfile()
        {
            foreach (CompositeDevice device in Devices())
                device.ProgrammableInterface.ClearProfile();
        }

        public override string CurrentProfile()
        {
            // The first device with an active profile decides; an empty group, or none active,
            // gives an empty string.
            foreach (CompositeDevice device in Devices())
            {
                if (device.ProgrammableInterface.IsProfileActive)
                    return device.ProgrammableInterface.Profile;
            }
            return string.Empty;
        }

        /// <summary>
        /// Polled by the tray thread, which also hands on each device that has left the group.
        /// </summary>
        public override bool IsProfileActive()
        {
            bool active = false;
            foreach (CompositeDevice device in Devices())
            {
                // A device whose group id no longer matches is dropped here and handed on through
                // DeviceMovedGroup; it never counts toward the result.
                if (device.GroupInterface.GroupId != m_groupId)
                {
                    RemoveDevice(device);
                    if (DeviceMovedGroup != null)
                        DeviceMovedGroup(this, new DeviceMovedGroupEventArgs(device));
                }
                else if (device.ProgrammableInterface.IsProfileActive)
                {
                    active = true;
                }
            }
            return active;
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers loop without holding it and
        /// IsProfileActive can remove devices while iterating.
        /// </summary>
        private CompositeDevice[] Devices()
        {
            lock (m_devices) return m_devices.ToArray();
        }
    }
}
