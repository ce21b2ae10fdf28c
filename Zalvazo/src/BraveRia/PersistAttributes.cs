using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BraveRia.Schema;
using BraveRia.StrictTreebuilder;

namespace BraveRia
{
    /// <summary>
    /// Moves attributes between a node and a map in both directions. Every overload first records
    /// curNode, so messages raised during the call name that node.
    /// </summary>
    public class PersistAttributes : IPersistAttributes
    {
        /// <summary>
        /// Reading decodes from the map. The other two flags both write, and differ only in whether
        /// a value equal to its default is still written.
        /// </summary>
        public enum Flag { Reading, WriteDefaults, SkipDefaults };
        Flag m_flags;
        /// <summary>
        /// m_attributes acts as both store of decoded attribute data (decoder mode)
        /// and as place for user to supply attribute data (Encoder mode)
        /// </summary>
        IAttributesMap m_attributes;
        /// <summary>
        /// When in "Reading" mode, throw exceptions if an error occurs
        /// </summary>
        bool m_throwExceptions;
        IMsgSink m_msgSink;
        /// <summary>
        /// Author has no direct access to the node to which we're currently adding attributes so we
        /// store a reference to it here for use if this nodes InterceptPersistAttributes implementation
        /// calls one of the Persist...() functions
        /// </summary>
        Base m_curNode = null;
        /// <summary>
        /// Convenience function
        /// </summary>
        public bool Reading
        {
            get
            {
                return m_flags == Flag.Reading;
            }
            set
            {
                // Setting false selects SkipDefaults, never WriteDefaults. Use the Flag
                // constructor to get WriteDefaults.
                m_flags = value ? Flag.Reading : Flag.SkipDefaults;
            }
        }
        /// <summary>
        /// Decoding constructor: the given map is the source and the mode starts as Reading. A null
        /// map is rejected.
        /// </summary>
        public PersistAttributes(IAttributesMap attributes, bool throwExceptions)
        {
            if (null == attributes)
                throw new ArgumentNullException("attributes");
            else
            {
                m_throwExceptions = throwExceptions;
                m_attributes = attributes;
                m_flags = Flag.Reading;
            }
        }
        /// <summary>
        /// Starts from a new empty map, with the mode taken from flag.
        /// </summary>
        public PersistAttributes(Flag flag, bool throwExceptions)
        {
            m_throwExceptions = throwExceptions;
            m_flags = flag;
            m_attributes = new AttributesMap();
        }
        public IAttributesMap Attributes
        {
            get
            {
                return m_attributes;
            }
        }

