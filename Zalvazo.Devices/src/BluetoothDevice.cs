using System;

namespace Zalvazo.Devices
{
    /// <summary>
    /// A HID device whose link name carries the Bluetooth HID transport GUID in its second
    /// '#'-separated segment.
    /// </summary>
    public class BluetoothDevice : HidDevice
    {
        public static readonly Guid TransportGuid = new Guid("{00001124-0000-1000-8000-00805f9b34fb}");

        public BluetoothDevice(string linkName)
            : base(linkName)
        {
        }

        /// <summary>
        /// Static form works on a link name before any device object exists; links with no
        /// parseable GUID give Guid.Empty and return false.
        /// </summary>
        public static bool IsBluetoothDevice(string linkName)
        {
            return GetTransportGuid(linkName) == TransportGuid;
        }

        public bool IsBluetoothDevice()
        {
            return LinkGuid == TransportGuid;
        }

        internal override void PR(string msg)
        {
            Device.PR("BluetoothDevice: ", msg);
        }
    }
}
