/*
 * Defines the PLN2037 sensor. Its DPI runs from 100 to 8200 in steps of 1, and it adds Rotax,
 * lift-height and surface-distance settings to poll rate, power and damping.
 */
using Zalvazo.Devices.Sensors.PLN2036;
using SensorDamping = Zalvazo.Devices.Sensors.PLN2037.SensorDamping;

namespace Zalvazo.Devices.Sensors.PLN2037
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "PLN2037";

        public const int DPI_MINIMUM = 100;
        public const int DPI_MAXIMUM = 8200;
        public const int DPI_STEP = 1;

        public Sensor() :
            base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, true)
        {
            PollRate = new PollRate();
            Power = new PowerConsumption();
            Rotax = new Rotax();
            SensorDamping = new SensorDamping();
            LiftHeight = new LiftHeight();
            SurfaceDistance = new SurfaceDistance();
            DpiValues = new DpiValues(DPI_STEP);
            
            // The same instances as the properties, in this order. Rotax and SurfaceDistance are
            // new here compared with PLN2036.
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
        public SensorDamping SensorDamping { get; private set; }
        public LiftHeight LiftHeight { get; private set; }
        public PowerConsumption Power { get; private set; }
        public Rotax Rotax { get; private set; }
        public SurfaceDistance SurfaceDistance { get; private set; }
    }
}
