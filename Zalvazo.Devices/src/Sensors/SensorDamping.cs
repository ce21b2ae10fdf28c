/*
 * Base for a damping setting whose Value is one of four levels from Off to High; a new instance
 * starts at Off.
 */
namespace Zalvazo.Devices.Sensors
{
    public abstract class SensorDamping
    {
        #region Constructors and destructors.

        public SensorDamping()
        {
        }

        #endregion

        #region Enums

        public enum DampingLevel
        {
            Off = 0,    // 000
            Low = 1,    // 001
            Medium = 2, // 010
            High = 3    // 011
        }

        #endregion

        #region Convenient member functions.

        public DampingLevel Value { get; set; }

        #endregion
    }
}
