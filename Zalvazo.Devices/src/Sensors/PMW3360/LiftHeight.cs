/*
 * Stores the PMW3360 lift height as one byte chosen from the Distance enum; the instance Serialize
 * writes Value through the static method.
 */
namespace Zalvazo.Devices.Sensors.PMW3360
{
    using System;

    public class LiftHeight
    {
        #region Constants

        public const int SIZE = 1;

        #endregion

        #region Member functions.

        public static void Serialize(ref byte[] data, int start, Distance value)
        {
            // Unset (0xFF) is refused with InvalidOperationException rather than written.
            if (value == Distance.Unset)
                throw new InvalidOperationException("LiftHeight is unset");

            data[start] = (byte)value;
        }

        public static Distance Deserialize(byte[] data, int start)
        {
            // There is no range check: 0xFF reads back as Unset, and unnamed bytes become unnamed
            // Distance values.
            return (Distance)data[start];
        }

        #endregion

        #region Enums

        public enum Distance : ushort
        {
            Unset = 0xFF,
            Off = 0,
            _2mm = 1,
            _3mm = 2,
        }

        #endregion

        #region Convenient member functions.

        public LiftHeight()
        {
        }

        /// <summary>
        /// A new instance starts at 0, which is Off, not Unset.
        /// </summary>
        public Distance Value { get; set; }

        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }

        #endregion
    }
}
