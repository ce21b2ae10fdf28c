using System;
using System.Collections.Generic;

namespace BraveRia
{
    /// <summary>
    /// Two-way table between numbers and their text forms for enumerated attributes. Numbers are
    /// unique keys, and texts are found by linear scan.
    /// </summary>
    public abstract class ValidUInt32StringPairs : IValidUInt32StringPairs
    {
        private Dictionary<uint, string> m_map = new Dictionary<uint, string>();
        protected ValidUInt32StringPairs() { }

        public void Add(uint key, string value)
        {
            // Adding a number twice throws ArgumentException. The same text under two numbers is
            // accepted, but UInt32 then returns whichever entry the dictionary enumerates first.
            m_map.Add(key, value);
        }
        public void Clear()
        {
            m_map.Clear();
        }
        public bool IsValid(uint value)
        {
            return m_map.ContainsKey(value);
        }
        public bool IsValid(string value)
        {
            return m_map.ContainsValue(value);
        }
        /// <summary>
        /// This function should always be passed a string that has been validated by IsValid(..) before being called.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public uint UInt32(string value)
        {
            // Throws ArgumentException for unknown text rather than returning a sentinel, because
            // every uint is a possible value.
            if (IsValid(value))
            {
                foreach (KeyValuePair<uint, string> kvp in m_map)
                {
                    if (kvp.Value == value)
                    {
                        return kvp.Key;
                    }
                }
            }
            throw new ArgumentException("value not known", "value");
        }
        /// <summary>
        /// This function should always be passed a value that has been validated by IsValid(..) before being called.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string String(uint value)
        {
            if (IsValid(value))
            {
                return m_map[value];
            }
            throw new ArgumentException("value not known", "value");
        }
        /// <summary>
        /// Give the external world access to all the valid string values
        /// Ie show them in the UI
        /// </summary>
        /// <returns></returns>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> ValidValues
        {
            get
            {
                // An empty table yields null, not an empty collection, so callers must check for
                // null.
                if (m_map.Count == 0)
                    return null;
                else
                {
                    List<string> list = new List<string>();
                    foreach (KeyValuePair<uint, string> kvp in m_map)
                    {
                        list.Add(kvp.Value);
                    }
                    return new System.Collections.ObjectModel.ReadOnlyCollection<string>(list);
                }
            }
        }
        /// <summary>
        /// Allow enumeration through the list
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<uint, string>> GetEnumerator()
        {
            return m_map.GetEnumerator();
        }
    }
}
