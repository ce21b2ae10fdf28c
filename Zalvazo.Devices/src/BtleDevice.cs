using System;

namespace Zalvazo.Devices
{
    /// <summary>
    /// A HID device whose link name carries the Bluetooth Low Energy HID service GUID in its second
    /// '#'-separated segment.
    /// </summary>
    public class BtleDevice : HidDevice
    {
        public static readonly Guid TransportGuid = new Guid("{00001812-0000-1000-8000-00805f9b34fb}");

        public BtleDevice(string link)
            : base(link)
        {

        }

        /// <summary>
        /// Static form works on a link name before any device object exists; links with no
        /// parseable GUID give Guid.Empty and return false.
        /// </summary>
        public static bool IsBtleDevice(string linkName)
        {
            return GetTransportGuid(linkName) == TransportGuid;
        }

        public bool IsBtleDevice()
        {
            return LinkGuid == TransportGuid;
        }

        internal override void PR(string msg)
        {
            Device.PR("BtleDevice: ", msg);
        }
    }
}
