/*
 * Stores the PLN2036 lift distance as one of five enum codes in a two-byte field. The high byte is
 * zero.
 */
namespace Zalvazo.Devices.Sensors.PLN2036
{
    public class LiftHeight
    {
        public const int SIZE = 2;

        public enum Distance : ushort
        {
            /// <summary>
            /// Unset is 0xFFFF, but the auto-property Value starts at 0, which is _200, not Unset.
            /// </summary>
            Unset = 0xFFFF,
            _200 = 0x0000,
            _350 = 0x0001,
            _500 = 0x0002,
            _700 = 0x0003,
            _1000 = 0x0004
        }

        public LiftHeight()
        {
        }

        public Distance Value { get; set; }

        public static void Serialize(ref byte[] data, int start, Distance value)
        {
            // An Unset value is refused with an exception instead of being written.
            if (value == Distance.Unset)
                throw new System.InvalidOperationException("LiftHeight is unset");

            data[start] = 0x00;
            data[start + 1] = (byte)value;
        }
        public static Distance Deserialize(byte[] data, int start)
        {
            // Only the low byte is read. A byte can never equal 0xFFFF, so this never returns
            // Unset.
            return (Distance)data[start + 1];
        }
        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }
    }
}
