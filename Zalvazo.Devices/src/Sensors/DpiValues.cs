/*
 * Keeps a sensor's list of DpiValue entries together with that sensor's DPI step, and lays the
 * entries out back to back at five bytes each. The instance Serialize and Deserialize pass the
 * stored step to the static versions. The instance Deserialize fills the entries already in the
 * list rather than adding new ones.
 */
namespace Zalvazo.Devices.Sensors
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Zalvazo profile DPI list.
    /// </summary>
    public class DpiValues: List<DpiValue>
    {
        #region Constructors and destructors.

        public DpiValues(int dpiStep)
        {
            m_dpiStep = dpiStep;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Byte length of the serialized list; three entries give 15.
        /// </summary>
        public int Size
        {
            get
            {
                return Count * DpiValue.SIZE;
            }
        }

        public DpiValue[] Values
        {
            get
            {
                return ToArray();
            }
            set
            {
                Clear();
                for (int index = 0; index < value.Length; index++)
                {
                    Add(value[index]);
                }
            }
        }

        #endregion

        #region member functions.

        /// <summary>
        /// Serialises an array of DpiValues into an array of bytes.
        /// </summary>
        public static void Serialize(ref byte[] data, int start, int dpiStep, DpiValues values)
        {
            // Entry n starts at start + 5n, so three entries written from offset 10 fill bytes 10
            // to 24.
            int index = start;

            for (int dpiIndex = 0; dpiIndex < values.Count; dpiIndex++)
            {
                values[dpiIndex].Serialize(ref data, index, dpiStep);
                index += DpiValue.SIZE;
            }
        }

        /// <summary>
        /// Deserialises an array of bytes into a list of DpiValues.
        /// </summary>
        public static void Deserialize(byte[] data, int start, int dpiStep, DpiValue[] values)
        {
            int index = start;

            // The number of entries read is set by the array length, not by anything in the data;
            // an empty array reads nothing.
            for (int dpiIndex = 0; dpiIndex < values.Length; dpiIndex++)
            {
                DpiValue value = values[dpiIndex];

                value.Deserialize(data, index, dpiStep);

                index += DpiValue.SIZE;
            }
        }

        #endregion

        #region Convenient member functions.

        public void Serialize(ref byte[] data, int start)
        {
            Serialize(ref data, start, m_dpiStep, this);
        }

        public void Deserialize(byte[] data, int start)
        {
            // Values is a new array, but it holds the list's own DpiValue objects, so each element
            // is updated in place and Count never changes.
            Deserialize(data, start, m_dpiStep, Values);
        }

        public DpiValues Clone()
        {
            // Each entry is cloned, so changing the copy leaves this list untouched.
            var values = new DpiValues(m_dpiStep);
            foreach (DpiValue value in Values)
            {
                values.Add(value.Clone());
            }
            return values;
        }

        #endregion

        #region Member variables.

        Int32 m_dpiStep;

        #endregion
    }
}
