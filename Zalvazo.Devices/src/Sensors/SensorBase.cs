/*
 * Base for sensor descriptions: holds a name, DPI range and step, an axis-split flag, and a
 * Settings array that derived classes fill, and finds entries in that array by type.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    /// <summary>
    /// Base class for a sensor.
    /// </summary>
    public abstract class SensorBase
    {
        #region Constructors and destructors.

        /// <summary>
        /// With no arguments, the sensor is named NoSensor, all its DPI limits are 0 and axis
        /// splitting is allowed.
        /// </summary>
        public SensorBase(
            string name = "NoSensor",
            int max = 0,
            int min = 0,
            int step = 0,
            bool canAxesSpit = true)
        {
            Name = name;
            DpiMaximum = max;
            DpiMinimum = min;
            DpiStep = step;
            CanAxesSplit = canAxesSpit;
        }

        #endregion

        #region Convenient overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Properties

        public object[] Settings { get; protected set; }

        public string Name { get; private set; }

        public int DpiMaximum { get; private set; }

        public int DpiMinimum { get; private set; }

        public int DpiStep { get; private set; }

        public bool CanAxesSplit { get; protected set; }

        #endregion

        #region Member functions.

        /// <summary>
        /// Matches the exact runtime type only, so an object of a derived type is not found under
        /// its base type; returns the first match, or null if none matches. Settings must already
        /// be assigned before this is called.
        /// </summary>
        public object FindSetting(Type type)
        {
            object retVal = null;

            foreach (object setting in this.Settings)
            {
                if (setting.GetType() == type)
                {
                    retVal = setting;
                    break;
                }
            }

            return retVal;
        }

        #endregion
    }
}
