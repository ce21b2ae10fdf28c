/*
 * Defines the PLN2038 sensor. It uses the same settings as the PLN2037, including that namespace's
 * Rotax, SensorDamping, LiftHeight and SurfaceDistance types, but raises the DPI maximum to 12000
 * with a step of 1.
 */
using Zalvazo.Devices.Sensors.PLN2037;
using SurfaceDistance = Zalvazo.Devices.Sensors.PLN2037.SurfaceDistance;

namespace Zalvazo.Devices.Sensors.PLN2038
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "PLN2038";

        public const int DPI_MINIMUM = 100;
        public const int DPI_MAXIMUM = 12000;
        public const int DPI_STEP = 1;

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, true)
        {
            PollRate = new PollRate();
            Power = new PowerConsumption();
            // These are fully qualified, so the PLN2037 converters for rotation, damping and lift
            // height are used: ±90 degree matrices and two-byte lift heights.
            Rotax = new Sensors.PLN2037.Rotax();
            SensorDamping = new Sensors.PLN2037.SensorDamping();
            LiftHeight = new Sensors.PLN2037.LiftHeight();
            SurfaceDistance = new SurfaceDistance();
            DpiValues = new DpiValues(DPI_STEP);
            
            // Same instances and same order as the PLN2037 Settings array.
            Settings = new object[]
                {
                    PollRate,
                    Power,
                    Rotax,
                    SensorDamping,
                    LiftHeight,
                    SurfaceDistance,
                    DpiValues,
                };
        }

        public DpiValues DpiValues { get; private set; }
        public PollRate PollRate { get; private set; }
        public Sensors.PLN2037.SensorDamping SensorDamping { get; private set; }
        public Sensors.PLN2037.LiftHeight LiftHeight { get; private set; }
        public PowerConsumption Power { get; private set; }
        public Sensors.PLN2037.Rotax Rotax { get; private set; }
        public SurfaceDistance SurfaceDistance { get; private set; }
    }
}
