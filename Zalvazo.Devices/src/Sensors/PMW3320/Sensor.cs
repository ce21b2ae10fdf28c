/*
 * Describes the PMW3320 sensor: DPI from 250 to 3500 in steps of 250, with a poll rate and a DPI
 * list as its settings.
 */
namespace Zalvazo.Devices.Sensors.PMW3320
{
    public class Sensor : SensorBase, ISensor
    {
        #region Constants

        public const string NAME = "PMW3320";
        public const int DPI_MINIMUM = 250;
        public const int DPI_MAXIMUM = 3500;
        public const int DPI_STEP = 250;

        #endregion

        #region Constructors and destructors.

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP)
        {
            PollRate = new PollRate();
            DpiValues = new DpiValues(DPI_STEP);

            // Settings holds the poll rate and then the DPI list; FindSetting in the base class
            // searches this array by exact type.
            this.Settings = new object[] { PollRate, DpiValues };
        }

        #endregion

        #region Properties

        public PollRate PollRate { get; private set; }

        public DpiValues DpiValues { get; private set; }

        #endregion
    }
}
