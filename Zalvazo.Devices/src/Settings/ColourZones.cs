/*
 * Keeps a list of colour zones laid out at three bytes apiece; Size gives that total, and the
 * static methods walk the bytes at a fixed three-byte stride.
 */
namespace Zalvazo.Devices.Settings
{
    using System;
    using System.Collections.Generic;

    public class ColourZones : List<Colour>
    {
        public UInt16 Size
        {
            get
            {
                // Five zones give 15; the result is cast to UInt16.
                return (UInt16)(Count * 3);
            }
        }

        public static void Serialize(ref byte[] data, int start, ColourZones values)
        {
            int aIndex = start;

            foreach (Colour colour in values)
            {
                Colour.Serialize(ref data, aIndex, colour.Values);
                aIndex += 3;
            }
        }

        /// <summary>
        /// Reads exactly zoneCount zones starting at start; a count of zero returns an empty list.
        /// </summary>
        public static ColourZones Deserialize(byte[] data, int start, UInt16 zoneCount)
        {
            var values = new ColourZones();
            int index = start;

            for (int count = 0; count < zoneCount; count++)
            {
                var value = new Colour();
                value.Values = Colour.Deserialize(data, index);
                values.Add(value);
                index += 3;
            }

            return values;
        }

        #region Convenient member functions.

        public void Serialize(ref byte[] data, int start)
        {
            // The copy holds the same Colour objects, so the result matches passing this list
            // directly.
            var values = new ColourZones();
            foreach (var value in this)
            {
                values.Add(value);
            }

            Serialize(ref data, start, values);
        }

        #endregion
    }
}
