/*
 * Reads and writes per-axis settings and a current value on a force-sensing device through the
 * base class's vendor commands, using request 0x90 for reads and 0x91 for writes. The constructor
 * throws DeviceException unless the link exposes InterfaceGuid. A failed read returns 0, which a
 * caller cannot tell apart from a stored 0.
 */
using System;
namespace Zalvazo.Devices
{
    using Exceptions;
    using NativeMethods;
    /// <summary>
    /// FFDevice.
    /// </summary>
    public class ForceSensDevice : ZalvazoDevice
    {
        public ForceSensDevice(string linkName)
            : base(linkName)
        {
            // Make sure the device supports the Force Feedback device Windows interface.
            if (!this.SupportsInterface(ForceSensDevice.InterfaceGuid))
            {
                throw new DeviceException("Not a ForceSence device");
            }
        }
        public static Guid InterfaceGuid
        {
            get { return new Guid("A7AAAAD0-99FF-45a1-87F5-2CFAEF10F6A0"); }
        }
        public int GetSetting(ForceAxisID axis, int settingIndex)
        {
            byte[] output = new byte[2];
            if (this.VendorCommandIn(0x90, 0, SettingParameter(axis, settingIndex, 0x71), output))
            {
                return output[1];
            }
            return 0;
        }
        public void SetSetting(ForceAxisID axis, int settingIndex, int setting)
        {
            this.VendorCommandOut(0x91, SettingParameter(axis, settingIndex, setting), 0x71);
        }
        public void Commit()
        {
            this.VendorCommandOut(0x91, 0x51, 0x70);
        }
        public void Cancel()
        {
            this.VendorCommandOut(0x91, 0x00, 0x71);
        }
        public int GetCurrent()
        {
            byte[] output = new byte[2];
            if (this.VendorCommandIn(0x90, 0, 0x72, output))
            {
                return output[1] >> 4;
            }
            return 0;
        }
        public void SetCurrent(int current)
        {
            this.VendorCommandOut(0x91, (ushort)(current << 4), 0x72);
        }
        internal override void PR(string msg)
        {
            Device.PR("ForceSensDevice: ", msg);
        }
        /// <summary>
        /// Packs settingIndex into bits 12 to 15, the low 4 bits of axis into bits 8 to 11 and
        /// lowByte into bits 0 to 7. For example, axis 2, settingIndex 3 and lowByte 0x71 give
        /// 0x3271; a settingIndex above 15 loses its high bits in the ushort cast.
        /// </summary>
        private static ushort SettingParameter(ForceAxisID axis, int settingIndex, int lowByte)
        {
            int param = settingIndex << 4;
            param |= ((byte)axis & 0x0f);
            return (ushort)((param << 8) | (lowByte & 0xff));
        }
    }
}
