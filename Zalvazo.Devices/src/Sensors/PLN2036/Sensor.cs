/*
 * Defines the PLN2036 sensor. It has a DPI range of 100 to 8200 in steps of 25, plus poll-rate,
 * power, damping and lift-height settings. Each setting is exposed both as a property and in
 * Settings.
 */
namespace Zalvazo.Devices.Sensors.PLN2036
{
    public class Sensor : SensorBase, ISensor
    {
        public const string NAME = "PLN2036";

        public const int DPI_MINIMUM = 100;
        public const int DPI_MAXIMUM = 8200;
        public const int DPI_STEP = 25;

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP, true)
        {
            PollRate = new PollRate();
            Power = new PowerConsumption();
            SensorDamping = new SensorDamping();
            LiftHeight = new LiftHeight();

            DpiValues = new DpiValues(DPI_STEP);
            
            // The entries are the same instances as the properties, so changing a property object
            // also changes what Settings holds.
            Settings = new object[]
				{
				    PollRate,
				    Power,
				    SensorDamping,
				    LiftHeight,
				    DpiValues,
				};
        }

        public DpiValues DpiValues { get; private set; }
        public PollRate PollRate { get; private set; }
        public SensorDamping SensorDamping { get; private set; }
        public LiftHeight LiftHeight { get; private set; }
        public PowerConsumption Power { get; private set; }
    }
}
