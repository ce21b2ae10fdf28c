/*
 * Defines the PMW3310 sensor. Its DPI runs from 50 to 5000 in steps of 50, and it has poll-rate,
 * DPI, angle-snap, lift-detection and Rotax settings.
 */
namespace Zalvazo.Devices.Sensors.PMW3310
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "PMW3310";

        public const int DPI_MINIMUM = 50;
        public const int DPI_MAXIMUM = 5000;
        public const int DPI_STEP = 50;

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, true)
        {
            PollRate = new PollRate();
            DpiValues = new DpiValues(DPI_STEP);
            AngleSnap = new AngleSnap();
            LiftDetection = new LiftDetection();
            Rotax = new Rotax();

            // The same instances as the properties. Rotax here is the PMW3310 one-byte type, not
            // the PLN2037 matrix type.
            Settings = new object[]
                {
                    PollRate,
                    DpiValues,
                    AngleSnap,
                    LiftDetection,
                    Rotax
                };
        }

        public DpiValues DpiValues { get; private set; }
        public PollRate PollRate { get; private set; }
        public AngleSnap AngleSnap { get; private set; }
        public Rotax Rotax { get; private set; }
        public LiftDetection LiftDetection { get; private set; }
    }
}
