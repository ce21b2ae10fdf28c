/*
 * Holds a single DpiValue; assigning Value copies the fields into the held object, so references
 * taken from the getter stay current.
 */
namespace Zalvazo.Devices.Sensors
{
    public class PrecisionAim
    {
        #region Constructors and destructors.

        public PrecisionAim()
        {
        }

        #endregion
        
        #region Properties

        public DpiValue Value 
        {
            get
            {
                return m_dpiValue;
            }
            set
            {
                m_dpiValue.Copy(value);
            }
        }

        #endregion

        #region Member variables.

        DpiValue m_dpiValue = new DpiValue();

        #endregion
    }
}
