/*
 * Updates a device's firmware through a bootloader reached by native calls. FirmwareTransfer first
 * waits for a HID device with the configured VendorID and ProductID that has feature reports,
 * sends it one fixed feature report and releases it, then listens again for a device with VID
 * 0x04D9 and PID 0x8022; such a device, seen while waiting for either kind, starts the update.
 * UpdateFirmware runs the bootloader calls in a fixed order on a pool thread, each step needing a
 * zero result, and reports through ProgressChanged; a failure ends in State.Error with
 * ErrorMessage set.
 */
using System;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using Zalvazo.Exceptions;

namespace Zalvazo.Devices.FirmwareUpdate.I3000
{
    public class FirmwareTransfer : IDisposable
    {
        /// <summary>
        /// Raw image handed to LoadProgdata.
        /// </summary>
        private byte[] m_firmware;
        private DeviceList m_devices = new DeviceList(FirmwareTransfer.InterfaceGuid);
        private State m_state = State.Stopped;
        private string m_stepText;
        private Thread m_stepProgressThread;
        /// <summary>
        /// Starts true so StopStep and the error handler skip the join when no progress thread is
        /// running.
        /// </summary>
        private bool m_stepFinished = true;
        private Device m_device = null;

        public FirmwareTransfer(byte[] update)
        {
            m_firmware = update;
            m_devices.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
            m_devices.OnDeviceRemoved += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceRemoved);
        }
        ~FirmwareTransfer()
        { Dispose(); }

        /// <summary>
        /// Same interface class as HidDevice, used for the device list.
        /// </summary>
        public static Guid InterfaceGuid { get { return HidDevice.InterfaceGuid; } }

        public enum State
        {
            Stopped,
            WaitingForSomeDevice,
            WaitingForDfuDevice,
            UpdatingFirmware,
            Finished,
            Error
        }

        public event ProgressChangedEventHandler ProgressChanged;

        public string ErrorMessage { get; private set; }

        // Filters for the device that this update applies to.
        public ushort VendorID { get; set; }
        public ushort ProductID { get; set; }

