/*
 * Stores attribute strings by name for nodes, handing every dictionary, collection, enumeration
 * and serialization member to one private Dictionary. The explicit ICollection and IEnumerable
 * casts reach members that Dictionary only exposes through those interfaces. AddAttribute is the
 * member that builds values: it wraps a plain string and blob flag in the nested AttributeString,
 * so entries added that way carry a blob flag that cannot change.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BraveRia
{
    /// <summary>
	/// Dictionary interface provides an XmlAttributes reader as expected by the Node interface.
	/// </summary>
    public class AttributesMap : IAttributesMap
    {
        public AttributesMap()
        {
            m_dictionary = new Dictionary<string, IAttributeString>();
        }

        /// <summary>
        /// Copies the other map's entries into a new Dictionary, so later adds or removes on either
        /// map don't affect the other, though both still share the same value objects. The
        /// assignment relies on IAttributesMap converting to IDictionary&lt;string,
        /// IAttributeString&gt;.
        /// </summary>
        public AttributesMap(IAttributesMap other)
        {
            IDictionary<string, IAttributeString> dict = other;
            m_dictionary = new Dictionary<string, IAttributeString>(dict);
        }

        #region IDictionary<string, IAttributeString> Members

        /// <summary>
        /// Throws ArgumentException if the key is already present; use the indexer to replace an
        /// entry.
        /// </summary>
        public void Add(string key, IAttributeString value)
        {
            m_dictionary.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return m_dictionary.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return m_dictionary.Keys; }
        }

        public bool Remove(string key)
        {
            return m_dictionary.Remove(key);
        }

        public bool TryGetValue(string key, out IAttributeString value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        public ICollection<IAttributeString> Values
        {
            get { return m_dictionary.Values; }
        }

        /// <summary>
        /// Getting a missing key throws KeyNotFoundException, while setting adds the key or
        /// replaces its value.
        /// </summary>
        public IAttributeString this[string key]
        {
            get
            {
                return m_dictionary[key];
            }
            set
            {
                m_dictionary[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string, IAttributeString>> Members

        /// <summary>
        /// Goes through the ICollection interface; a duplicate key throws just as Add(key, value)
        /// does.
        /// </summary>
        public void Add(KeyValuePair<string, IAttributeString> item)
        {
            (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).Add(item);
        }

        public void Clear()
        {
            m_dictionary.Clear();
        }

        public bool Contains(KeyValuePair<string, IAttributeString> item)
        {
            return (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, IAttributeString>[] array, int arrayIndex)
        {
            (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).Count; }
        }

        public bool IsReadOnly
        {
            get { return (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).IsReadOnly; }
        }

        /// <summary>
        /// Removes the entry only when both the key and the value match the stored pair.
        /// </summary>
        public bool Remove(KeyValuePair<string, IAttributeString> item)
        {
            return (m_dictionary as ICollection<KeyValuePair<string, IAttributeString>>).Remove(item);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string, IAttributeString>> Members

        public IEnumerator<KeyValuePair<string, IAttributeString>> GetEnumerator()
        {
            return (m_dictionary as IEnumerable<KeyValuePair<string, IAttributeString>>).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (m_dictionary as System.Collections.IEnumerable).GetEnumerator();
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Both serialization members hand the work to the inner Dictionary's own implementations.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
        {
            (m_dictionary as ISerializable).GetObjectData(info, context);
        }

        #endregion

        #region IDeserializationCallback Members

        public void OnDeserialization(object sender)
        {
            (m_dictionary as IDeserializationCallback).OnDeserialization(sender);
        }

        #endregion

        /// <summary>
        /// Inside this class the name AttributeString resolves to the nested type, not
        /// BraveRia.AttributeString; a duplicate key throws as in Add.
        /// </summary>
        public void AddAttribute(string key, string value, bool isBlob)
        {
            m_dictionary.Add(key, new AttributeString(value, isBlob));
        }

        /// <summary>
        /// This private type is separate from the public BraveRia.AttributeString. IsBlob is
        /// read-only, and Length throws if the string is null.
        /// </summary>
        class AttributeString : IAttributeString
        {
            /// <summary>
            /// Stores the string as given, including null; the blob flag can be set only here.
            /// </summary>
            public AttributeString(string _string, bool isBlob)
            {
                this._string = _string;
                this.isBlob = isBlob;
            }

            #region IAttributeString Members

            public bool IsBlob
            {
                get { return isBlob; }
            }

            public int Length
            {
                get { return _string.Length; }
            }

            public string String
            {
                get { return _string; }
                set { _string = value; }
            }

            #endregion

            private string _string;
            private bool isBlob;
        }


        /// <summary>
        /// Created in every constructor and never reassigned, so no member needs a null check.
        /// </summary>
        private Dictionary<string, IAttributeString> m_dictionary;
    }
}
