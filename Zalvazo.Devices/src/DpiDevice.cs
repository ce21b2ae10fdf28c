using System;
using System.Diagnostics.CodeAnalysis;
namespace Zalvazo.Devices
{
    using Exceptions;
    using NativeMethods;
    /// <summary>
    /// DPI Device base class.  
    /// 
    /// contains the base DPI logic that is inherited by all Zalvazo USB DPI devices.
    /// </summary>
    public class DpiDevice : ZalvazoDevice
    {
        #region Constructor's
        /// <summary>
        /// Unlike the Device overload, this constructor only logs when neither DPI interface is
        /// present, and it does not throw.
        /// </summary>
        public DpiDevice(string linkName)
            : base(linkName)
        {
            // Make sure the device supports the DPI device Windows interface.
            if (!this.SupportsInterface(DpiDevice.InterfaceGuid))
            {
                // TerraPin does not seem to use the normal interface guid 1B44952C-E63C
                if (!this.SupportsInterface(DpiDevice.InterfaceGuid_EE))
                {
                    PR("DpiDevice: " + linkName + " - Not a DPI Device");
                }
            }
        }
        /// <summary>
        /// Throws DeviceException when the device supports neither DPI interface GUID.
        /// </summary>
        public DpiDevice(Device device)
            : base(device.LinkName)
        {
            // Make sure the device supports the DPI device Windows interface.
            if (!this.SupportsInterface(DpiDevice.InterfaceGuid))
            {
                // TerraPin does not seem to use the normal interface guid 1B44952C-E63C
                if (!this.SupportsInterface(DpiDevice.InterfaceGuid_EE))
                {
                    throw new DeviceException("Not a dpi device");
                }
            }
        }
        protected DpiDevice()
        {
        }
        #endregion
        #region Properties
        public static Guid InterfaceGuid
        {
            get { return new Guid(0x1B44952C, 0xE63C, 0x430F, 0xAA, 0xD1, 0x75, 0x91, 0x45, 0x72, 0x1A, 0xB1); }
        }
        public static Guid InterfaceGuid_EE
        {
            get { return new Guid(0x6F7DBD9C, 0x41F4, 0x4CEB, 0xBF, 0x5A, 0x7D, 0xD2, 0x37, 0xAA, 0x67, 0xF5); }
        }
        public int PrecisionX
        {
            get
            {
                byte[] input = new byte[4];
                // Byte 0 selects the axis (0x30 for X, 0x31 for Y), and byte 2 is set to 0x01.
                // PrecisionY uses the same layout with 0x31.
                input[0] = 0x30;
                input[2] = 0x01;
                byte[] output = new byte[4];
                if (this.SendIoctl(DpiDeviceIoctls.GetPrecisionPercent, input, input.Length, output, output.Length))
                {
                    // Returns -1 when the IOCTL fails.
                    return (int)Helpers.BytesTouint(output[0], output[1], output[2], output[3]);
                }
                return -1;
            }
            set
            {
                byte[] buffer = new byte[8];
                buffer[0] = 0x30;
                buffer[2] = 0x01;
                // The value is written into bytes 4 to 7 with the reversed ref order used for
                // every 32-bit field in this class. The success of the IOCTL is not reported.
                Helpers.UInt32ToBytes((uint)value, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
                this.SendIoctl(DpiDeviceIoctls.SetPrecisionPercent, buffer, buffer.Length, new byte[0], 0);
            }
        }
        public int PrecisionY
        {
            get
            {
                byte[] input = new byte[4];
                input[0] = 0x31;
                input[2] = 0x01;
                byte[] output = new byte[4];
                if (this.SendIoctl(DpiDeviceIoctls.GetPrecisionPercent, input, input.Length, output, output.Length))
                {
                    return (int)Helpers.BytesTouint(output[0], output[1], output[2], output[3]);
                }
                return -1;
            }
            set
            {
                byte[] buffer = new byte[8];
                buffer[0] = 0x31;
                buffer[2] = 0x01;
                Helpers.UInt32ToBytes((uint)value, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
                this.SendIoctl(DpiDeviceIoctls.SetPrecisionPercent, buffer, buffer.Length, new byte[0], 0);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Sets or Gets the Index'th DPI
        /// </summary>
        /// <param name="index">DPI to set/get</param>
        /// <returns>The Index'th DPIPair</returns>
        public virtual DpiPair Dpi(int index)
        {
            byte[] input = new byte[4];
            // The index is packed as a 32-bit field. The four-argument call order (3, 2, 1, 0) is
            // paired with BytesTouint(0, 1, 2, 3) on the read side.
            Helpers.UInt32ToBytes((uint)index, ref input[3], ref input[2], ref input[1], ref input[0]);
            byte[] output = new byte[8];
            if (this.SendIoctl(DpiDeviceIoctls.GetDpi, input, input.Length, output, output.Length))
            {
                // Returns null on failure. The reply holds X in bytes 0 to 3 and Y in bytes 4 to
                // 7.
                return new DpiPair((int)Helpers.BytesTouint(output[0], output[1], output[2], output[3]), (int)Helpers.BytesTouint(output[4], output[5], output[6], output[7]));
            }
            return null;
        }
        /// <summary>
        /// Request layout: index in bytes 0 to 3, X in bytes 4 to 7, Y in bytes 8 to 11.
        /// </summary>
        public virtual void Dpi(int index, DpiPair value)
        {
            byte[] buffer = new byte[12];
            Helpers.UInt32ToBytes((uint)index, ref buffer[3], ref buffer[2], ref buffer[1], ref buffer[0]);
            Helpers.UInt32ToBytes((uint)value.X, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
            Helpers.UInt32ToBytes((uint)value.Y, ref buffer[11], ref buffer[10], ref buffer[9], ref buffer[8]);
            this.SendIoctl(DpiDeviceIoctls.SetDpi, buffer, buffer.Length, new byte[0], 0);
        }
        /// <summary>
        /// Sets X and Y to the same value.
        /// </summary>
        public virtual void Dpi(int index, int value)
        {
            byte[] buffer = new byte[12];
            Helpers.UInt32ToBytes((uint)index, ref buffer[3], ref buffer[2], ref buffer[1], ref buffer[0]);
            Helpers.UInt32ToBytes((uint)value, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
            Helpers.UInt32ToBytes((uint)value, ref buffer[11], ref buffer[10], ref buffer[9], ref buffer[8]);
            this.SendIoctl(DpiDeviceIoctls.SetDpi, buffer, buffer.Length, new byte[0], 0);
        }
        /// <summary>
        /// Gets the index of the DPI that is Active
        /// </summary>
        public int GetCurrentDpiMode()
        {
            // Stays -1 when the read fails.
            int current = -1;
            byte[] buffer = new byte[1];
            if (this.VendorCommandIn(0x90, 0x0000, 0x0074, buffer))
            {
                // upper 4 bits in buffer[0] is setting
                current = buffer[0] >> 4;
            }
            return current;
        }
        public void SetCurrentDpiMode(int current)
        {
            // The mode goes into the top 4 bits of the 16-bit value, mirroring the read that
            // shifts buffer[0] right by 4. Example: mode 3 becomes 0x3000. Modes above 15 are cut
            // off by the ushort cast.
            this.VendorCommandOut(0x91, (ushort)(current << 12), 0x0074);
        }
        /// <summary>
        /// Mouse DPIs are the DPI Settings that ONLY change mouse acceleration.
        /// </summary>
        /// <param name="index">Mouse DPI setting to set/get</param>
        /// <returns>The Mouse DPI Pair at the Index setting</returns>
        public DpiPair MouseDpi(int index)
        {
            byte[] input = new byte[4];
            Helpers.UInt32ToBytes((uint)index, ref input[3], ref input[2], ref input[1], ref input[0]);
            byte[] output = new byte[8];
            if (this.SendIoctl(DpiDeviceIoctls.GetMouseDpi, input, input.Length, output, output.Length))
            {
                return new DpiPair((int)Helpers.BytesTouint(output[0], output[1], output[2], output[3]), (int)Helpers.BytesTouint(output[4], output[5], output[6], output[7]));
            }
            return null;
        }
        public void MouseDpi(int index, DpiPair dpi)
        {
            byte[] buffer = new byte[12];
            Helpers.UInt32ToBytes((uint)index, ref buffer[3], ref buffer[2], ref buffer[1], ref buffer[0]);
            Helpers.UInt32ToBytes((uint)dpi.X, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
            Helpers.UInt32ToBytes((uint)dpi.Y, ref buffer[11], ref buffer[10], ref buffer[9], ref buffer[8]);
            this.SendIoctl(DpiDeviceIoctls.SetMouseDpi, buffer, buffer.Length, new byte[0], 0);
        }
        /// <summary>
        /// Sets X and Y to the same DPI.
        /// </summary>
        public void MouseDpi(int index, int dpi)
        {
            byte[] buffer = new byte[12];
            Helpers.UInt32ToBytes((uint)index, ref buffer[3], ref buffer[2], ref buffer[1], ref buffer[0]);
            Helpers.UInt32ToBytes((uint)dpi, ref buffer[7], ref buffer[6], ref buffer[5], ref buffer[4]);
            Helpers.UInt32ToBytes((uint)dpi, ref buffer[11], ref buffer[10], ref buffer[9], ref buffer[8]);
            this.SendIoctl(DpiDeviceIoctls.SetMouseDpi, buffer, buffer.Length, new byte[0], 0);
        }
        /// <summary>
        /// Changes cached values in the Zalvazo Devices will take effect on the next computer boot after this method has been called.  The changes are stored in volative memory until this method is called.  Settings that can be committed include DPI values and the index of the DPI that will be active upon the next boot.
        /// </summary>
        public virtual void Commit()
        {
            // The success of the IOCTL is not reported to the caller.
            this.SendIoctl(DpiDeviceIoctls.SaveDPIModesToEEPROM, new byte[0], 0, new byte[0], 0);
        }
        /// <summary>
        /// Will reset the values in the device to the defaults.  The commit method will have to be called to save them back to the ROM.
        /// </summary>
        public void Reset()
        {
            this.SendIoctl(DpiDeviceIoctls.ResetToDefaults, new byte[0], 0, new byte[0], 0);
        }
        internal override void PR(string msg)
        {
            Device.PR("DpiDevice: ", msg);
        }
        #endregion
        #region DpiDevice IOCTLs
        /// <summary>
        /// Ioctls for supported by Zalvazo's DPI Devices.
        /// </summary>
        private class DpiDeviceIoctls
        {
            private DpiDeviceIoctls()
            { }
            internal static uint GetPrecisionPercent
            {
                get { return Kernel32.CtlCode(0xE0D); }
            }
            internal static uint SetPrecisionPercent
            {
                get { return Kernel32.CtlCode(0xE0E); }
            }
            internal static uint GetDpi
            {
                get { return Kernel32.CtlCode(0xD22); }
            }
            internal static uint SetDpi
            {
                get { return Kernel32.CtlCode(0xD23); }
            }
            internal static uint GetMouseDpi
            {
                get { return Kernel32.CtlCode(0xD26); }
            }
            internal static uint SetMouseDpi
            {
                get { return Kernel32.CtlCode(0xD27); }
            }
            internal static uint ResetToDefaults
            {
                get { return Kernel32.CtlCode(0xD28); }
            }
            internal static uint SaveDPIModesToEEPROM
            {
                get { return Kernel32.CtlCode(0xD29); }
            }
        }
        #endregion
    }
}
