/*
 * Converts a damping level to and from a five-byte block of one flag byte, a big-endian threshold
 * and a big-endian counter. Serialize picks the three fields from a fixed table per level, and
 * Deserialize only recognises those exact combinations. The instance Serialize writes the
 * inherited Value through the static one.
 */
namespace Zalvazo.Devices.Sensors.PLN2037
{
    public class SensorDamping : Sensors.SensorDamping
    {
        /// <summary>
        /// Bytes used from start or index: one flag, two threshold, two counter.
        /// </summary>
        public const int SIZE = 5;

        public SensorDamping()
        {
        }

        /// <summary>
        /// Writes a flag byte then a big-endian threshold and counter; Off and any unknown level
        /// write all zeros.
        /// </summary>
        public static void Serialize(ref byte[] data, int start, DampingLevel value)
        {
            bool setNoDamping;
            ushort xThreshold, xCounter;
            // Low and Medium share a threshold and differ only in the counter, so Deserialize must
            // compare both fields to tell them apart.
            switch (value)
            {
                case (DampingLevel.Off):
                    setNoDamping = false;
                    xThreshold = 0;
                    xCounter = 0;
                    break;
                case (DampingLevel.Low):
                    setNoDamping = true;
                    xThreshold = 0x3A3;
                    xCounter = 0x04;
                    break;
                case (DampingLevel.Medium):
                    setNoDamping = true;
                    xThreshold = 0x3A3;
                    xCounter = 0x20;
                    break;
                case (DampingLevel.High):
                    setNoDamping = true;
                    xThreshold = 0x300;
                    xCounter = 0x40;
                    break;
                default:
                    setNoDamping = false;
                    xThreshold = 0;
                    xCounter = 0;
                    break;
            }

            data[start] = ((byte)(setNoDamping ? 0x01 : 0x00));
            // High byte first, so the threshold 0x3A3 is written as 0x03 then 0xA3.
            data[start + 1] = (byte)((xThreshold >> 8) & 0xff);
            data[start + 2] = (byte)(xThreshold & 0xff);
            data[start + 3] = (byte)((xCounter >> 8) & 0xff);
            data[start + 4] = (byte)(xCounter & 0xff);
        }
        public static DampingLevel Deserialize(byte[] data, int index)
        {
            // Fails before reading when fewer than five bytes remain from index.
            if ((data.Length - index) < SIZE)
                throw new System.IndexOutOfRangeException("data too small.");

            // The flag, threshold and counter written by Serialize are matched back to a level;
            // any other combination reads as Off.
            bool setNoDamping = data[index + 0] != 0;
            // Rebuilds each big-endian pair, so bytes 0x03, 0xA3 give 0x3A3.
            ushort xThreshold = (ushort)((data[index + 1] << 8) | data[index + 2]);
            ushort xCounter = (ushort)((data[index + 3] << 8) | data[index + 4]);

            if (setNoDamping && xThreshold == 0x3A3 && xCounter == 0x04)
                return DampingLevel.Low;
            if (setNoDamping && xThreshold == 0x3A3 && xCounter == 0x20)
                return DampingLevel.Medium;
            if (setNoDamping && xThreshold == 0x300 && xCounter == 0x40)
                return DampingLevel.High;
            return DampingLevel.Off;
        }

        public void Serialize(ref byte[] data, int index)
        {
            // Value comes from the base class and is passed to the static overload, which does the
            // encoding.
            Serialize(ref data, index, Value);
        }
    }
}
