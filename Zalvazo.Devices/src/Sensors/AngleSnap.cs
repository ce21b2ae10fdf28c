/*
 * Stores a boolean sensor flag as a single byte: the static pair converts between bool and byte at
 * a given offset, and the instance Serialize writes the Value property through that same static
 * method.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    public class AngleSnap
    {
        #region Constants

        public const Int32 SIZE = 1;

        #endregion

        #region Member functions.

        public static void Serialize(ref byte[] data, int start, bool value)
        {
            data[start] = (value) ? (byte)0x01 : (byte)0x00;
        }

        /// <summary>
        /// Any non-zero byte reads back as true, not only 0x01.
        /// </summary>
        public static bool Deserialize(byte[] data, int start)
        {
            return (data[start] != 0x00);
        }

        #endregion

        #region Convenient member functions.

        public AngleSnap()
        {
        }

        public bool Value { get; set; }

        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }

        #endregion
    }
}
