/*
 * Holds the PMW3310 lift-detection level from 0 to 1 and stores it inverted as hundredths in one
 * byte. The same byte can instead carry a calibration or mode command, and it can be read back as
 * a status code.
 */
namespace Zalvazo.Devices.Sensors.PMW3310
{
    public class LiftDetection
    {
        public const int SIZE = 1;

        public enum Commands : byte
        {
            /// <summary>
            /// The command codes 253 to 255 lie above the 0 to 100 range that level values produce.
            /// </summary>
            Calibrate = 253,
            Manual = 254,
            Auto = 255
        }
        public enum Status : byte
        {
            Off = 0,
            Calibrating = 1,
            CalibrationFailed = 2,
            On = 3
        }

        public const double MAX = 1;
        public const double MIN = 0;
        
        public const double STEPS = 100;
            
        public double Value { get; set; }

        public LiftDetection()
        {
        }

        public static double CorrectValue(double value)
        {
            // Rounds to two decimals, matching the 100 steps that one byte stores.
            return System.Math.Round(value, 2);
        }
        public static double Deserialize(byte[] data, int start)
        {
            byte msb = data[start];
            double binaryValue = msb;
            // Reverses the inversion used when writing: a byte of 75 gives 0.75, and 1 minus 0.75
            // gives 0.25.
            double val = binaryValue / STEPS;
            val *= -1;
            val += 1;
            
            return val;
        }
        public static Status DeserializeStatus(byte[] data, int start)
        {
            // The byte is cast without a check, so values other than 0 to 3 give unnamed Status
            // values.
            return (Status)data[start];
        }
        public static void Serialize(ref byte[] data, int start, double value)
        {
            // Writes (1 - value) times 100, so 0.25 becomes 75, 1 becomes 0 and 0 becomes 100. The
            // cast drops any fraction.
            value -= 1;
            value *= -1;

            data[start] = (byte)(value * STEPS);
        }
        public static void SerializeCommand(ref byte[] data, int start, Commands command)
        {
            data[start] = (byte)command;
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Value);
        }
    }
}
