/*
 * Holds one attribute's string value together with a blob flag. String and ToString return the
 * same wrapped string, and the flag starts false until it is set.
 */
namespace BraveRia
{
    /// <summary>
    /// Represents an attribute that contains a string value.
    /// </summary>
    public class AttributeString
    {
        public AttributeString(string s)
        {
            m_string = s;
        }

        public bool IsBlob
        {
            get
            {
                return isBlob;
            }
            set
            {
                isBlob = value;
            }
        }
        /// <summary>
        /// Reads the wrapped string's length, so it throws when the string is null, which both the
        /// constructor and the String setter allow.
        /// </summary>
        public int Length
        {
            get
            {
                return m_string.Length;
            }
        }

        public string String
        {
            get
            {
                return m_string;
            }
            set
            {
                m_string = value;
            }
        }

        public override string ToString()
        {
            return m_string;
        }

        private string m_string;
        private bool isBlob;
    }
}
