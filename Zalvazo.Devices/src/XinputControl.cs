/*
 * Finds the XInput interfaces that belong to one physical device and keeps each one's mode in the
 * current user's registry. The constructor enumerates the interfaces present at that moment. For
 * each one that matches the device named by linkDeviceName, it reapplies the mode stored under the
 * serial number, defaulting to HID, and records the lowercased path. HidEnable and XUsbEnable then
 * open each recorded interface in turn, read or set its flag, and on set write the mode back.
 * Every access to the path list runs under a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
namespace Zalvazo.Devices
{
    public class XInputControl
    {
        /// <summary>
        /// Stored in the registry as its DWORD value: Unknown is 0, HidEnabled is 1 and
        /// XInputEnabled is 2.
        /// </summary>
        private enum State
        {
            Unknown,
            HidEnabled,
            XInputEnabled
        }

        List<string> m_devicePaths;
        string m_linkDeviceName;
        const string KEY_NAME = @"Software\GalraZo\Configuration\XInput";

        public XInputControl(string linkDeviceName)
        {
            m_linkDeviceName = linkDeviceName;
            m_devicePaths = new List<string>();
            DeviceList list = new DeviceList(XInputDevice.InterfaceGuid);
            list.OnDeviceAdded += (Event_OnDeviceAdded);
            // The handler is attached only around this call, so only interfaces present at
            // construction are collected and later arrivals are ignored.
            list.EnumerateExistingDevices(); 
            list.OnDeviceAdded -= (Event_OnDeviceAdded);
        }

        public bool IsSupported
        {
            get
            {
                lock (m_devicePaths)
                {
                    // True once at least one matching interface has been recorded.
                    return m_devicePaths.Count > 0;
                }
            }
        }

        public bool HidEnable
        {
            get
            {
                lock (m_devicePaths)
                {
                    // Starts at false so an empty list reports disabled. The loop stops at the
                    // first interface that reports false, so a true result means every interface
                    // reported true.
                    bool enable = false;
                    foreach (string path in m_devicePaths)
                    {
                        XInputDevice device = new XInputDevice(path);
                        enable = device.HidEnable;
                        device.Dispose();
                        if (enable == false)
                            break;
                    }
                    return enable;
                }
            }
            set
            {
                lock (m_devicePaths)
                {
                    foreach (string path in m_devicePaths)
                    {
                        XInputDevice device = new XInputDevice(path);
                        device.HidEnable = value;
                        // After the flag is sent, the interface's serial number is stored with
                        // State.HidEnabled.
                        SetDeviceStateToRegistry(device.GetSerialNumberFromDevice(), State.HidEnabled);
                        device.Dispose();
                    }
                }
            }
        }

        public bool XUsbEnable
        {
            get
            {
                lock (m_devicePaths)
                {
                    bool enable = false;
                    foreach (string path in m_devicePaths)
                    {
                        XInputDevice device = new XInputDevice(path);
                        enable = device.XUsbEnable;
                        device.Dispose();
                        if (enable == false)
                            break;
                    }
                    return enable;
                }
            }
            set
            {
                lock (m_devicePaths)
                {
                    foreach (string path in m_devicePaths)
                    {
                        XInputDevice device = new XInputDevice(path);
                        device.XUsbEnable = value;
                        // After the flag is sent, the interface's serial number is stored with
                        // State.XInputEnabled.
                        SetDeviceStateToRegistry(device.GetSerialNumberFromDevice(), State.XInputEnabled);
                        device.Dispose();
                    }
                }
            }
        }

        protected virtual void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            XInputDevice device = null;
            ZalvazoDevice origDevice = null;
            try
            {
                // Both objects are disposed in finally, whether or not the interface matches.
                device = new XInputDevice(e.Device.LinkName);
                origDevice = new ZalvazoDevice(m_linkDeviceName);

                string serialNumber = device.GetSerialNumberFromDevice();
                // All eight attributes must equal those of the reference device for the interface
                // to be adopted.
                if (device.LinkGuid == origDevice.LinkGuid &&
                    device.Vid == origDevice.Vid &&
                    device.Pid == origDevice.Pid &&
                    device.Interface == origDevice.Interface &&
                    device.Rev == origDevice.Rev &&
                    device.PortNo == origDevice.PortNo &&
                    device.InterfaceAddress == origDevice.InterfaceAddress &&
                    device.EndpointType == origDevice.EndpointType)
                {
                    lock (m_devicePaths)
                    {
                        State state = GetDeviceStateFromRegistry(serialNumber);
                        // Unknown, a missing value and a non-DWORD value all fall to the default
                        // branch, which switches the interface to HID mode.
                        switch (state)
                        {
                            case State.XInputEnabled:
                                {
                                    device.XUsbEnable = true;
                                    SetDeviceStateToRegistry(serialNumber, State.XInputEnabled);
                                }
                                break;
                            case State.HidEnabled:
                            default:
                                {
                                    device.HidEnable = true;
                                    SetDeviceStateToRegistry(serialNumber, State.HidEnabled);
                                }
                                break;
                        }
                        // The path is kept lowercased, and the properties reopen the interface
                        // from this string.
                        m_devicePaths.Add(e.Device.LinkName.ToLower());
                    }
                }

            }
            catch (Exception) { }
            finally
            {
                if (device != null)
                    device.Dispose();
                if (origDevice != null)
                    origDevice.Dispose();
            }
        }

        private static RegistryKey OpenKey(string key, bool writable)
        {
            // Leading and trailing backslashes are stripped so the path is taken relative to
            // HKEY_CURRENT_USER.
            key = key.Trim(new char[] { '\\' });
            string subkeyname = key;

            if (writable)
            {
                // CreateSubKey opens the key, or creates it first when it is missing.
                return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkeyname);
            }
            else
            {
                // OpenSubKey returns null when the key does not exist.
                return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subkeyname);
            }
        }

        private State GetDeviceStateFromRegistry(string serialNumber)
        {
            // Opened writable, so even reading a state creates the configuration key if it is
            // absent.
            Microsoft.Win32.RegistryKey key = OpenKey(KEY_NAME, true);
            State state = State.Unknown;
            if (key != null)
            {
                object value = key.GetValue(serialNumber);
                if (value != null)
                {
                    if (key.GetValueKind(serialNumber) == RegistryValueKind.DWord)
                    {
                        // A DWORD comes back boxed as int, which unboxes straight into the
                        // int-backed enum. Any number is accepted, including ones with no named
                        // state.
                        state = (State)value;
                    }
                }
                key.Close();
            }
            return state;
        }

        private void SetDeviceStateToRegistry(string serialNumber, State state)
        {
            Microsoft.Win32.RegistryKey key = OpenKey(KEY_NAME, true);
            // Stores the state's numeric value as a DWORD named by the serial number.
            key.SetValue(serialNumber, state, RegistryValueKind.DWord);
            key.Close();
        }
    }
}
