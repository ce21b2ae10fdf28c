/*
 * Describes the PMW3360 sensor: DPI from 100 to 12000 in steps of 100, with poll rate, DPI list,
 * Rotax, angle snap and lift height settings.
 */
namespace Zalvazo.Devices.Sensors.PMW3360
{
    using PMW3310;

    /// <summary>
    /// PMW3360 DPI values class.
    /// </summary>
    public class Sensor : SensorBase, ISensor
    {
        #region Constants

        public const string NAME = "PMW3360";
        public const int DPI_MINIMUM = 100;
        public const int DPI_MAXIMUM = 12000;
        /// <summary>
        /// With step 100 the largest DPI is stored as 120 steps, which fits the two bytes DpiValue
        /// writes per axis.
        /// </summary>
        public const int DPI_STEP = 100;

        #endregion

        #region Constructors and destructors.

        public Sensor()
            : base(NAME, DPI_MAXIMUM, DPI_MINIMUM, DPI_STEP)
        {
            PollRate = new PollRate();
            DpiValues = new DpiValues(DPI_STEP);
            Rotax = new PMW3310.Rotax();
            AngleSnap = new AngleSnap();
            LiftHeight = new LiftHeight();

            // Settings holds these five objects in this order; FindSetting looks them up by exact
            // type.
            this.Settings = new object[] { PollRate, DpiValues, Rotax, AngleSnap, LiftHeight };
        }

        #endregion

        #region Properties

        public PollRate PollRate { get; private set; }

        public DpiValues DpiValues { get; private set; }

        public PMW3310.Rotax Rotax { get; private set; }

        public AngleSnap AngleSnap { get; private set; }

        public LiftHeight LiftHeight { get; private set; }

        #endregion
    }
}
