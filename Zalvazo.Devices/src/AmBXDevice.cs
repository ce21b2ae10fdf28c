/*
 * Drives a HID device by sending short feature reports, each a byte array whose first byte is one
 * of the command constants and whose second is a target index. The constructor throws
 * DeviceException when the link does not expose InterfaceGuid, so every constructed instance has
 * passed that check. Each command method builds its report and returns SetFeature's result
 * unchanged, leaving the caller to interpret it.
 */
namespace Zalvazo.Devices
{
    using Exceptions;
    using NativeMethods;
    using System;

    /// <summary>
    /// Class AmBXDevice.
    /// </summary>
    public class AmBXDevice: HidDevice
    {
        /// <summary>
        /// Command bytes that go in byte 0 of each report; report length depends on the command: 9
        /// bytes for light, 5 for calibration and 2 for rumble and stop.
        /// </summary>
        private const byte CommandRumble = 0xa3;
        private const byte CommandLight = 0xa2;
        private const byte CommandStop = 0xa0;
        private const byte CommandCalibration = 0xa8;

        /// <summary>
        /// Initializes a new instance of the <see cref="AmBXDevice"/> class.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        public AmBXDevice(string linkName): base(linkName)
        {
            // Make sure the device supports the ambx Windows interface.
           if (!this.SupportsInterface(AmBXDevice.InterfaceGuid))
            {
                throw new DeviceException("Not an ambx device");
            }

        }

        /// <summary>
        /// Gets the interface unique identifier.
        /// </summary>
        /// <value>The interface unique identifier.</value>
        public static Guid InterfaceGuid
        {
            get { return new Guid(0xd0d280a9, 0xe6ec, 0x4e46, 0xab, 0x62, 0x9b, 0x89, 0xd9, 0x5d, 0xe3, 0xd3); }
        }

        /// <summary>
        /// Report layout is command, index, red, green, blue, then the four bytes of time in bytes
        /// 5 through 8, copied in the order the helper returns them.
        /// </summary>
        public int SetLight(byte index, byte red, byte green, byte blue,  uint time)
        {

            byte[] buffer = new byte[9];
            buffer[0] = CommandLight;
            buffer[1] = index;
            buffer[2] = red;
            buffer[3] = green;
            buffer[4] = blue;

            byte[] timeBytes = Helpers.UInt32ToBytes_LittleEndian(time);
           
            buffer[5] = timeBytes[0];
            buffer[6] = timeBytes[1];
            buffer[7] = timeBytes[2];
            buffer[8] = timeBytes[3];

            return SetFeature(buffer);
        }

        public int SetCalibration(byte index, byte red, byte green, byte blue)
        {

            PR("SetCalibration: Setting");
            byte[] buffer = new byte[] { CommandCalibration, index, red, green, blue };

            return SetFeature(buffer);
  
        }

        public int SetRumble(byte index)
        {

            byte[] buffer = new byte[2];
            buffer[0] = CommandRumble;
            buffer[1] = index;

            return SetFeature(buffer);
        }

        public int Stop(byte index)
        {
            byte[] buffer = new byte[2];
            buffer[0] = CommandStop;
            buffer[1] = index;

            return SetFeature(buffer);
        }

        internal override void PR(string msg)
        {
            Device.PR("AmBXDevice: ", msg);
        }
    }
}
