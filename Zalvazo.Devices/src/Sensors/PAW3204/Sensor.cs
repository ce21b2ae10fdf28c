/*
 * Defines the PAW3204 sensor. Its DPI runs from 600 to 1600 in steps of 200, and it has only
 * poll-rate and DPI settings.
 */
namespace Zalvazo.Devices.Sensors.PAW3204
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "PAW3204";

        public const int DPI_MINIMUM = 600;
        public const int DPI_MAXIMUM = 1600;
        public const int DPI_STEP = 200;

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, false)
        {
            PollRate = new PollRate();
            DpiValues = new DpiValues(DPI_STEP);

            Settings = new object[]
				{
				    PollRate,
				    DpiValues
				};
        }

        public PollRate PollRate { get; private set; }
        public DpiValues DpiValues { get; private set; }

        /// <summary>
        /// These five linked pairs, 600 to 1600, are exactly the values the DpiValue code table can
        /// write and read back.
        /// </summary>
        public static readonly DpiValue[] ValidDpiValues = new[]
		{
		    new DpiValue(0x258, 0x258, true),
		    new DpiValue(0x320, 0x320, true),
		    new DpiValue(0x3E8, 0x3E8, true),
		    new DpiValue(0x4B0, 0x4B0, true),
		    new DpiValue(0x640, 0x640, true),
		};
    }
}
