/*
 * Describes an LED effect by type, brightness and speed, and packs it into or out of a byte record
 * whose layout depends on the type. Serialize writes one type byte, then a brightness byte only
 * for Rainbow, then a big-endian two-byte speed for any type but None. Deserialize reads that
 * layout back and fills in brightness for types that don't carry it. Equality and hashing compare
 * all three fields.
 */
using System;

namespace Zalvazo.Devices.Settings
{
    public class LedEffect
    {
        public enum EffectType
        {
            None = 0,
            Breathing,
            Heartbeat,
            Rainbow,
            ColourCycle,
            ColourChase,
            Unset = 255,
        }
        /// <summary>
        /// This is the Rainbow record length. Both Serialize and Deserialize demand this many bytes
        /// from start even when fewer are used.
        /// </summary>
        public const int SIZE = 4;

        public EffectType CurrentEffectType { get; set; }

        public ushort Brightness { get; set; }
        public ushort Speed { get; set; }

        public static void Serialize(ref byte[] data, int start, LedEffect value)
        {
            var i = start;
            if (data.Length - start < 4) throw new IndexOutOfRangeException("LedEffect.Serialize: Data.Length is too small");

            data[i++] = Convert.ToByte(value.CurrentEffectType);
            // None ends after the type byte. Other types take 3 bytes, and Rainbow takes 4.
            if (value.CurrentEffectType != EffectType.None)
            {
                if (value.CurrentEffectType == EffectType.Rainbow)
                {
                    data[i++] = (byte)value.Brightness;
                }
                data[i++] = (byte)((value.Speed >> 8) & 0xFF);
                data[i++] = (byte)(value.Speed & 0xFF);
            }
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, this);
        }

        public static LedEffect Deserialize(byte[] data, int start)
        {
            var i = start;
            if (data.Length - start < 4) throw new IndexOutOfRangeException("LedEffect.Deserialize: Data.Length is too small");

            var value = new LedEffect();

            value.CurrentEffectType = (EffectType)data[i++];
            if (value.CurrentEffectType == EffectType.Rainbow)
            {
                value.Brightness = data[i++];
            }
            else if (value.CurrentEffectType != EffectType.None)
            {
                // Types with no stored brightness come back as 255. After a round trip, such an
                // effect equals the original only if its Brightness was 255.
                value.Brightness = 255;
            }

            if (value.CurrentEffectType != EffectType.None)
            {
                // Big-endian: bytes 03 80 01 02 read as Rainbow, Brightness 128, Speed 0x0102 =
                // 258. None leaves Brightness and Speed at 0.
                value.Speed = (ushort)(data[i++] << 8);
                value.Speed += (ushort)data[i];
            }

            return value;
        }

        protected bool Equals(LedEffect other)
        {
            return CurrentEffectType == other.CurrentEffectType && Brightness == other.Brightness && Speed == other.Speed;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((LedEffect)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (int)CurrentEffectType;
                hashCode = (hashCode * 397) ^ Brightness.GetHashCode();
                hashCode = (hashCode * 397) ^ Speed.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(LedEffect left, LedEffect right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(LedEffect left, LedEffect right)
        {
            return !Equals(left, right);
        }
    }
}
