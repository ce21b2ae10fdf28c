/*
 * Holds an RGB colour as three ushort channels and packs it into or out of three consecutive bytes
 * of a buffer, one byte per channel in R, G, B order. The static Serialize and Deserialize work on
 * plain ushort arrays, and the instance Serialize passes them the array from Values. Equality and
 * hashing compare the three channels.
 */
using System;


namespace Zalvazo.Devices.Settings
{
    public class Colour
    {
        public const ushort SIZE = 3;
        public ushort R { get; set; }
        public ushort G { get; set; }
        public ushort B { get; set; }

        /// <summary>
        /// The getter builds a fresh array on each read, so writing into it does not change the
        /// colour. The setter takes the first three entries and ignores any extra ones.
        /// </summary>
        public ushort[] Values
        {
            get
            {
                return new ushort[3] { R, G, B };
            }

            set
            {
                if (value.Length < 3)
                {
                    throw new IndexOutOfRangeException("RGB colour must have 3 values in the array");
                }

                R = value[0];
                G = value[1];
                B = value[2];
            }
        }

        public static void Serialize(ref byte[] data, int start, ushort[] values)
        {
            // Needs three bytes from start onward. The (byte) casts below keep only the low 8
            // bits, so a channel of 300 is written as 44.
            if (data.Length - start < 3)
            {
                throw new IndexOutOfRangeException("RGB colour must have at least 3 values in the array");
            }

            data[start] = (byte)values[0];
            data[start + 1] = (byte)values[1];
            data[start + 2] = (byte)values[2];
        }
        public static ushort[] Deserialize(byte[] data, int start)
        {
            if (data.Length - start < 3)
            {
                throw new IndexOutOfRangeException("RGB colour must have at least 3 values in the array");
            }

            return new ushort[3] { data[start],
                data[start + 1],
                data[start + 2] };
        }
        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Values);
        }

        protected bool Equals(Colour other)
        {
            return R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Colour)obj);
        }

        /// <summary>
        /// For R=1, G=2, B=3 this gives 1*397^2 = 399, then 399*397^3 = 158400.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = R.GetHashCode();
                hashCode = (hashCode * 397) ^ G.GetHashCode();
                hashCode = (hashCode * 397) ^ B.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Goes through the static object.Equals, so two nulls are equal and a null against a
        /// colour is not, before the channel comparison runs.
        /// </summary>
        public static bool operator ==(Colour left, Colour right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Colour left, Colour right)
        {
            return !Equals(left, right);
        }
    }
}
