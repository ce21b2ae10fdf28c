/*
 * Stores the sensor's rotation angle, from -30 to 30, as one signed byte; Serialize takes a double
 * and Deserialize returns an int.
 */
namespace Zalvazo.Devices.Sensors.PMW3360
{
    using System;

    public class Rotax
    {
        #region Constants

        public const Int32 SIZE = 1;

        public const double ANGLE_MIN = -30; // Positive counter clockwise negative is clockwise.
        public const double ANGLE_MAX = 30;  // Positive counter clockwise negative is clockwise.

        #endregion

        #region Convenient member functions.

        public double Value { get; set; }

        #endregion


        #region Member functions.

        public static void Serialize(ref byte[] data, int start, double value)
        {
            // Out-of-range angles become 0, not the nearest limit, so 45 is written as 0.
            if (value < ANGLE_MIN)
            {
                value = 0;
            }

            if (value > ANGLE_MAX)
            {
                value = 0;
            }

            // The double is truncated toward zero and stored as two's complement: -10 becomes 0xF6
            // and 12.7 becomes 12.
            data[start] = (byte)(sbyte)value;
        }

        public static int Deserialize(byte[] data, int start)
        {
            byte rotax = data[start];

            // Negative bytes are decoded by hand: 0xF6 inverts to 0x09, plus one gives 10, which
            // is returned as -10.
            if ((0x80 & rotax) > 0)
            {
                rotax = (byte)~rotax;
                rotax++;
                return rotax * -1;
            }

            return rotax;
        }

        #endregion
#region Convenient member functions.

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Value);
        }
        #endregion
    }
}
