/*
 * Holds the ADNS9800 lift-height setting. Any value that is set is snapped down to a whole number
 * of 0.3 steps and clamped to 0.3 through 3. It is stored on the device as one byte that counts
 * those steps.
 */
namespace Zalvazo.Devices.Sensors.ADNS9800
{
    public class LiftHeight
    {
        public const int SIZE = 1;

        public const double MINIMUM = 0.3;
        public const double MAXIMUM = 3;
        public const double STEP_VALUE = 0.3;

        /// <summary>
        /// Starts at 0, which is below MINIMUM, until Value is first set, because the constructor
        /// does not go through the setter.
        /// </summary>
        private double m_liftHeight = 0x00;

        public LiftHeight()
        {
        }

        public double Value
        {
            get { return m_liftHeight; }
            set { m_liftHeight = GetValidLiftHeightValue(value); }
        }

        /// <summary>
        ///     Converts a value into a valid sensor value.
        ///     If less than the minimum value it will default to the minimum value
        ///     and conversely for higher values.
        /// </summary>
        public static double GetValidLiftHeightValue(double value)
        {
            value = System.Math.Round(value, 2);
            // The cast truncates the step count, so 1.0 gives 3.33 steps, then 3, then about 0.9.
            // A value of 5 gives 16 steps, 4.8, and is then clamped to 3.
            var newValue = (ushort)(value/STEP_VALUE);
            value = (newValue*STEP_VALUE);

            if (value > MAXIMUM)
                value = MAXIMUM;

            if (value < MINIMUM)
                value = MINIMUM;
            return value;
        }

        public static void Serialize(ref byte[] data, int start, double liftHeight)
        {
            // Writes the number of 0.3 steps: 1.5 becomes 5. Deserialize multiplies that back, so
            // 5 becomes 1.5.
            data[start] = (byte)(liftHeight/0.3);
        }
        public static double Deserialize(byte[] data, int start)
        {
            var value = (double)data[start];
            value *= 0.3;
            return value;
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Value);
        }
    }
}
