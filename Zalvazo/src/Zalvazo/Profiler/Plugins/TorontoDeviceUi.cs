/*
 * Wraps a TorontoDevice for the profiler, passing profile queries and changes through to it and
 * treating a missing device as having no active profile. Assigning the device restarts a
 * two-second timer and replaces an HID reader opened on the device's link name. When the timer
 * fires, it applies a startup profile looked up by the device's alias, but only if the device has
 * no profile yet. Close disposes the device and clears it, which also stops the timer and drops
 * the reader, while Dispose only releases the timer.
 */
using Zalvazo.Devices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Zalvazo.Profiler.Plugins
{
    internal sealed class TorontoDeviceUi : ProfilerUi, IDisposable
    {
        private TorontoDevice s_device = null;
        private string m_userInterface;
        /// <summary>
        /// The tick handler stops this timer first, so it fires once per device assignment.
        /// </summary>
        private Timer m_defaultProfileTimer = new Timer();
        /// <summary>
        /// Null when there is no device, when the read thread fails to start, or when opening the
        /// reader throws.
        /// </summary>
        private HidDeviceReader m_deviceReader;

        //------------------------------------------------------------------------------
        /// <summary>
        /// Initialise the device
        /// </summary>
        //------------------------------------------------------------------------------
        public TorontoDeviceUi(String deviceName, TorontoDevice device, string profileDirectory, Icon unprofiledIcon, Icon profiledIcon, string userInterface)
          : base(deviceName, device.LinkName, profileDirectory, unprofiledIcon, profiledIcon, userInterface)
        {
            // Goes through the private setter, so the timer is started and the HID reader opened
            // here.
            Device = device;
            m_userInterface = userInterface;
            // An empty or null deviceName makes the device's friendly name the display name.
            if (string.IsNullOrEmpty(deviceName))
            {
                DisplayName = device.FriendlyName;
            }

            m_defaultProfileTimer.Interval = 2000;
            m_defaultProfileTimer.Tick += Event_DefaultProfileTimer_Tick;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Getter for the device handle
        /// </summary>
        //------------------------------------------------------------------------------
        public TorontoDevice Device
        {
            get
            {
                return s_device;
            }
            private set
            {
                // Stored first because the null check and reader creation below read it back.
                s_device = value;

                // stop default profile timer
                m_defaultProfileTimer.Stop();

                // dispose of device reader
                if (m_deviceReader != null)
                {
                    m_deviceReader.Dispose();
                    m_deviceReader = null;
                }

                // Assigning null, as Close does, leaves the timer stopped and no reader.
                if (Device != null)
                {
                    // start default profile timer
                    m_defaultProfileTimer.Start();

                    // create device reader
                    try
                    {
                        m_deviceReader = new HidDeviceReader(s_device.LinkName);
                        // A reader whose thread did not start is disposed and dropped, leaving the
                        // field null.
                        if (!m_deviceReader.StartReadThread())
                        {
                            m_deviceReader.Dispose();
                            m_deviceReader = null;
                        }
                    }
                    catch
                    {
                        // Can't raise an exception since the Device is being set in the constructor so the creator will never see it.
                    }
                }
            }
        }

        private bool IsDisposed
        {
            set;
            get;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void ClearProfile()
        {
            if (Device == null)
            {
                return;
            }
            Device.ClearProfile();
        }

        public override string CurrentProfile()
        {
            // Returns an empty string both when there is no device and when its profile is
            // inactive.
            if (IsProfileActive() == true)
            {
                return Device.Profile;
            }
            return string.Empty;
        }

        public override bool IsProfileActive()
        {
            if (Device == null)
            {
                return false;
            }
            return Device.IsProfileActive;
        }

        public override void SetProfile(string profile)
        {
            if (Device != null)
            {
                try
                {
                    // Any exception from the device is swallowed, so the caller gets no sign of a
                    // failed set.
                    Device.Profile = profile;
                }
                catch (Exception)
                {
                }
            }
        }

        public override void Close()
        {
            base.Close();
            // Setting Device to null after disposing it also stops the timer and disposes the
            // reader through the setter.
            if (Device != null)
            {
                Device.Dispose();
                Device = null;
            }
        }

        protected override void StartUiProcess()
        {
            // Device is not checked for null here; the link name follows the -l switch.
            Process.Start(m_userInterface, " -l" + Device.LinkName);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first; only the timer is released, not the
            // device or reader.
            if (IsDisposed == false)
            {
                if (disposing == true)
                {
                    m_defaultProfileTimer.Tick -= Event_DefaultProfileTimer_Tick;
                    m_defaultProfileTimer.Dispose();
                }
                IsDisposed = true;
            }
        }

        private void Event_DefaultProfileTimer_Tick(object sender, EventArgs e)
        {
            // kill the timer
            m_defaultProfileTimer.Stop();

            // get the startup profile
            if (Device != null)
            {
                String startupProfile = string.Empty;
                // When the lookup returns false, no startup profile is applied.
                if (Registry.GetStartupProfile(Device.Alias, ref startupProfile))
                {
                    try
                    {
                        // A profile set during the two-second delay is kept; otherwise the device
                        // is cleared before the startup profile is assigned, and DeviceException
                        // is ignored.
                        if (string.IsNullOrEmpty(Device.Profile) && !string.IsNullOrEmpty(startupProfile))
                        {
                            Device.ClearProfile();
                            Device.Profile = startupProfile;
                        }
                    }
                    catch (Zalvazo.Exceptions.DeviceException)
                    {
                    }
                }
            }
        }
    }
}
