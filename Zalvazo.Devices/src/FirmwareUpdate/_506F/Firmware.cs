/*
 * Reads and writes a firmware update file made of a header followed by a data block, and writes
 * such a file to a matching device. FirmwareUpdateFile keeps the header's FileSize equal to data
 * length plus header size and stamps the header with FirmwareTransfer's interface GUID.
 * FirmwareTransfer listens on that interface and takes the first arriving device whose VID and
 * PID, read from device memory, match the header and whose revision is older unless IgnoreRevision
 * is set. UploadFirmware then writes header and data; each state change goes through the Progress
 * setter, which raises ProgressUpdated and runs the work tied to that state.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Zalvazo.Exceptions;

namespace Zalvazo.Devices.FirmwareUpdate._506F
{
    public class FirmwareUpdateFile
    {
        private byte[] m_data;

        public FirmwareUpdateFile()
        {
            Header = new FirmwareUpdateFileHeader();
            Header.InterfaceGuid = FirmwareTransfer.InterfaceGuid;
        }

        public FirmwareUpdateFileHeader Header { get; private set; }
        public byte[] Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
                // Setting Data recomputes FileSize: 4096 data bytes with a header Size of 64 give
                // FileSize 4160.
                Header.FileSize = (uint)(m_data.Length + Header.Size);
            }
        }

        /// <summary>
        /// FileMode.Create replaces an existing file; the header is written first, then the data.
        /// </summary>
        public void Write(string outputFilename)
        {
            using( var fileStream = new FileStream( outputFilename, FileMode.Create ) )
            {
                using (var writer = new BinaryWriter(fileStream))
                {
                    Write(writer);
                }
            }
        }

        public void Write(BinaryWriter outputStream)
        {
            Header.Serialize(outputStream);
            outputStream.Write(Data);
        }

        public void Read(string inputFilename)
        {
            using( var fileStream = new FileStream( inputFilename, FileMode.Open, FileAccess.Read ) )
            {
                using (var reader = new BinaryReader(fileStream))
                {
                    Read(reader);
                }
            }
        }

        /// <summary>
        /// Needs the whole file in memory. The data is FileSize minus the marshaled header size
        /// bytes taken right after the header, and bytes past FileSize are ignored; input shorter
        /// than FileSize throws InvalidDataException.
        /// </summary>
        public void Read(byte[] inputData)
        {
            int headerSize = Marshal.SizeOf(Header);
            Header.Deserialize(inputData);
            if (inputData.Length >= Header.FileSize)
            {
                Data = new byte[Header.FileSize - headerSize];
                Array.Copy(inputData, headerSize, Data, 0, Data.Length);
            }
            else
            {
                throw new InvalidDataException("The header file size does not match the actual data size");
            }
        }

        /// <summary>
        /// Reads the header, then exactly FileSize minus Size bytes; anything after that stays
        /// unread in the stream.
        /// </summary>
        public void Read(BinaryReader inputStream)
        {
            Header.Deserialize(inputStream);
            // FileSize is trusted here. A stream shorter than FileSize is rejected.
            int sizeLeft = (int)Header.FileSize - Header.Size;
            byte[] data = inputStream.ReadBytes( sizeLeft );
            if (data.Length != sizeLeft)
                throw new InvalidDataException("The header file size does not match the actual data size");
            Data = data;
        }
    }

    /// <summary>
    /// Use is Start, then wait for FoundBurningDevice through ProgressUpdated, then UploadFirmware;
    /// UploadFirmware in any other state does nothing.
    /// </summary>
    public class FirmwareTransfer : IDisposable
    {
        public enum State
        {
            Stopped,
            AttachBurningDevice,
            FoundBurningDevice,
            UpdatingFirmware,
            Finished,
            Error
        };
        private ZalvazoDevice m_device;
        private FirmwareUpdateFile m_firmware;
        private DeviceList m_devices = new DeviceList(FirmwareTransfer.InterfaceGuid);
        /// <summary>
        /// The single state field behind Progress.
        /// </summary>
        private State s_progressState = State.Stopped;

        /// <summary>
        /// Reset leaves Progress at Stopped; OnDeviceAdded is subscribed only by Start.
        /// </summary>
        public FirmwareTransfer(FirmwareUpdateFile update, bool ignoreRevision)
        {
            m_firmware = update;
            IgnoreRevision = ignoreRevision;
            m_devices.OnDeviceRemoved += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceRemoved);
            Reset();
        }

        public event EventHandler ProgressUpdated;
        public static Guid InterfaceGuid { get { return new Guid("0BE7F0B5-0423-43B9-9E04-DE4CC0573EB3"); } }
        public bool IgnoreRevision { get; set; }
        public string ErrorMessage { get; private set; }
        public State Progress
        {
            get { return s_progressState; }
            // ProgressUpdated fires with null args before the state's work runs. UpdatingFirmware
            // runs the whole write on the thread that sets it, and Finished resets at once, so a
            // successful run shows Finished then Stopped; Error keeps ErrorMessage and the device
            // until Reset or Dispose.
            private set
            {
                s_progressState = value;
                if (ProgressUpdated != null)
                    ProgressUpdated(this, null);

                switch (value)
                {
                    case State.AttachBurningDevice:
                        m_devices.StartListen();
                        m_devices.EnumerateExistingDevices();
                        break;
                    case State.UpdatingFirmware:
                        UpdateFirmware();
                        break;
                    case State.Finished:
                        Reset();
                        break;
                }
            }
        }
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// The target device's identity comes from the loaded file's header.
        /// </summary>
        private ushort Vid { get { return m_firmware.Header.Vid; } }
        private ushort Pid { get { return m_firmware.Header.Pid; } }
        private ushort Revision { get { return m_firmware.Header.Rev; } }

        public void Start()
        {
            // The handler removes itself once it takes a device, so each Start subscribes again.
            m_devices.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
            Progress = State.AttachBurningDevice;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void UploadFirmware()
        {
            if (Progress == State.FoundBurningDevice)
            {
                Progress = State.UpdatingFirmware;
            }
        }
        /// <summary>
        /// Closes and releases any held device, clears ErrorMessage and returns to Stopped; it runs
        /// after Finished, from the constructor and from Dispose.
        /// </summary>
        public void Reset()
        {
            if(m_device != null)
            {
                m_device.Close();
                m_device.Dispose();
                m_device = null;
            }
            ErrorMessage = string.Empty;
            Progress = State.Stopped;
        }

        //- Helper Functions --------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed turns repeated calls into no-ops; Reset releases the device before the
            // device list is disposed.
            if (!IsDisposed)
            {
                Reset();
                m_devices.Dispose();
                m_device = null;
                IsDisposed = true;
            }
        }

        /// <summary>
        /// The header is serialized into an array of Header.Size bytes, then header and data are
        /// written in turn. Each write must succeed and report its full length, otherwise
        /// ErrorMessage is set and Progress becomes Error; an exception ends the same way.
        /// </summary>
        private void UpdateFirmware()
        {
            int bytesWritten;
            byte[] header = new byte[m_firmware.Header.Size];

            try
            {
                m_firmware.Header.Serialize(ref header);

                //- Write the Device Header
                if (m_device.Write(header, true, out bytesWritten) == false)
                {
                    ErrorMessage = "Failed to write file header to the device. Last error 0x" + m_device.LastError.ToString("x");
                    Progress = State.Error;
                }
                else if (bytesWritten != header.Length)
                {
                    ErrorMessage = "Wrong ammount of bytes written to device. Wrote " + bytesWritten + " bytes, expected to write " + header.Length + " bytes.";
                    Progress = State.Error;
                }
                else
                {
                    //-Write the Data block
                    if (m_device.Write(m_firmware.Data, true, out bytesWritten) == false)
                    {
                        ErrorMessage = "Failed to write file data to the device. Last error 0x" + m_device.LastError.ToString("x");
                        Progress = State.Error;
                    }
                    else if (bytesWritten != m_firmware.Data.Length)
                    {
                        ErrorMessage = "Wrong ammount of bytes written to device. Wrote " + bytesWritten + " bytes, expected to write " + m_firmware.Data.Length + " bytes.";
                        Progress = State.Error;
                    }
                    else
                    {
                        // Finished triggers Reset through the Progress setter, which closes the
                        // device.
                        Progress = State.Finished;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                Progress = State.Error;
            }
        }

        //- Callbacks ---------------------------------------------------
        void RemoveDevice(Device device)
        {
            if (m_device == null) return;
            if (device == null) return;
            // Link names are compared case-insensitively with the invariant culture; only removal
            // of the held device releases it.
            if (String.Compare(m_device.LinkName, device.LinkName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                m_device.Dispose();
                m_device = null;
            }
        }
        private void Event_OnDeviceRemoved(object sender, DeviceChangeEventArgs e)
        {
            RemoveDevice(e.Device);
        }
        /// <summary>
        /// A device whose VID or PID differs from the header is not taken. Unless IgnoreRevision is
        /// set, one whose revision is equal or newer is also skipped: with file revision 5, a
        /// device at 5 is skipped and one at 4 is taken.
        /// </summary>
        private void Event_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
        {
            if (m_device != null) return;

            ZalvazoDevice device = new ZalvazoDevice(e.Device.LinkName);
            ushort dvid = device.GetVidFromDeviceMemory();
            ushort dpid = device.GetPidFromDeviceMemory();
            ushort drev = device.GetRevFromDeviceMemory();

            if (dvid != Vid) return;
            if (dpid != Pid) return;
            if (!IgnoreRevision && drev >= Revision) return;
                
            // Unsubscribed so later arrivals are not checked; Start subscribes again.
            m_devices.OnDeviceAdded -= new EventHandler<DeviceChangeEventArgs>(Event_OnDeviceAdded);
            m_device = device;
            Progress = State.FoundBurningDevice;
        }
    }
}
