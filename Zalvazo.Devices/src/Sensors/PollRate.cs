/*
 * Stores the USB poll rate as a two-byte big-endian number of hertz, with Hz naming the four
 * supported rates.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    public class PollRate
    {
        #region Constants

        public const Int32 SIZE = 2;

        #endregion

        #region Enums

        public enum Hz : ushort
        {
            _125 = 125,
            _250 = 250,
            _500 = 500,
            _1000 = 1000
        }

        #endregion

        #region Member functions.

        public static void Serialize(ref byte[] data, int index, Hz value)
        {
            var outValue = (ushort)value;
            // High byte first: 1000 Hz is written as 0x03 0xE8.
            data[index] = (byte)(((outValue) >> 8) & 0xff);
            data[index + 1] = ((byte)((outValue) & 0xff));
        }

        public static Hz Deserialize(byte[] data, int index)
        {
            // At least two bytes must remain from index onward; with fewer,
            // IndexOutOfRangeException is thrown before any byte is read.
            if ((data.Length - index) < 2)
                throw new IndexOutOfRangeException("data too small.");

            var outValue = (ushort)(data[index] << 8);
            outValue += data[index + 1];

            // The cast does not check the value, so numbers outside the four named rates come back
            // as unnamed Hz values.
            return (Hz)outValue;
        }

        #endregion

        #region Convenient member functions.

        public PollRate()
        {
        }

        /// <summary>
        /// A new instance starts at 0, which is none of the named rates, and it serializes as 0x00
        /// 0x00.
        /// </summary>
        public Hz Value { get; set; }

        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }

        #endregion
    }
}
