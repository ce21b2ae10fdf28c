/*
 * Stores a power level as one byte; Unset is a signed -1 that marks no choice and cannot be
 * written.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    public class PowerConsumption
    {
        #region Constants

        public const Int32 SIZE = 1;

        #endregion

        #region Enums

        public enum PowerLevel : sbyte
        {
            Unset = -1,
            Low = 0x00,
            Medium = 0x01,
            High = 0x02,
            Full = 0x03
        }

        #endregion

        #region Member functions.

        public static void Serialize(ref byte[] data, int start, PowerLevel value)
        {
            // Unset is refused with InvalidOperationException rather than written out as 0xFF.
            if (value == PowerLevel.Unset)
                throw new InvalidOperationException("PowerConsumption is unset");

            data[start] = (byte)value;
        }

        public static PowerLevel Deserialize(byte[] data, int start)
        {
            // The byte is read as signed, so 0xFF comes back as Unset, and 0x00 to 0x03 map to Low
            // through Full.
            return (PowerLevel)data[start];
        }

        #endregion

        #region Convenient member functions.

        public PowerConsumption()
        {
        }

        /// <summary>
        /// A new instance starts at 0, which is Low.
        /// </summary>
        public PowerLevel Value { get; set; }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Value);
        }

        #endregion
    }
}
