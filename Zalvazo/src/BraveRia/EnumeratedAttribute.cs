using System;
using System.Collections.Generic;

namespace BraveRia
{
    /// <summary>
    /// Adds a map between id's and human readable names.  
    /// These names are defined by the section xml files.
    /// </summary>
    public sealed class EnumeratedAttribute : IEnumeratedAttribute
    {
        /// <summary>
        /// Add an id/name mapping for the attribute.
        /// </summary>
        /// <param name="value">Id for the match.</param>
        /// <param name="name">Matching name.</param>
        public void Add(UInt32 value, string name)
        {
            // Adding an id twice throws ArgumentException. Names may repeat, and the String setter
            // then takes the first pair in enumeration order.
            m_map.Add(value, name);
        }

        /// <summary>
        /// Determines whether the provided value is in the map.
        /// </summary>
        /// <param name="value">Test value.</param>
        /// <returns>True if the passed value is mapped.</returns>
        public bool IsValid(string value)
        {
            // This is a linear scan over the names.
            return m_map.ContainsValue(value);
        }

        /// <summary>
        /// Determines whether the provided value is in the map.
        /// </summary>
        /// <param name="value">Test value.</param>
        /// <returns>True if the passed value is mapped.</returns>
        public bool IsValid(UInt32 value)
        {
            return m_map.ContainsKey(value);
        }

        #region IEnumeratedAttribute Members

        public UInt32 UInt32
        {
            get
            {
                return m_value;
            }
            // Ids that are not mapped are silently ignored, and the old value stays.
            set
            {
                // Make sure value is a valid value.
                if (IsValid(value))
                    m_value = value;
            }
        }

        public string String
        {
            // m_value starts at 0. If 0 is not mapped and nothing valid was assigned, this throws
            // KeyNotFoundException.
            get
            {
                return m_map[m_value];
            }
            // An unknown name is ignored, and the current id stays.
            set
            {
                // Find a match for the string...
                foreach (KeyValuePair<UInt32, string> pair in m_map)
                {
                    if (pair.Value == value)
                    {
                        // Found it! Assign this value...
                        m_value = pair.Key;
                        break;
                    }
                }
            }
        }

        #endregion

        #region Member Variables

        private UInt32 m_value;
        private Dictionary<UInt32, string> m_map = new Dictionary<UInt32, string>();

        #endregion
    }
}
