/*
 * Reads and switches two driver mode flags through IOCTLs on an 8-byte state block. Bytes 0 to 3
 * hold the HID flag and bytes 4 to 7 hold the XUSB flag, each as a 32-bit value. Getters fetch the
 * whole block and compare one half with 1. Setters send a fresh block with only their own half
 * filled.
 */
using System;
using Microsoft.Win32.SafeHandles;
using Zalvazo.Devices.NativeMethods;
using Zalvazo.Exceptions;

namespace Zalvazo.Devices
{
    public class XInputDevice : ZalvazoDevice
    {
        /// <summary>
        /// Size of the state block that both IOCTLs exchange.
        /// </summary>
        private const UInt32 XINPUT_STATE_SIZE = 8;

        public XInputDevice(string linkName)
            :base(linkName)
        {
           
        }

        public static Guid InterfaceGuid
        {
            get { return new Guid("9062D199-379C-4217-987A-097C4B447C19"); }
        }

        public bool HidEnable
        {
            get
            {
                byte[] excluded = new byte[XINPUT_STATE_SIZE];
                if (SendIoctl(IoctlGetState, null, 0, excluded, excluded.Length))
                {
                    // Only a value of exactly 1 counts as enabled, and a failed IOCTL also reads
                    // as false.
                    return (Helpers.BytesTouint(excluded[0], excluded[1], excluded[2], excluded[3]) == 1);
                }
                return false;
            }

            set
            {
                byte[] excluded = new byte[XINPUT_STATE_SIZE];
                // The other four bytes go out as zeros, so in the same call the driver receives 0
                // for the XUSB flag.
                Helpers.UInt32ToBytes(Convert.ToUInt32(value), ref excluded[3], ref excluded[2], ref excluded[1], ref excluded[0]);
                SendIoctl(IoctlSetState, excluded, excluded.Length, null, 0);

            }
        }


        public bool XUsbEnable
        {
            get
            {
                byte[] excluded = new byte[XINPUT_STATE_SIZE];
                if (SendIoctl(IoctlGetState, null, 0, excluded, excluded.Length))
                {
                    return (Helpers.BytesTouint(excluded[4], excluded[5], excluded[6], excluded[7]) == 1);
                }
                return false;
            }
            set
            {
                byte[] excluded = new byte[XINPUT_STATE_SIZE];
                // Same layout from the other end: bytes 4 to 7 carry the value and bytes 0 to 3 go
                // out as zero.
                Helpers.UInt32ToBytes(Convert.ToUInt32(value), ref excluded[7], ref excluded[6], ref excluded[5], ref excluded[4]);
                SendIoctl(IoctlSetState, excluded, excluded.Length, null, 0);

            }
        }

        internal static uint IoctlSetState
        {
            get
            {
                // Both control codes are rebuilt by Kernel32.CtlCode on every access.
                return Kernel32.CtlCode(0, 42, 0, 2);
            }
        }
        internal static uint IoctlGetState
        {
            get
            {
                return Kernel32.CtlCode(1, 42, 0, 1);
            }
        }
    }
}