        #region PersistAttributes INTERFACE
        public bool IsReading
        {
            get
            {
                return (m_flags == Flag.Reading);
            }
        }
        /// <summary>
        /// IsWriting
        /// </summary>
        public bool IsWriting
        {
            get
            {
                return (!IsReading);
            }
        }
        /// <summary>
        /// SkipDefaults
        /// </summary>
        public bool SkipDefaults
        {
            get
            {
                return (Flag.SkipDefaults == m_flags);
            }
        }
        /// <summary>
        /// Write defaults
        /// </summary>
        public bool WriteDefaults
        {
            get
            {
                return (Flag.WriteDefaults == m_flags);
            }
        }
        /// <summary>
        /// Any messages that close to the error found should be put in this list
        /// </summary>
        public IMsgSink MsgSink
        {
            get
            {
                return m_msgSink;
            }
            set
            {
                m_msgSink = value;
            }
        }
        /// <summary>
        /// Pass through to the current node that is in receipt of this interface
        /// </summary>
        public Base CurNode
        {
            get
            {
                return m_curNode;
            }
        }
        /// <summary>
        /// Persist
        /// If Reading copy the stored attributes into output parameter attributes
        /// If Writing copy parameter attributes into the stored attributes
        /// </summary>
        /// <param name="curNode">ie this</param>
        /// <param name="attributes"></param>
        public void Persist(Base curNode, ref IAttributesMap attributes)
        {   // Nodes call this interface function if they have a custom list of 
            // attributes that are not loaded through the standard processing.
            m_curNode = curNode;
            // Reading hands the caller a new map built from the stored one. Writing replaces the
            // stored map outright, so attributes added by earlier Persist calls on this object are
            // dropped.
            if (IsReading)
            {
                attributes = new AttributesMap(m_attributes);
            }
            else
            {
                m_attributes = new AttributesMap(attributes);
            }
        }
        /// <summary>
        /// Persist bool data
        /// </summary>
        /// <param name="curNode">ie this</param>        
        /// <param name="name">Name/key for attribute</param>
        /// <param name="value">Value of bool</param>
        /// <param name="defaultValue">The default value</param>
        public void Persist(Base curNode, string name, ref bool value, bool defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {   // Reading
                // As in every overload except PersistBlob, a missing key leaves value as the
                // caller set it.
                if (m_attributes.ContainsKey(name))
                {
                    string boolStr = m_attributes[name].String;
                    // Only the exact lowercase text "true" reads as true. "True", "1" or anything
                    // else reads as false.
                    value = (boolStr == "true");
                }
            }
            else
            {   // Writing
                if (value != defaultValue || WriteDefaults)
                {
                    m_attributes.AddAttribute(name, (value ? "true" : "false"), false);
                }
            }
        }
        /// <summary>
        /// Persist uint data
        /// Read and written in Hex format
        /// </summary>
        /// <param name="curNode">ie this</param>
        /// <param name="name">The attributes key/name</param>
        /// <param name="value">The attributes value</param>
        /// <param name="defaultValue">The default value</param>
        public void Persist(Base curNode, string name, ref uint value, uint defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                {
                    string uintStr = m_attributes[name].String;
                    // Base 16 parse, and the "0x" prefix written below is accepted. Malformed or
                    // too-large text throws whatever m_throwExceptions says.
                    value = Convert.ToUInt32(uintStr, 16);
                }
            }
            else
            {// Writing always in Hex format
                if (value != defaultValue || WriteDefaults)
                {
                    // Always eight hex digits: 255 is written as "0x000000FF".
                    m_attributes.AddAttribute(name, "0x" + value.ToString("X8", NumberFormatInfo.InvariantInfo), false);
                }
            }
        }
        /// <summary>
        /// PersistDecimal converts the decimal data into 
        /// uint format for internal use
        /// </summary>
        /// <param name="curNode">ie this</param>
        /// <param name="name">The value's key</param>
        /// <param name="value">Value</param>
        /// <param name="defaultValue">Default value</param>
        public void PersistDecimal(Base curNode, string name, ref uint value, uint defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                {
                    string uintStr = m_attributes[name].String;
                    // An empty stored value falls back to the default rather than failing to
                    // parse.
                    if (0 == uintStr.Length)
                        value = defaultValue;
                    else if ((1 < uintStr.Length) && ('-' == uintStr[0]))
                    {
                        int signedValue = Convert.ToInt32(uintStr, 10);
                        value = unchecked((uint)signedValue);
                    }
                    // if it is of form 0xYYYY then read value as hex
                    else if ((2 < uintStr.Length) && ('0' == uintStr[0])
                        && (('x' == uintStr[1]) || ('X' == uintStr[1])))
                    {
                        // Both "0x1F" and "0X1F" take this path, giving 31.
                        value = Convert.ToUInt32(uintStr, 16);
                    }
                    else
                    {
                        // Plain decimal, so "31" gives 31. Other text, or a value above
                        // uint.MaxValue, throws.
                        value = Convert.ToUInt32(uintStr, 10);
                    }
                }
            }
            else
            {
                if (value != defaultValue || WriteDefaults)
                {
                    // Written back in decimal even if it was read as hex, so "0x1F" is saved as
                    // "31".
                    m_attributes.AddAttribute(name, value.ToString("D", NumberFormatInfo.InvariantInfo), false);
                }
            }
        }
        /// <summary>
        /// Persist int data, negative values allowed
        /// </summary>
        /// <param name="curNode">ie this</param>
        /// <param name="name">The attributes key</param>
        /// <param name="value">The attributes value</param>
        /// <param name="defaultValue">The default value</param>
        public void Persist(Base curNode, string name, ref int value, int defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                {
                    string intStr = m_attributes[name].String;
                    // Empty text yields the default. Both remaining branches parse base 10, so
                    // "-7" gives -7 and malformed text throws.
                    if (0 == intStr.Length)
                        value = defaultValue;
                    else if ((1 < intStr.Length) && ('-' == intStr[0]))
                    {
                        int signedValue = Convert.ToInt32(intStr, 10);
                        value = signedValue;
                    }
                    else
                    {
                        value = Convert.ToInt32(intStr, 10);
                    }
                }
            }
            else
            {
                if (value != defaultValue || WriteDefaults)
                {
                    m_attributes.AddAttribute(name, value.ToString("D", NumberFormatInfo.InvariantInfo), false);
                }
            }
        }
        /// <summary>
        /// Persist int data that has no default, so it is always written
        /// </summary>
        public void Persist(Base curNode, string name, ref int value)
        {
            if (IsReading)
                Persist(curNode, name, ref value, value);
            else
            {
                m_curNode = curNode;
                m_attributes.AddAttribute(name, value.ToString("D", NumberFormatInfo.InvariantInfo), false);
            }
        }
        /// <summary>
        /// Persist uint data that has no default, so it is always written; in Hex format
        /// </summary>
        public void Persist(Base curNode, string name, ref uint value)
        {
            if (IsReading)
                Persist(curNode, name, ref value, value);
            else
            {
                m_curNode = curNode;
                m_attributes.AddAttribute(name, "0x" + value.ToString("X8", NumberFormatInfo.InvariantInfo), false);
            }
        }
        /// <summary>
        /// Persist string data
        /// Attaches / reads string to attribute list
        /// No bounds checking
        /// </summary>
        /// <param name="curNode"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void Persist(Base curNode, string name, ref string value, string defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                    value = m_attributes[name].String;
            }
            else
            {
                // A null value is never written. With a null default every non-null value is
                // written, including an empty string.
                if ((null != value)
                    && ((null == defaultValue) || (value != defaultValue) || WriteDefaults))
                {
                    m_attributes.AddAttribute(name, value, false);
                }
            }
        }
        /// <summary>
        /// PersistBlob:   Difference from Persist(Base curNode, string name, ref string value, string defaultValue) is that for
        /// blob data we need to preserve the white space as is that it's extracted from. 
        /// We only add a blob to the attributes map if is has data in it.
        /// </summary>
        public void PersistBlob(Base curNode, string name, ref string value)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                // Unlike the other overloads, a missing blob resets value to null.
                if (m_attributes.ContainsKey(name))
                    value = m_attributes[name].String;
                else
                    value = null;
            }
            else
            {
                if (!string.IsNullOrEmpty(value))
                {// Only write blobs when there is data
                    // Flagged as a blob, the same way Read_Pr0 stores counted values.
                    m_attributes.AddAttribute(name, value, true);
                }
            }
        }
        public void Persist(Base curNode, string name, ref Guid value, Guid defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                {
                    string txt = m_attributes[name].String;
                    try
                    {
                        value = new Guid(txt);
                    }
                    catch (FormatException)
                    {
                        // With m_throwExceptions false a malformed GUID is ignored and value keeps
                        // its prior content.
                        if (m_throwExceptions)
                            throw;
                    }
                }
            }
            else
            {
                if (value != defaultValue || WriteDefaults)
                {
                    // Guid.ToString() gives the hyphenated 36-character form, which the Guid
                    // constructor above reads back.
                    m_attributes.AddAttribute(name, value.ToString(), false);
                }
            }
        }
        /// <summary>
        /// Persist uint data with an IValidUInt32StringPairs list limiting values allowed.
        /// Typical usage is to place into attribute tags.
        /// </summary>
        /// <param name="curNode">The node from which this call originates ie "this"</param>
        /// <param name="name">Name of attribute</param>
        /// <param name="validValues">List of valid SINT and Strings</param>
        /// <param name="value">Reference to value to be read</param>
        public void Persist(Base curNode, string name, IValidUInt32StringPairs validValues, ref uint value, uint defaultValue)
        {
            m_curNode = curNode;
            if (IsReading)
            {
                if (m_attributes.ContainsKey(name))
                {   // Use validValues list to check whether valid
                    string str = m_attributes[name].String;
                    // The stored text is looked up in the list and mapped to its number. Text not
                    // in the list is reported, not assigned.
                    if (validValues.IsValid(str))
                    {
                        value = validValues.UInt32(str);
                    }
                    else
                    {// Need to produce a meaningful diagnostic here
                        if (null != MsgSink)
                        {
                            // Produces, for example: Invalid value: mode="fast" Valid values: "on"
                            // "off"
                            StringBuilder sb = new StringBuilder("Invalid value: " + name + "=\"" + str + "\" Valid values:");
                            foreach (string s in validValues.ValidValues)
                            {
                                sb.Append(" \"" + s + "\"");
                            }
                            MsgSink.AppendError(CurNode, sb.ToString());
                        }
                        if (m_throwExceptions)
                            throw new InvalidNodeException();
                    }
                }
            }
            else
            {
                // A value outside the list is never written. It is reported and, when throwing is
                // enabled, raises InvalidNodeException.
                if (validValues.IsValid(value))
                {
                    if (value != defaultValue || WriteDefaults)
                    {
                        // The text form from the list is stored, not the number.
                        m_attributes.AddAttribute(name, validValues.String(value), false);
                    }
                }
                else
                {
                    if (null != MsgSink)
                    {
                        MsgSink.AppendError(CurNode, "Invalid value for enumerated attribute: " + name + "=\"" + value + "\"");
                    }
                    if (m_throwExceptions)
                        throw new InvalidNodeException();
                }
            }
        }
        #endregion
    }
}
