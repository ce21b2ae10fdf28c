/*
 * Stores the PMW3310 rotation as a single signed byte of whole degrees. Values outside -30 to 30
 * are written as 0.
 */
namespace Zalvazo.Devices.Sensors.PMW3310
{
    public class Rotax
    {
        public const int SIZE = 1;

        public const double ANGLE_MAX = 30;
        public const double ANGLE_MIN = -30;

        public Rotax()
        {
        }

        public double Angle { get; set; }

        public static void Serialize(ref byte[] data, int start, double value)
        {
            // Out-of-range angles are replaced by 0, not clamped to the limit.
            if (value < ANGLE_MIN)
                value = 0;
            if (value > ANGLE_MAX)
                value = 0;

            // Casting to sbyte drops the fraction and keeps the two's-complement bits, so -5
            // becomes 0xFB.
            data[start] = (byte)(sbyte)value;
        }
        public static int Deserialize(byte[] data, int start)
        {
            byte binaryValue = data[start];

            //Check if bit7 is set
            if ((0x80 & binaryValue) > 0)
            {
                // Negates the two's-complement byte by hand: 0xFB becomes 0x04, then 5, which is
                // returned as -5.
                binaryValue = (byte)~binaryValue;
                binaryValue++;
                return (int)binaryValue * -1;
            }
            else
                return binaryValue;
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Angle);
        }
    }
}
