/*
 * Writes the inherited damping level as a single byte and reads it back.
 */
namespace Zalvazo.Devices.Sensors.PLN2036
{
    public class SensorDamping : Sensors.SensorDamping
    {
        public const int SIZE = 1;
        
        public SensorDamping()
        {
        }

        public static void Serialize(ref byte[] data, int start, DampingLevel value)
        {
            // The level is cast to int and then to byte, so only its low byte is kept.
            data[start] = (byte)(int)value;
        }
        public static DampingLevel Deserialize(byte[] data, int start)
        {
            // There is no range check, so any byte becomes a DampingLevel, even one with no named
            // member.
            return (DampingLevel)data[start];
        }

        public void Serialize(ref byte[] data, int index)
        {
            Serialize(ref data, index, Value);
        }
    }
}
