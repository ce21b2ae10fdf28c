/*
 * Supplies a schema whose nodes are ValidNodeRecord entries, each describing the constraints on
 * one kind of element: an exact or bounded count, a key attribute, a guid attribute, required
 * attributes, and whether it may be empty. InternalSchema creates a ValidNodeRecord for any tag
 * and calls every tag known, and Schema exposes one shared instance. While a document is parsed, a
 * record's StartElement registers the element's key and guid values with the parent record and
 * checks required attributes. MovedTo raises an instance count. EndElement checks each child
 * record's count, reports duplicate keys and guids among the children, tests emptiness and then
 * clears the per-element state. Each failed check adds an error to pp.MsgList and makes the result
 * false, without stopping the later checks.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BraveRia.Schema.VD
{
    #region Interface

    /// <summary>
    /// Acts as its own node creator and offers no separate validator. Validation happens inside the
    /// created records themselves.
    /// </summary>
    internal class InternalSchema : ISchema, ICreateNodes
    {
        #region ICreateNodes Members

        public ICreateNodes Creator
        {
            get
            {
                return this;
            }
        }

        public IValidateNodes Validator
        {
            get
            {
                return null;
            }
        }
        
        /// <summary>
        /// No tag is rejected: every tag becomes a ValidNodeRecord, and IsKnown agrees by returning
        /// true for all tags.
        /// </summary>
        public Base Create(string tag, Base parent)
        {
            return new ValidNodeRecord(tag, parent);
        }

        public bool IsKnown(string tag)
        {
            return true;
        }

        #endregion
    }


    /// <summary>
    /// The private constructor prevents instances. The single InternalSchema is built at type
    /// initialization and returned by every Instance call.
    /// </summary>
    public sealed class Schema
    {
        private Schema()
        {
        }
        public static ISchema Instance
        {
            get
            {
                return s;
            }
        }
        private static readonly InternalSchema s = new InternalSchema();
    }


    /// <summary>
    /// One node per element kind in a schema tree. Its attributes load the constraints. During
    /// validation it also collects the key and guid values that its child records register for the
    /// element instance currently open.
    /// </summary>
    public class ValidNodeRecord : Base
    {
        #region public
        public ValidNodeRecord(string tag, Base parent)
            : base(parent)
        {
            m_tag = tag;
        }

        public override string Tag
        {
            get
            {
                return m_tag;
            }
        }

        public uint Num
        {
            get { return m_num; }
        }

        public uint Min
        {
            get { return m_min; }
        }

        public uint Max
        {
            get { return m_max; }
        }

        public string Key
        {
            get { return m_keyAttribute; }
        }

        /// <summary>
        /// Holds the name of the attribute that carries a Guid on validated elements, not a Guid
        /// value.
        /// </summary>
        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        public bool Notempty
        {
            get { return m_notempty; }
            set { m_notempty = value; }
        }

        /// <summary>
        /// When num &gt; 0 the count is exact: for example, num=2 sets min and max to 2, and the
        /// "min" and "max" attributes are neither read nor written. Otherwise min and max come from
        /// their attributes, and 0 means no bound. The "req" text is split into names only when the
        /// stream is reading.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, "num", ref m_num, 0);

            if (m_num > 0)
            {
                m_min = m_max = m_num;
            }
            else
            {
                stream.Persist(this, "min", ref m_min, 0);
                stream.Persist(this, "max", ref m_max, 0);
            }

            stream.Persist(this, "key", ref m_keyAttribute, null);
            stream.Persist(this, "guid", ref m_guid, null);
            stream.Persist(this, "req", ref m_req, null);
            stream.Persist(this, "notempty", ref m_notempty, false);

            if (stream.IsReading)
            {
                LoadRequiredAttributes();
            }
        }

        /// <summary>
        /// A two-level map: key attribute name, then value, then the nodes that used that value. A
        /// list longer than one means a duplicate. Child records call this on their parent record
        /// from StartElement.
        /// </summary>
        public void RecordKeyValue(Base node, string key, string value)
        {
            if (!m_keyRecords.ContainsKey(key))
            {
                m_keyRecords.Add(key, new Dictionary<string, List<Base>>());
            }
            Dictionary<string, List<Base>> d1 = m_keyRecords[key];
            if (!d1.ContainsKey(value))
            {
                d1.Add(value, new List<Base>());
            }
            d1[value].Add(node);
        }

        /// <summary>
        /// Every node in each list longer than one gets an error. For example, two children with
        /// id="a" both get Duplicate key id="a". The method returns true on any duplicate, even
        /// when msgSink is null.
        /// </summary>
        bool FindAndReportDuplicateKeys(IMsgSink msgSink)
        {
            bool result = false;

            foreach (KeyValuePair<string, Dictionary<string, List<Base>>> d in m_keyRecords)
            {
                foreach (KeyValuePair<string, List<Base>> v in d.Value)
                {
                    List<Base> nl = v.Value;
                    if (nl.Count > 1)
                    {
                        result = true;
                        if (msgSink != null)
                        {
                            foreach (Base n in nl)
                            {
                                msgSink.AppendError(n, "Duplicate key " + d.Key + "=\"" + v.Key + "\"");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// In this overload the values are compared as Guid structs, so two spellings of the same
        /// Guid that parse equal still count as duplicates.
        /// </summary>
        public void RecordKeyValue(Base node, string key, Guid value)
        {
            if (!m_guidRecords.ContainsKey(key))
            {
                m_guidRecords.Add(key, new Dictionary<Guid, List<Base>>());
            }
            Dictionary<Guid, List<Base>> d1 = m_guidRecords[key];
            if (!d1.ContainsKey(value))
            {
                d1.Add(value, new List<Base>());
            }
            d1[value].Add(node);
        }

        bool FindAndReportDuplicateGuids(IMsgSink msgSink)
        {
            bool result = false;

            foreach (KeyValuePair<string, Dictionary<Guid, List<Base>>> d in m_guidRecords)
            {
                foreach (KeyValuePair<Guid, List<Base>> v in d.Value)
                {
                    List<Base> nl = v.Value;
                    if (nl.Count > 1)
                    {
                        result = true;
                        if (msgSink != null)
                        {
                            foreach (Base n in nl)
                            {
                                msgSink.AppendError(n, "Duplicate guid " + d.Key + "=\"" + v.Key + "\"");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Splits on single spaces. For example, req="id name" gives the required names id and
        /// name. A null or empty req leaves no required names.
        /// </summary>
        private void LoadRequiredAttributes()
        {
            if (null != m_req && m_req.Length > 0)
            {
                m_requiredAttributes = m_req.Split(' ');
            }
            else
            {
                m_requiredAttributes = null;
            }
        }

        /// <summary>
        /// Each missing name is appended after a space. A null attribute map counts every required
        /// name as missing. Example: with required names a and b and only a present, mCount is 1
        /// and the message is "Required attribute missing: b". The method returns true when nothing
        /// is missing, including when no names are required.
        /// </summary>
        private bool CheckRequiredAttributes(Base node, IAttributesMap attributes, IMsgSink msgSink)
        {
            int mCount = 0;

            if (m_requiredAttributes != null && m_requiredAttributes.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (string a in m_requiredAttributes)
                {
                    if (attributes == null || !attributes.ContainsKey(a))
                    {
                        sb.Append(" " + a);
                        mCount++;
                    }
                }

                if (msgSink != null)
                {
                    if (1 == mCount)
                    {
                        msgSink.AppendError(node, "Required attribute missing:" + sb.ToString());
                    }
                    else if (mCount > 1)
                    {
                        msgSink.AppendError(node, "Required attributes missing:" + sb.ToString());
                    }
                }
            }

            return 0 == mCount;
        }

        /// <summary>
        /// Clears the instance count and both value maps, so the record starts over.
        /// </summary>
        public void Reset()
        {
            m_elementInstances = 0;
            m_keyRecords.Clear();
            m_guidRecords.Clear();
        }

        /// <summary>
        /// Counts one more instance of this element under the current parent element. EndParent
        /// checks the count and then zeroes it.
        /// </summary>
        public void MovedTo()
        {
            m_elementInstances++;
        }

        /// <summary>
        /// Every check runs even after one fails, so all errors for the element are reported. The
        /// node's own StartElement is called last, and its failure is also folded into the result.
        /// </summary>
        public override bool StartElement(ParseParams pp)
        {
            bool result = true;

            // First validate the node record, then the node.
            // We must perform our node validatations high in the call tree 
            // for the faults to be recorded in a convenient and manageable way.
            // If we wait until deeper in the tree such as when endparent is 
            // called then our cardinalilty and key constraints will be buried
            // within the fault heirarchy.

            // Clear known key values
            m_keyRecords.Clear();
            // The maps hold this element's children, so they start empty for each new instance.
            // Otherwise keys from an earlier sibling with the same tag would count as duplicates
            // here.
            m_guidRecords.Clear();
            // The root record has no parent record, so the key and guid checks apply only below
            // the root. Required attributes are checked at every level.
            ValidNodeRecord parent = Parent as ValidNodeRecord;
            if (null != parent)
            {
                if (null != m_keyAttribute && m_keyAttribute.Length > 0)
                {
                    if (null != pp.XmlAttributes &&
                        pp.XmlAttributes.ContainsKey(m_keyAttribute))
                    {
                        // The value is recorded in the parent's map, so a key must be unique only
                        // among the elements under the same parent element.
                        string keyValue = pp.XmlAttributes[m_keyAttribute].String;
                        parent.RecordKeyValue(pp.Node, m_keyAttribute, keyValue);
                    }
                    else
                    {
                        if (null != pp.MsgList)
                        {
                            pp.MsgList.AppendError(pp.Node, "Missing key attribute: " + m_keyAttribute);
                        }
                        result = false;
                    }
                }

                if (null != m_guid && m_guid.Length > 0)
                {
                    if (pp.XmlAttributes != null &&
                        pp.XmlAttributes.ContainsKey(m_guid))
                    {
                        // new Guid throws FormatException on text that is not a valid Guid. That
                        // exception is turned into an error message on the node.
                        try
                        {
                            Guid guidValue = new Guid(pp.XmlAttributes[m_guid].String);
                            parent.RecordKeyValue(pp.Node, m_guid, guidValue);
                        }
                        catch (FormatException)
                        {
                            if (pp.MsgList != null)
                            {
                                pp.MsgList.AppendError(pp.Node, "Invalid guid attribute: " + m_guid);
                            }
                            result = false;
                        }
                    }
                    else
                    {
                        if (pp.MsgList != null)
                        {
                            pp.MsgList.AppendError(pp.Node, "Missing guid attribute: " + m_guid);
                        }
                        result = false;
                    }
                }
            }

            if (!CheckRequiredAttributes(pp.Node, pp.XmlAttributes, pp.MsgList))
            {
                result = false;
            }

            if (!pp.Node.StartElement(pp))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The order is: each child record's count, then duplicate keys and guids among the
        /// children, then emptiness, then clearing, then the node's own EndElement.
        /// </summary>
        public override bool EndElement(ParseParams pp)
        {
            bool result = true;

            // First validate the node record, then the node.
            // We must perform our node validatations high in the call tree 
            // for the faults to be recorded in a convenient and manageable way.
            // If we wait until deeper in the tree such as when endparent is 
            // called then our cardinalilty and key constraints will be buried
            // within the fault heirarchy.
            foreach (Base b in this)
            {
                ValidNodeRecord n = b as ValidNodeRecord;
                // EndParent checks and then zeroes each child record's count, so counts never
                // carry over from one parent element to the next.
                if (null != n && !n.EndParent(pp))
                {
                    result = false;
                }
            }

            if (FindAndReportDuplicateKeys(pp.MsgList))
            {
                result = false;
            }

            if (FindAndReportDuplicateGuids(pp.MsgList))
            {
                result = false;
            }

            if (null != pp.Node && Notempty && !pp.Node.HasChildren)
            {
                if (null != pp.MsgList)
                {
                    pp.MsgList.AppendError(pp.Node, "This node should not be empty");
                }
                result = false;
            }

            // These are cleared after reporting, so values recorded for this element cannot show
            // up as duplicates in a later instance.
            m_keyRecords.Clear();
            m_guidRecords.Clear();

            if (!pp.Node.EndElement(pp))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The count is zeroed whatever the outcome, so the next parent element is counted from
        /// zero.
        /// </summary>
        private bool EndParent(ParseParams pp)
        {
            bool result = true;
            if (CardinalityError())
            {
                AppendCardinalityError(pp.Node, pp.MsgList);
                result = false;
            }
            m_elementInstances = 0;
            return result;
        }
        #endregion
        #region private
        /// <summary>
        /// With num &gt; 0 only an exact count passes. Otherwise 0 for min or max means unbounded.
        /// Example with min=1 and max=3: 0 instances fail, 2 pass and 4 fail. With num=2, 3
        /// instances fail.
        /// </summary>
        private bool CardinalityError()
        {
            bool result = false;
            if (m_num > 0)
            {
                if (m_elementInstances != m_num)
                {
                    result = true;
                }
            }
            else
            {
                if (m_min > 0 && m_elementInstances < m_min)
                {
                    result = true;
                }
                if (m_max > 0 && m_elementInstances > m_max)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds "[min,count,max] tag", padding values under 10 with one space and showing an
        /// absent bound as two spaces. Example: min=1, 12 instances and max=3 give "[ 1,12, 3]
        /// tag". With no min, 0 instances and max 3 the text is "[  , 0, 3] tag". When num was set,
        /// min and max both show num. The error is attached to the node passed as parent.
        /// </summary>
        private void AppendCardinalityError(Base parent, IMsgSink msgSink)
        {
            StringBuilder cardinality = new StringBuilder("[");
            if (m_min > 0)
            {
                if (m_min < 10)
                {
                    cardinality.Append(" ");
                }
                cardinality.Append(m_min);
            }
            else
            {
                cardinality.Append("  ");
            }

            cardinality.Append(',');

            if (m_elementInstances < 10)
            {
                cardinality.Append(" ");
            }
            cardinality.Append(m_elementInstances.ToString(""));

            cardinality.Append(',');

            if (m_max > 0)
            {
                if (m_max < 10)
                {
                    cardinality.Append(" ");
                }
                cardinality.Append(m_max);
            }
            else
            {
                cardinality.Append("  ");
            }

            cardinality.AppendFormat("] {0}", Tag);
            if (msgSink != null)
            {
                msgSink.AppendError(parent, cardinality.ToString());
            }
        }

        private string m_tag;
        private uint m_num;
        private uint m_min;
        private uint m_max;
        private Dictionary<string, Dictionary<string, List<Base>>> m_keyRecords = new Dictionary<string, Dictionary<string, List<Base>>>();
        private Dictionary<string, Dictionary<Guid, List<Base>>> m_guidRecords = new Dictionary<string, Dictionary<Guid, List<Base>>>();
        private string m_keyAttribute = null;
        private string m_guid;
        private bool m_notempty = false;
        private uint m_elementInstances = 0;
        private string m_req = null;
        private string[] m_requiredAttributes;
        #endregion
    }
    #endregion
}