        /// <summary>
        /// Only the device list is released; nulling the field makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_devices != null)
            {
                m_devices.OnDeviceAdded -= new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
                m_devices.OnDeviceRemoved -= new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceRemoved);
                m_devices.Dispose();
                m_devices = null;
            }
        }

        public void Start()
        {
            SetState(State.WaitingForSomeDevice);
        }

        /// <summary>
        /// Announces the state with percentage 0 and the State as UserState; step progress passes a
        /// string instead. Entering WaitingForDfuDevice opens a fresh handle on the chosen device,
        /// sends the feature report and releases it, then clears m_device and listens again, so
        /// Event_OnDeviceAdded accepts the next device.
        /// </summary>
        private void SetState(State value)
        {
            m_state = value;
            if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(0, m_state));

            switch (value)
            {
            case State.WaitingForSomeDevice:
                m_device = null;
                m_devices.StartListen();
                m_devices.EnumerateExistingDevices();
                break;

            case State.WaitingForDfuDevice:
                HidDevice dev = new HidDevice(m_device.LinkName);
                dev.SetFeature(new byte[] { 0x01, 0x04 });
                dev.Close();
                dev.Dispose();
                m_device = null;
                m_devices.StartListen();
                break;

            case State.UpdatingFirmware:
                System.Threading.ThreadPool.QueueUserWorkItem(stateInfo => UpdateFirmware());
                break;
            }
        }

        private void SetProgress(string step, int percentage)
        {
            if (ProgressChanged != null) ProgressChanged(this, new ProgressChangedEventArgs(percentage, step));
        }
        
        /// <summary>
        /// For a progressive step a new thread reports GetTransProgress as the percentage every 16
        /// ms until m_stepFinished is set; each progressive step starts its own thread.
        /// </summary>
        private void StartStep(string text, bool progressive)
        {
            m_stepText = text;
            SetProgress(m_stepText + "...", 00);

            if (progressive)
            {
                m_stepFinished = false;
                m_stepProgressThread =
                    new Thread( () =>
                    {
                        while (!m_stepFinished)
                        {
                            Thread.Sleep(16);
                            SetProgress(m_stepText + "...", NativeMethods.GetTransProgress());
                        }
                    });
                m_stepProgressThread.Start();
            }
        }
        
        /// <summary>
        /// Stops any progress thread, waiting at most 500 ms for it, then reports 100 or throws
        /// "&lt;step&gt; failed.", which the catch in UpdateFirmware turns into State.Error.
        /// </summary>
        private void StopStep(bool condition)
        {
            if (!m_stepFinished)
            {
                m_stepFinished = true;
                m_stepProgressThread.Join(500);
            }

            if (condition)
                SetProgress(m_stepText + " completed.", 100);
            else
                throw new Exception(m_stepText + " failed.");
        }

        /// <summary>
        /// Steps run in the order connect, load, erase, program, verify, enable, reboot and
        /// disconnect; each checks its native result through StopStep.
        /// </summary>
        private void UpdateFirmware()
        {
            try
            {
                StartStep("Connecting to bootloader", false);
                int rc = NativeMethods.ConnectToBootloader();
                StopStep(rc == 0);
                
                StartStep("Loading firmware binary", false);
                byte[] buffer;
                byte[] xdata;
                byte[] uvector;
                // buffer's length (the image's where Mono hands back no buffer) later bounds the
                // verify range, so this load must succeed first.
                rc = NativeMethods.LoadProgdata(m_firmware, out buffer, out xdata, out uvector);
                StopStep(rc == 0);

                StartStep("Erasing device", true);
                rc = NativeMethods.EraseByAddr(0x0000, 0xFFFF, 0x0000);
                StopStep(rc == 0);

                StartStep("Programming device", true);
                rc = NativeMethods.Program(0x0000);
                StopStep(rc == 0);

                StartStep("Verifying device", true);
                // The length is cast to ushort, so an image of 65536 bytes or more wraps; for
                // example, 0x10010 bytes verifies only 0x10 bytes. Mono hands back no array
                // for an out array of unknown size; the loaded program is then as long as the image.
                rc = NativeMethods.VerifyByAddr(0x0000, (ushort)(buffer ?? m_firmware).Length, 0x0000);
                StopStep(rc == 0);

                StartStep("Enabling new firmware", false);
                rc = NativeMethods.ExecuteProgramFrom(0x0002);
                StopStep(rc == 0);
                
                StartStep("Rebooting device", false);
                NativeMethods.SwitchToUserProgram();
                StopStep(rc == 0);
                
                StartStep("Disconnecting from bootloader", false);
                rc = NativeMethods.DisConnectBootloader();
                StopStep(rc == 0);

                SetState(State.Finished);
            }
            catch (Exception ex)
            {
                // If a native call threw during a progressive step, its progress thread is still
                // running; this stops it before State.Error is announced.
                if (!m_stepFinished)
                {
                    m_stepFinished = true;
                    m_stepProgressThread.Join(500);
                }
                ErrorMessage = ex.Message;
                SetState(State.Error);
            }
        }

        /// <summary>
        /// Handles two kinds of arrival: the configured device, which is switched over, and a
        /// device already at the bootloader's IDs, which starts the update.
        /// </summary>
        private void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            // Ignore if we already have a device.
            if (m_device != null) return;

            // Listen for the configured device that exposes feature reports, and switch it into DFU mode.
            if (m_state == State.WaitingForSomeDevice && e.Device.Vid == VendorID && e.Device.Pid == ProductID)
            {
                HidDevice dev = null;
                try { dev = new HidDevice(e.Device.LinkName); }
                catch (DeviceException) { dev = null; }
                if (dev != null)
                {
                    if (dev.Capabilities.FeatureReportByteLength != 0)
                    {
                        // StopListen is called inline, so it comes before SetState listens again
                        // for the DFU device; queued on the pool it could run after that.
                        m_devices.StopListen();

                        m_device = dev;
                        SetState(State.WaitingForDfuDevice);
                    }
                    else dev.Dispose();
                }
            }

            // Also look for a device that is in DFU mode.
            if ((m_state == State.WaitingForSomeDevice || m_state == State.WaitingForDfuDevice) && e.Device.Vid == 0x04D9 && e.Device.Pid == 0x8022)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(stateInfo =>
                {
                    m_devices.StopListen();
                });
                // Set before SetState so later arrivals stop at the first check.
                m_device = e.Device;
                SetState(State.UpdatingFirmware);
            }
        }

        private void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        { }
    }
}
