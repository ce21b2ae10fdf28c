/*
 * Holds one brightness byte per LED and copies the bytes straight to and from a byte array, with
 * Size equal to Count.
 */
namespace Zalvazo.Devices.Settings
{
    using System;
    using System.Collections.Generic;

    public class LedBrightness : List<Byte>
    {
        public UInt16 Size
        {
            get
            {
                return (UInt16)Count;
            }
        }

        public static void Serialize(ref byte[] data, int start, LedBrightness values)
        {
            int aIndex = start;

            foreach (byte value in values)
            {
                data[aIndex] = value;
                aIndex++;
            }
        }

        public static LedBrightness Deserialize(byte[] data, int start, UInt16 count)
        {
            var values = new LedBrightness();

            // Reads count bytes from start; start 4 and count 3 read bytes 4, 5 and 6.
            for (int aIndex = start; aIndex < start + count; aIndex++)
            {
                values.Add(data[aIndex]);
            }

            return values;
        }

        #region Convenient member functions.

        /// <summary>
        /// Writes Count bytes beginning at start.
        /// </summary>
        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, this);
        }

        #endregion
    }
}
