/*
 * Stores a UInt16 sensor setting in one byte; the instance Serialize writes the Value property
 * through the static method.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    public class DpiMultiply
    {
        #region Constants

        public const Int32 SIZE = 1;

        #endregion

        #region Member functions.

        /// <summary>
        /// The cast keeps only the low byte, so 300 is written as 44 and reads back as 44.
        /// </summary>
        public static void Serialize(ref byte[] data, int start, UInt16 value)
        {
            data[start] = (byte)value;
        }

        public static UInt16 Deserialize(byte[] data, int start)
        {
            return data[start];
        }

        #endregion

        #region Convenient member functions.

        public UInt16 Value { get; set; }

        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }

        #endregion
    }
}
