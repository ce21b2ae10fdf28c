/*
 * Pairs each supported device's programmable interface, delivered through AddDevice, with its
 * group interface, which the device list reports when it appears, into one CompositeDevice, and
 * files the finished pair under a DeviceGroupControl keyed by the group interface's GroupId.
 * Half-built pairs wait in m_connectingDevices until IsComplete. Group controls are created on
 * first use, started at once if the plugin is running, and closed and dropped once empty. Removal
 * of either interface disposes the whole composite, whether it is still pending or already
 * grouped.
 */
namespace Zalvazo.Profiler.Plugins
{
    using Zalvazo.Devices;
    using Zalvazo.Profiler.Plugins.GroupedDevices;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;

    public class DeviceGroupProfiler : IPlugin, ITorontoDeviceAware
    {
        private string m_deviceName;
        private Icon m_unprofiledIcon;
        private Icon m_profiledIcon;
        private string m_userInterface;
        private string m_profileDirectory;
        /// <summary>
        /// Packed vendor/product ids from GenerateDeviceId; an interface whose id is not listed
        /// here is ignored by both AddDevice overloads.
        /// </summary>
        private List<uint> m_supportedDevices = new List<uint>();
        /// <summary>
        /// Also serves as the lock object guarding group creation, start/stop and pruning.
        /// </summary>
        private Dictionary<Guid, DeviceGroupControl> m_groupedDevices = new Dictionary<Guid, DeviceGroupControl>();
        private DeviceList m_groupedDeviceList = new DeviceList(GroupedDevice.InterfaceGuid);
        /// <summary>
        /// Composites still waiting for their other interface; guarded by locking the list itself.
        /// </summary>
        private List<CompositeDevice> m_connectingDevices = new List<CompositeDevice>();
        private bool m_running;

        public DeviceGroupProfiler(string deviceName, Icon unprofiledIcon, Icon profiledIcon, string userInterface, string profileDirectory)
        {
            m_groupedDeviceList.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_GroupedDeviceList_OnDeviceAdded);
            m_groupedDeviceList.OnDeviceRemoved += new EventHandler<DeviceChangeEventArgs>(Event_GroupedDeviceList_OnDeviceRemoved);

            m_deviceName = deviceName;
            m_unprofiledIcon = unprofiledIcon;
            m_profiledIcon = profiledIcon;
            m_userInterface = userInterface;
            m_profileDirectory = profileDirectory;
        }

        public void Start()
        {
            // The running flag and existing controls change under the same lock that
            // AddCompositeDeviceToGroup uses, so a group created during startup is either started
            // here or sees m_running already true.
            lock (m_groupedDevices)
            {
                m_running = true;
                foreach (DeviceGroupControl control in m_groupedDevices.Values)
                    control.Start();
                m_groupedDeviceList.StartListen();
                m_groupedDeviceList.EnumerateExistingDevices();
            }
        }

        public void Stop()
        {
            lock (m_groupedDevices)
            {
                foreach (DeviceGroupControl control in m_groupedDevices.Values)
                    control.Stop();
            }
            // Listening stops outside the group lock, after every control has been stopped.
            m_groupedDeviceList.StopListen();
            m_running = false;
        }

        public void Pause()
        {
            Stop();
        }

        public void Resume()
        {
            Start();
        }

        public void AddSupportedDevice(ushort vid, ushort pid)
        {
            m_supportedDevices.Add(GenerateDeviceId(vid, pid));
        }

        public void RemoveDevice(TorontoDevice device)
        {
            RemoveCompositeDevice(device.LinkName);
        }

        public void AddDevice(TorontoDevice newDevice)
        {
            bool added = false;
            uint deviceId = GenerateDeviceId(newDevice.Vid, newDevice.Pid);
            // Unsupported hardware is dropped before any pairing is attempted.
            if (!m_supportedDevices.Contains(deviceId))
                return;

            lock (m_connectingDevices)
            {
                // Iterates a snapshot because a completed composite is removed from the list
                // inside the loop.
                foreach (CompositeDevice connectingDevice in m_connectingDevices.ToArray())
                {
                    // The first pending composite that accepts the interface takes it; a completed
                    // one moves to its group immediately.
                    if (connectingDevice.AddProgrammableInterface(newDevice))
                    {
                        if (connectingDevice.IsComplete)
                        {
                            m_connectingDevices.Remove(connectingDevice);
                            AddCompositeDeviceToGroup(connectingDevice);
                        }
                        added = true;
                        break;
                    }
                }

                // No pending composite accepted it, so it starts a new one that waits for its
                // partner.
                if (!added)
                {
                    CompositeDevice tempDevice = new CompositeDevice();
                    tempDevice.AddProgrammableInterface(newDevice);
                    m_connectingDevices.Add(tempDevice);
                }
            }
        }

