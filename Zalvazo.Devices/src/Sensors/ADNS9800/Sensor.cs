/*
 * Defines the ADNS9800 sensor. It gives SensorBase its name and a DPI range of 50 to 8200 in steps
 * of 50, then creates its poll-rate, lift-height, angle-snap and DPI settings.
 */
namespace Zalvazo.Devices.Sensors.ADNS9800
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "ADNS9800";

        public const int DPI_MINIMUM = 50;
        public const int DPI_MAXIMUM = 8200;
        public const int DPI_STEP = 50;

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, true)
        {
            PollRate = new PollRate();
            LiftHeight = new LiftHeight();
            AngleSnap = new AngleSnap();
            DpiValues = new DpiValues(DPI_STEP);

            // The array holds the same instances as the properties, so a change made through
            // either one is seen by both.
            Settings =
                new object[]
				{
				    PollRate,
				    LiftHeight,
				    AngleSnap,
				    DpiValues
				};
        }

        public DpiValues DpiValues { get; private set; }
        public PollRate PollRate { get; private set; }
        public LiftHeight LiftHeight { get; private set; }
        public AngleSnap AngleSnap { get; private set; }
    }
}
