/*
 * Converts a PLN2037 rotation angle to and from a 2x2 rotation matrix. Each entry is a signed
 * fixed-point number in which 0x4000 equals 1.0. The four entries go into eight bytes, high byte
 * first, in the order cos, -sin, sin, cos. Reading checks that the matrix has that shape and about
 * unit length, then gets the angle back with Atan2.
 */
using System;

namespace Zalvazo.Devices.Sensors.PLN2037
{
    public class Rotax
    {
        public const int SIZE = 8;

        public const double ANGLE_MIN = -90;
        public const double ANGLE_MAX = 90;

        public Rotax()
        {
        }

        public double Angle { get; set; }

        public static void Serialize(ref byte[] data, int start, double angle)
        {
            var matrix = SetRotaxAngle(angle);
            // For 30 degrees the entries are 14189, 0xE000, 0x2000 and 14189, and each is written
            // high byte then low byte.
            data[start] = (byte)((matrix[0] >> 8) & 0xff);
            data[start + 1] = (byte)(matrix[0] & 0xff);
            data[start + 2] = (byte)((matrix[1] >> 8) & 0xff);
            data[start + 3] = (byte)(matrix[1] & 0xff);
            data[start + 4] = (byte)((matrix[2] >> 8) & 0xff);
            data[start + 5] = (byte)(matrix[2] & 0xff);
            data[start + 6] = (byte)((matrix[3] >> 8) & 0xff);
            data[start + 7] = (byte)(matrix[3] & 0xff);
        }

        public static double Deserialize(byte[] data, int start)
        {
            var matrix = new ushort[4];
            // Rebuilds each 16-bit entry from its big-endian byte pair.
            matrix[0] = (ushort)((data[start] << 8) + data[start + 1]);
            matrix[1] = (ushort)((data[start + 2] << 8) + data[start + 3]);
            matrix[2] = (ushort)((data[start + 4] << 8) + data[start + 5]);
            matrix[3] = (ushort)((data[start + 6] << 8) + data[start + 7]);
            return GetRotaxAngle(matrix);
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Angle);
        }

        private static double ConvertToRadians(double degrees)
        {
            return (System.Math.PI / 180) * degrees;
        }
        private static double ConvertToDegrees(double radians)
        {
            return (180 / System.Math.PI) * radians;
        }

        private static ushort[] SetRotaxAngle(double degrees)
        {
            // Angles outside -90 to 90 are clamped, not rejected.
            if (degrees < ANGLE_MIN)
                degrees = ANGLE_MIN;
            if (degrees > ANGLE_MAX)
                degrees = ANGLE_MAX;

            var radians = ConvertToRadians(degrees);
            var a = System.Math.Cos(radians);
            var b = -System.Math.Sin(radians);
            var c = System.Math.Sin(radians);
            var d = System.Math.Cos(radians);

            return new[] { RotaxFloatToFixed(a), RotaxFloatToFixed(b), RotaxFloatToFixed(c), RotaxFloatToFixed(d) };
        }
        private static double GetRotaxAngle(ushort[] matrix)
        {
            // The first and last entries must be equal, and the second must be the 16-bit negation
            // of the third. For example, 0x2000 negated is 0xE000. Anything else throws.
            if ((matrix[0] != matrix[3]) ||
                (matrix[1] != (ushort)(-matrix[2])))
            {
                throw new ArgumentOutOfRangeException();
            }

            var a = RotaxFixedToFloat(matrix[0]);
            // The third entry is sin, so Atan2(sin, cos) gives the angle directly: 0.5 and 0.866
            // give about 30 degrees.
            var b = RotaxFixedToFloat(matrix[2]);
            var h = System.Math.Sqrt((a * a) + (b * b));
            // The length check rejects any matrix whose cos and sin do not come close to forming a
            // unit vector.
            if (System.Math.Abs(h - 1.0) > 61.0e-6)
            {
                throw new ArgumentOutOfRangeException();
            }

            return ConvertToDegrees(System.Math.Atan2(b, a));
        }

        private static ushort RotaxFloatToFixed(double value)
        {
            // Adding 0.5 and taking the floor rounds half up: 0.5 times 0x4000 gives 8192. Inputs
            // here are within -1 to 1, so the clamp to the short range does not change them.
            var rounded = System.Math.Floor((value * 0x4000) + 0.5);
            if (rounded < -32768)
                rounded = -32768;
            if (rounded > 32767)
                rounded = 32767;
            // Casting through short stores a negative value as its two's-complement bit pattern,
            // so -8192 becomes 0xE000.
            return (ushort)(short)rounded;
        }
        private static double RotaxFixedToFloat(ushort value)
        {
            double output = value;
            // Patterns of 0x8000 and above are negative: 0xE000 is 57344, which becomes -8192 and
            // then -0.5.
            if (output >= 0x8000)
                output -= 0x10000;
            output /= 0x4000;
            return output;
        }
    }
}
