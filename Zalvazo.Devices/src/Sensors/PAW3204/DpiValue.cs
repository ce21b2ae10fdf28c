/*
 * Converts PAW3204 DPI values to and from a one-byte code. Only 800, 1000, 1200 and 1600 have
 * codes, 1 to 4. Serialize writes a five-byte block from XAxis alone. Deserialize reads one byte
 * of that block and sets both axes to the same DPI, linked.
 */
namespace Zalvazo.Devices.Sensors.PAW3204
{
    public class DpiValue : Sensors.DpiValue
    {
        public DpiValue()
        {
        }
        public DpiValue(DpiValue origonal) : base(origonal)
        {
        }
        public DpiValue(ushort x, ushort y, bool linked) : base(x, y, linked)
        {
        }

        public static void Serialize(ref byte[] data, int start, int dpiStep, DpiValue value)
        {
            byte dpiValue = 0;
            // Any XAxis that is not listed, 600 included, leaves the code at 0.
            switch (value.XAxis)
            {
                case 0x320:
                    dpiValue = 0x01;
                    break;
                case 0x3E8:
                    dpiValue = 0x02;
                    break;
                case 0x4B0:
                    dpiValue = 0x03;
                    break;
                case 0x640:
                    dpiValue = 0x04;
                    break;
            }

            // dpiValue is a byte, so shifting it right by 8 always gives 0. Bytes 0 and 2 are
            // therefore zero, and bytes 1 and 3 both hold the code.
            data[start] = (byte)((dpiValue >> 8) & 0xFF);
            data[start + 1] = (byte)(dpiValue & 0xFF);
            data[start + 2] = (byte)((dpiValue >> 8) & 0xFF);
            data[start + 3] = (byte)(dpiValue & 0xFF);
            data[start + 4] = (byte)(0x01);
        }
        public static void Deserialize(byte[] data, int start, int dpiStep, ref DpiValue value)
        {
            ushort dpiValue = 0x258;
            // Only the second byte is read. Code 0, or any code not listed, falls back to 600, so
            // 600 survives a write and a read as code 0.
            switch (data[start + 1])
            {
                case 0x01:
                    dpiValue = 0x320;
                    break;
                case 0x02:
                    dpiValue = 0x3E8;
                    break;
                case 0x03:
                    dpiValue = 0x4B0;
                    break;
                case 0x04:
                    dpiValue = 0x640;
                    break;

            }

            value.XAxis = dpiValue;
            value.YAxis = dpiValue;
            value.Linked = true;
        }

        public override void Serialize(ref byte[] data, int start, int dpiStep)
        {
            Serialize(ref data, start, dpiStep, this);
        }
        public override void Deserialize(byte[] data, int start, int dpiStep)
        {
            // The static overload needs a ref variable, and this cannot be passed by ref, so the
            // result goes into a temporary and is then copied into this instance.
            var temp = new DpiValue();
            Deserialize(data, start, dpiStep, ref temp);
            Copy(temp);
        }

        public override Sensors.DpiValue Clone()
        {
            // Uses the copy constructor so that the clone keeps the PAW3204 type.
            return new DpiValue(this);
        }
    }
}