        /// <summary>
        /// Mirror of the public overload for group interfaces coming from the device list; both
        /// halves can arrive in either order.
        /// </summary>
        private void AddDevice(GroupedDevice newDevice)
        {
            bool added = false;
            uint deviceId = GenerateDeviceId(newDevice.Vid, newDevice.Pid);
            if (!m_supportedDevices.Contains(deviceId))
                return;

            lock (m_connectingDevices)
            {
                foreach (CompositeDevice connectingDevice in m_connectingDevices.ToArray())
                {
                    if (connectingDevice.AddGroupInterface(newDevice))
                    {
                        if (connectingDevice.IsComplete)
                        {
                            m_connectingDevices.Remove(connectingDevice);
                            AddCompositeDeviceToGroup(connectingDevice);
                        }
                        added = true;
                        break;
                    }
                }

                if (!added)
                {
                    CompositeDevice tempDevice = new CompositeDevice();
                    tempDevice.AddGroupInterface(newDevice);
                    m_connectingDevices.Add(tempDevice);
                }
            }
        }

        private void AddCompositeDeviceToGroup(CompositeDevice device)
        {
            try
            {
                Guid groupId = device.GroupInterface.GroupId;
                // An empty GroupId means no group is assigned, so the composite is left ungrouped.
                if (groupId != Guid.Empty)
                {
                    lock (m_groupedDevices)
                    {
                        if (!m_groupedDevices.ContainsKey(groupId))
                        {
                            DeviceGroupControl newGroup = new DeviceGroupControl(m_deviceName, m_profileDirectory, m_unprofiledIcon, m_profiledIcon, m_userInterface, groupId);
                            newGroup.DeviceMovedGroup += new EventHandler<DeviceMovedGroupEventArgs>(Event_DeviceGroup_DeviceMovedGroup);
                            m_groupedDevices.Add(groupId, newGroup);
                            if (m_running)
                                newGroup.Start();
                        }
                    }
                    // Any exception from reading the group id or adding the device is swallowed
                    // below, leaving the composite unfiled.
                    m_groupedDevices[groupId].AddDevice(device);
                }
            }
            catch (Exception)
            {
                //empty
            }
        }

        /// <summary>
        /// Raised when a composite's group changes: it is filed again under its current GroupId,
        /// which may create a new group, and the group it left may now be empty.
        /// </summary>
        private void Event_DeviceGroup_DeviceMovedGroup(object sender, DeviceMovedGroupEventArgs e)
        {
            AddCompositeDeviceToGroup(e.Device);
            RemoveEmptyGroups();
        }

        private void RemoveCompositeDevice(string linkName)
        {
            //Check in incomplete devices
            bool found = false;
            // A composite still pending is disposed and removed here and groups are not searched.
            lock (m_connectingDevices)
            {
                foreach (CompositeDevice connectingDevice in m_connectingDevices.ToArray())
                {
                    if (connectingDevice.IsMe(linkName))
                    {
                        connectingDevice.Dispose();
                        m_connectingDevices.Remove(connectingDevice);
                        found = true;
                        break;
                    }
                }
            }

            if (found)
                return;

            //Check in group controls
            lock (m_groupedDevices)
            {
                foreach (KeyValuePair<Guid, DeviceGroupControl> groupDevice in m_groupedDevices)
                {
                    CompositeDevice device = groupDevice.Value.FindDevice(linkName);
                    // The composite is disposed only if its group actually removed it; only the
                    // first match is handled.
                    if (device != null && groupDevice.Value.RemoveDevice(device))
                    {
                        device.Dispose();
                        break;
                    }
                }
                // Called while the group lock is held; C# locks are reentrant on the same thread,
                // so the nested lock in RemoveEmptyGroups does not block.
                RemoveEmptyGroups();
            }
        }

        private void RemoveEmptyGroups()
        {
            lock (m_groupedDevices)
            {
                // Keys are collected first because removing from a Dictionary while enumerating it
                // throws InvalidOperationException.
                List<Guid> groupsToRemove = new List<Guid>();
                foreach (KeyValuePair<Guid, DeviceGroupControl> pair in m_groupedDevices)
                {
                    if (pair.Value.IsEmpty)
                    {
                        groupsToRemove.Add(pair.Key);
                    }
                }

                foreach (Guid guid in groupsToRemove)
                {
                    m_groupedDevices[guid].Close();
                    // A new delegate for the same method and target compares equal, so this
                    // detaches the handler added at creation.
                    m_groupedDevices[guid].DeviceMovedGroup -= new EventHandler<DeviceMovedGroupEventArgs>(Event_DeviceGroup_DeviceMovedGroup);
                    m_groupedDevices.Remove(guid);
                }
            }
        }

        private uint GenerateDeviceId(UInt16 vid, UInt16 pid)
        {
            // Vendor id in the high 16 bits, product id in the low 16: vid 0x1234 and pid 0x5678
            // give 0x12345678, unique per pair.
            return ((uint)vid << 16) | (uint)pid;
        }

        private void Debug(string message)
        {
        }

        private void Event_GroupedDeviceList_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            AddDevice(new GroupedDevice(e.Device.LinkName));
        }

        private void Event_GroupedDeviceList_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
            RemoveCompositeDevice(e.Device.LinkName);
        }
    }
}
