/*
 * Holds one DPI setting as X and Y values plus a link flag, and converts it to and from a
 * five-byte record. The property setters keep Y equal to X while linked. Serialize divides each
 * axis by the sensor's DPI step and Deserialize multiplies it back, so the bytes carry step counts
 * rather than DPI.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;

    public class DpiValue
    {
        #region Constants

        public const Int32 SIZE = 5;

        #endregion

        #region member variables.

        Boolean m_linked;
        UInt16 m_x;
        UInt16 m_y;

        #endregion

        #region Constructors and destructors.

        public DpiValue()
        {
        }

        public DpiValue(DpiValue origonal)
        {
            Linked = origonal.Linked;
            XAxis = origonal.XAxis;
            YAxis = origonal.YAxis;
        }

        public DpiValue(UInt16 x, UInt16 y, Boolean linked)
        {
            m_linked = linked;
            m_x = x;
            m_y = y;
        }

        #endregion

        #region Properties

        /// <summary>
        /// While linked, every X assignment is copied into Y as well.
        /// </summary>
        public UInt16 XAxis
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
                if (m_linked)
                {
                    m_y = m_x;
                }
            }
        }

        public UInt16 YAxis
        {
            get
            {
                return m_y;
            }
            // While linked, Y is reset to X right after assignment, so assigning YAxis alone has
            // no lasting effect.
            set
            {
                m_y = value;
                if (m_linked)
                {
                    m_y = m_x;
                }
            }
        }

        public Boolean Linked
        {
            get
            {
                return m_linked;
            }
            // Turning the link on copies X into Y at once; turning it off leaves both values as
            // they are.
            set
            {
                m_linked = value;
                if (m_linked)
                {
                    m_y = m_x;
                }
            }
        }

        #endregion

        #region Member functions.

        public static DpiValue Clone(DpiValue origonal)
        {
            return new DpiValue(origonal);
        }

        public static bool operator ==(DpiValue a, DpiValue b)
        {
            return (a.XAxis == b.XAxis) && (a.YAxis == b.YAxis) && (a.Linked == b.Linked);
        }

        public static bool operator !=(DpiValue a, DpiValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Each axis becomes its step count in two big-endian bytes, followed by one link byte;
        /// with step 100, X 1600 and Y 800 give 0x00 0x10 0x00 0x08, and integer division drops any
        /// remainder below one step.
        /// </summary>
        public static void Serialize(ref byte[] data, int start, int dpiStep, DpiValue value)
        {
            int x = value.XAxis / dpiStep;
            int y = value.YAxis / dpiStep;

            data[start] = (byte)((((x) >> 8) & 0xff));
            data[start + 1] = (byte)((x) & 0xff);
            data[start + 2] = (byte)((((y) >> 8) & 0xff));
            data[start + 3] = (byte)((y) & 0xff);
            data[start + 4] = ((value.Linked) ? (byte)0x01 : (byte)0x00);
        }

        /// <summary>
        /// Linked is applied after both axes so that a set link bit overrides Y with X, and scaling
        /// comes last; step 100 with bytes 00 0A 00 14 00 gives X 1000 and Y 2000.
        /// </summary>
        public static void Deserialize(byte[] data, int start, int dpiStep, ref DpiValue value)
        {
            value.XAxis = (UInt16)((data[start] << 8) | (data[start + 1]));
            value.YAxis = (UInt16)((data[start + 2] << 8) | (data[start + 3]));
            value.Linked = (data[start + 4] & 0x01) > 0x00;

            value.XAxis *= (UInt16)dpiStep;
            value.YAxis *= (UInt16)dpiStep;
        }

        #endregion

        #region Convenient member functions.

        /// <summary>
        /// Linked is set first so that the axis setters that follow already apply the incoming link
        /// rule.
        /// </summary>
        public void Copy(DpiValue value)
        {
            Linked = value.Linked;
            XAxis = value.XAxis;
            YAxis = value.YAxis;
        }

        public virtual DpiValue Clone()
        {
            return new DpiValue(this);
        }

        public override bool Equals(object obj)
        {
            return obj is DpiValue && this == (DpiValue)obj;
        }

        /// <summary>
        /// Uses the same three fields as ==, so equal values hash alike; X 800, Y 800 and linked
        /// give 0 XOR 1 = 1.
        /// </summary>
        public override int GetHashCode()
        {
            return ((UInt16)(((UInt16)(XAxis ^ YAxis)) ^ (UInt16)(Linked ? 1 : 0)));
        }

        public virtual void Serialize(ref byte[] data, int start, int dpiStep)
        {
            Serialize(ref data, start, dpiStep, this);
        }

        /// <summary>
        /// Reads into a fresh object and copies it in, so this instance keeps its identity for
        /// anyone holding a reference to it.
        /// </summary>
        public virtual void Deserialize(byte[] data, int start, int dpiStep)
        {
            var value = new DpiValue();
            Deserialize(data, start, dpiStep, ref value);
            Copy(value);
        }

        #endregion
    }
}
