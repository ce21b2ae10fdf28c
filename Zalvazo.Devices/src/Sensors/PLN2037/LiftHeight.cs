namespace Zalvazo.Devices.Sensors.PLN2037
{
    /// <summary>
    /// Lift height in steps of 0.001, sent to the device as a big-endian count of thousandths.
    /// </summary>
    public class LiftHeight
    {
        public const int SIZE = 2;

        public const double MINIMUM = 0.2;
        public const double MAXIMUM = 1;
        public const double STEP_VALUE = 0.001;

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
            value = System.Math.Round(value, 4);
            // The cast truncates toward zero, so 0.3456 becomes 345 steps and then 0.345. The
            // quotient is rounded first, since 0.7 / 0.001 gives 699.999... in floating point.
            var newValue = (ushort)System.Math.Round(value/STEP_VALUE, 4);
            value = (newValue*STEP_VALUE);

            if (value > MAXIMUM)
                value = MAXIMUM;

            if (value < MINIMUM)
                value = MINIMUM;
            return value;
        }

        public static void Serialize(ref byte[] data, int start, double value)
        {
            value = GetValidLiftHeightValue(value);
            // Value is already inside 0.2 to 1, so the count stays between 200 and 1000 and fits
            // in a ushort; 0.345 is sent as 0x0159.
            var convertedValue = (ushort)(value*1000);

            data[start] = (byte)((convertedValue>>8) & 0xFF);
            data[start + 1] = (byte)(convertedValue & 0xFF);
        }
        /// <summary>
        /// Returns the raw count divided by 1000 without clamping, so out-of-range bytes give
        /// values outside MINIMUM to MAXIMUM.
        /// </summary>
        public static double Deserialize(byte[] data, int start)
        {
            ushort convertedValue = data[start];
            convertedValue <<= 8;
            convertedValue |= (ushort)data[start + 1];

            var value = (double)convertedValue/1000;
            return value;
        }

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, Value);
        }
    }
}
