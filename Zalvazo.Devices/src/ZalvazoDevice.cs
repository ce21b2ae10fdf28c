/*
 * Wraps a HID device with vendor commands that read and write 16-bit values at numbered indices in
 * device memory, plus a few direct IOCTLs. Each public read and write goes through VendorCommand,
 * which picks the in or out IOCTL, serializes request, value and index, opens the handle and sends
 * the command. Reads here use request 0x90 and writes use 0x91. The index constants lay out that
 * memory: VID at 0, PID at 1, an eight-slot serial number from 2 through 9, revision at 10 and
 * type at 11. ZalvazoDeviceIoctls supplies the control codes.
 */
using System;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;


namespace Zalvazo.Devices
{
    using Exceptions;
    using NativeMethods;
    /// <summary>
    /// Class ZalvazoDevice.
    /// </summary>
    public class ZalvazoDevice : HidDevice
    {
        /// <summary>
        /// Indices into device memory, passed as the index argument of VendorCommand; the serial
        /// number fills SerialNumberSize consecutive indices starting at 2 and ending at 9, just
        /// before RevIndex.
        /// </summary>
        private const int VidIndex             = 0;
        private const int PidIndex             = 1;
        private const int SerialNumberIndex    = 2;
        private const int SerialNumberSize     = 8;
        private const int RevIndex             = 10;
        private const int TypeIndex            = 11;
        /// <summary>
        /// What the report calls of HidDevice return on success.
        /// </summary>
        public const int S_OK = 0;
        public ZalvazoDevice(string linkName): base(linkName)
        {
        }
        protected ZalvazoDevice()
        {
        }
        public static Guid InterfaceGuid
        {
            get
            {
                return new Guid(0x1493ba78, 0x4807, 0x418C, 0xA8, 0xCA, 0xBA, 0xB2, 0xFE, 0x9E, 0xB2, 0x8A);
            }
        }
        /// <summary>
        /// The length of output sets how many bytes are requested back from the device.
        /// </summary>
        public bool VendorCommandIn(byte request, ushort value, ushort index, byte[] output)
        {
            return VendorCommand(true, request, value, index, output);
        }
        public bool VendorCommandOut(byte request, ushort value, ushort index)
        {
            return VendorCommand(false, request, value, index, null);
        }
        /// <summary>
        /// Unlike the in direction, output here is a payload sent to the device: VendorCommand
        /// serializes it into the input buffer and reads nothing back.
        /// </summary>
        public bool VendorCommandOut(byte request, ushort value, ushort index, byte[] output)
        {
            return VendorCommand(false, request, value, index, output);
        }
        /// <summary>
        /// Sends the same request, value and index that ForceSensDevice.Commit sends.
        /// </summary>
        public bool SaveValuesToEeprom()
        {
            return VendorCommandOut(0x91, 0x51, 0x70);
        }
        /// <summary>
        /// Returns 0 both on failure and when the stored VID is 0; the out overload below tells
        /// those two cases apart.
        /// </summary>
        public ushort GetVidFromDeviceMemory()
        {
            ushort readVid = 0;
            // Get the VID, PID (these were set by the factory).
            byte[] buffer = new byte[2];
            buffer.Initialize();
            this.PR("Get Vid: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, VidIndex, buffer))
            {
                readVid = Helpers.BytesToUnsignedShort(buffer);
            }
            else
            {
                readVid = 0;
            }
            return (readVid);
        }
        public bool GetVidFromDeviceMemory(out ushort vid)
        {
            // Get the VID, PID (these were set by the factory).
            byte[] buffer = new byte[2];
            buffer.Initialize();
            this.PR("Get Vid: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, VidIndex, buffer))
            {
                vid = Helpers.BytesToUnsignedShort(buffer);
                return true;
            }
            else
            {
                vid = 0;
                return false;
            }
        }
        public ushort GetPidFromDeviceMemory()
        {
            ushort readPid = 0;
            // Get the VID, PID (these were set by the factory).
            byte[] buffer = new byte[2];
            this.PR("Get Pid: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, PidIndex, buffer))
            {
                readPid = Helpers.BytesToUnsignedShort(buffer);
            }
            else
            {
                readPid = 0;
            }
            return (readPid);
        }
        public bool GetPidFromDeviceMemory(out ushort pid)
        {
            // Get the VID, PID (these were set by the factory).
            byte[] buffer = new byte[2];
            this.PR("Get Pid: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, PidIndex, buffer))
            {
                pid = Helpers.BytesToUnsignedShort(buffer);
                return true;
            }
            else
            {
                pid = 0;
                return false;
            }
        }
        /// <summary>
        /// Revision follows the same pattern as VID and PID: the ushort overload folds failure into
        /// 0, while the out overload reports it through its return value.
        /// </summary>
        public ushort GetRevFromDeviceMemory()
        {
            ushort readRev = 0;
            // Get the Rev
            byte[] buffer = new byte[2];
            this.PR("Get Rev: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, RevIndex, buffer))
            {
                readRev = Helpers.BytesToUnsignedShort(buffer);
            }
            else
            {
                readRev = 0;
            }
            return (readRev);
        }
        public bool GetRevFromDeviceMemory(out ushort rev)
        {
            // Get the Rev
            byte[] buffer = new byte[2];
            this.PR("Get Rev: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, RevIndex, buffer))
            {
                rev = Helpers.BytesToUnsignedShort(buffer);
                return true;
            }
            else
            {
                rev = 0;
                return false;
            }
        }
        /// <summary>
        /// Reports failure through the return value and leaves type at 0 in that case.
        /// </summary>
        public bool GetTypeFromDeviceMemory(out ushort type)
        {
            type = 0;
            byte[] buffer = new byte[2];
            bool now = true;
            this.PR("Get type: Sending IoControl");
            if(this.VendorCommand(true, 0x90, 0, TypeIndex, buffer))
            {
                type = Helpers.BytesToUnsignedShort(buffer);
            }
            else
            {
                type = 0;
                now = false;
            }
            return now;
        }
        /// <summary>
        /// Writes type as the value of a single out command at TypeIndex with no payload, and
        /// returns that command's result.
        /// </summary>
        public bool SetTypeInDeviceMemory(ushort type)
        {
            byte[] buffer = new byte[2];
            this.PR("Get type: Sending IoControl");
            if(this.VendorCommand(false, 0x91, type, TypeIndex, null))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes one character per command to indices 2 through 9, taking each as a UTF-32 code
        /// point and padding with 0x20 once the string runs out; anything past eight characters is
        /// not sent. For "AB12" the values sent are 0x41, 0x42, 0x31 and 0x32, then four 0x20. It
        /// stops at the first failed write and returns false, leaving the earlier indices already
        /// written. A null serialNumber throws before anything is sent.
        /// </summary>
        public bool SetSerialNumber(string serialNumber)
        {
            bool now = true;            int id;            int index = 2;
            int length = serialNumber.Length;
            for (int i = 0; i < SerialNumberSize; i++, index++)
            {
                if (i < length)
                    id = char.ConvertToUtf32(serialNumber, i);
                else
                    id = 0x20;
                if (!this.VendorCommand(false, 0x91, (ushort)id, (ushort)index, null))
                {
                    now = false;
                    break;
                }
                // Pauses 10 ms between writes, the same pacing that
                // GetSerialNumberFromDeviceMemory uses between reads.
                System.Threading.Thread.Sleep(10);
            }
            return now;
        }
        /// <summary>
        /// Rebuilds the string by reading indices 2 through 9 and placing each 2-byte reply in the
        /// first two bytes of a 4-byte UTF-32 slot whose other bytes stay zero; the 32 bytes are
        /// then decoded as UTF-32. Padding spaces written by SetSerialNumber come back as trailing
        /// spaces, because nothing is trimmed. Any failed read returns null rather than a partial
        /// string.
        /// </summary>
        public string GetSerialNumberFromDeviceMemory()
        {
            string serialNumber = string.Empty;
            byte[] devSN = new byte[32];
            int index = 2;
            byte[] buffer = new byte[2];
            for (int i = 0, bufferIndex = 0; i < SerialNumberSize; i++, bufferIndex += 4, index++)
            {
                buffer[0] = 0;
                buffer[1] = 0;
                if (!this.VendorCommand(true, 0x90, 0, (ushort)index, buffer))
                {
                    return null;
                }
                devSN[bufferIndex] = buffer[0];
                devSN[bufferIndex + 1] = buffer[1];
                System.Threading.Thread.Sleep(10);
            }
            serialNumber = Encoding.UTF32.GetString(devSN);
            return serialNumber;
        }
        /// <summary>
        /// Tries the vendor read at index 0xba first. Only if that fails does it try the deprecated
        /// IOCTL with index low byte 186, the same number in decimal, and take byte 3 of its 4-byte
        /// reply. Returns -1 when both attempts fail, so a non-negative result came from the
        /// device.
        /// </summary>
        public int GetBatteryChargeLevel()
        {
            int batteryPercentCharge = -1;
            byte[] buffer = new byte[2];
            if(VendorCommand(true, 0x90, 0, 0xba, buffer))
            {
                batteryPercentCharge = Helpers.BytesToUnsignedShort(buffer);
            }
            else
            {
                byte[] driverResultBytes = new byte[4];
                if(this.SendIoControl_Deprecated(true, 0, 0, 186, 0, driverResultBytes, 4))
                {
                    batteryPercentCharge = driverResultBytes[3];
                }
                else
                {
                    this.PR("GetBatteryChrageLevel: SendIoControl_Deprecated: Returned false");
                }
            }
            return batteryPercentCharge;
        }
        public bool InformDeviceOfComputerPowerCycle()
        {
            return VendorCommandOut(0x91, 0, 187);
        }
        /// <summary>
        /// Packs the two timeouts as consecutive 4-byte values, initial first, in the machine byte
        /// order that BitConverter uses. On a little-endian machine an initial timeout of 1000 goes
        /// out as E8 03 00 00. Nothing is read back.
        /// </summary>
        public bool SetUSBReadTimeouts(uint initialTimeout, uint subsequentTimeouts)
        {
            byte[] inBuf = new byte[8];
            byte[] intialTimeoutBytes = BitConverter.GetBytes(initialTimeout);
            byte[] subsequentTimeoutBytes = BitConverter.GetBytes(subsequentTimeouts);
            Array.Copy(intialTimeoutBytes, 0, inBuf, 0, 4);
            Array.Copy(subsequentTimeoutBytes, 0, inBuf, 4, 4);
            return this.SendIoctl(ZalvazoDeviceIoctls.SetUSBReadTimeouts, inBuf, inBuf.Length, new byte[] { }, 0);
        }
        internal override void PR(string msg)
        {
            Device.PR("ZalvazoDevice: ", msg);
        }
        /// <summary>
        /// Deprecated since we are moving to HID device program control.  
        /// So, whoever writes the driver/firmware needs to know the details about the request, value and index parameters. 
        /// The formula for the the value bytes: 
        /// For a LazyBoy, the least significant 8 bit [ byte value[0]] represents the axis #, the sensitivity %, sensitivity type (0 linear, 1 for quadratic), and actual/virtual mapping.
        /// The formula for index byte value: for a LazyBoy, indexLowByte means Axis #.
        /// </summary>
        private bool SendIoControl_Deprecated(bool read, byte valueLowByte, byte valueHighByte, byte indexLowByte, byte indexHighByte, byte[] output, int outputSize)
        {
            uint request = ZalvazoDeviceIoctls.ReadVendorCommand;
            if(!read)
                request = ZalvazoDeviceIoctls.WriteVendorCommand;
            // The read flag only chooses between the read and write vendor IOCTLs; the 4-byte
            // input is index low, index high, value low, value high.
            byte[] buffer = new byte[4];
            buffer[0] = indexLowByte;
            buffer[1] = indexHighByte;
            buffer[2] = valueLowByte;
            buffer[3] = valueHighByte;
            return this.SendIoctl(request, buffer, 4, output, outputSize);
        }
        /// <summary>
        /// Opens the handle of the current mode before every command, so callers never have to call
        /// Open themselves.
        /// Returns false if the open fails or the IOCTL fails, and both cases are logged.
        /// </summary>
        private bool VendorCommand(bool readOrIn, byte request, ushort value, ushort index, byte[] output)
        {
            // Direction picks the IOCTL. The later equality check against VendorOutCommand works
            // because the property yields the same code on each access.
            uint ioctl = ZalvazoDeviceIoctls.VendorOutCommand;
            if(readOrIn)
                ioctl = ZalvazoDeviceIoctls.VendorInCommand;
            bool now = false;
            // temporary fix to out commands
            byte[] buffer;
            if(ioctl == ZalvazoDeviceIoctls.VendorOutCommand)
            {
                // For out commands the caller's array is a payload folded into the serialized
                // input, and output is cleared so SendIoctl gets a null, zero-length output
                // buffer.
                buffer = new ZalvazoDeviceIoctlData(request, value, index, output).Serialize();
                output = null;
            }
            else
            {
                buffer = new ZalvazoDeviceIoctlData(request, value, index).Serialize();
            }
            if(this.Open(IsAsyncHandle))
            {
                // A null output gives an output length of 0, so out commands, and in calls without
                // a buffer, read nothing back.
                int outputLength = 0;
                if(output != null)
                    outputLength = output.Length;
                now = this.SendIoctl(ioctl, buffer, buffer.Length, output, outputLength);
                if(!now)
                {
                    PR("SendVendorCommand: " + (readOrIn ? "Read" : "Write") + " Request: 0x" + request.ToString("x", CultureInfo.InvariantCulture) +
                         " Value: 0x" + value.ToString("x", CultureInfo.InvariantCulture) + " Index 0x" + index.ToString("x", CultureInfo.InvariantCulture));
                    PR("SendVendorCommand: Error code: 0x" + this.LastError.ToString("x", CultureInfo.InvariantCulture));
                }
            }
            else
            {
                PR("SendVendorCommand: Handle failed to open");
            }
            return now;
        }
    }
    /// <summary>
    /// IOCTLs for Zalvazo Devices
    /// </summary>
    internal static class ZalvazoDeviceIoctls
    {
        /// <summary>
        /// SendIoControl_Deprecated chooses between WriteVendorCommand and ReadVendorCommand, and
        /// VendorCommand chooses between VendorInCommand and VendorOutCommand.
        /// </summary>
        internal static uint WriteVendorCommand
        {
            get { return Kernel32.CtlCode(0xaf0, 0x22, 0, 0); }
        }
        internal static uint ReadVendorCommand
        {
            get { return Kernel32.CtlCode(0xaf1, 0x22, 0, 0); }
        }
        internal static uint VendorInCommand
        {
            get { return Kernel32.CtlCode(0xaf2, 0x22, 0, 0); }
        }
        internal static uint VendorOutCommand
        {
            get { return Kernel32.CtlCode(0xaf3, 0x22, 0, 0); }
        }
        internal static uint SetUSBReadTimeouts
        {
            get { return Kernel32.CtlCode(0x802, 0x22, 0, 0); }
        }
    }
}
