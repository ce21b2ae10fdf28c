/*
 * Stores the PLN2037 surface-distance mode, dynamic or fixed, as a single byte.
 */
using System;

namespace Zalvazo.Devices.Sensors.PLN2037
{
    public class SurfaceDistance
    {
        public const int SIZE = 1;

        public enum Modes : byte
        {
            Unset = 0xFF,
            Dynamic = 0x00,
            Fixed = 0x01,
        }

        public SurfaceDistance()
        {
            
        }

        /// <summary>
        /// As an auto-property, Mode starts at 0, which is Dynamic, not Unset.
        /// </summary>
        public Modes Mode { get; set; }
    
        public static void Serialize(ref byte[] data, int start, Modes mode)
        {
            // Unset is refused with an exception instead of being written as 0xFF.
            if (mode == Modes.Unset)
                throw new InvalidOperationException("SurfaceDistance is unset");

            data[start] = (byte)mode;
        }
        public static Modes Deserialize(byte[] data, int start)
        {
            // There is no check, so a byte of 0xFF reads back as Unset, and other bytes give
            // unnamed Modes values.
            return (Modes)data[start];
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Mode);
        }
    }
}
