using BraveRia.Schema;

namespace BraveRia
{
    /// <summary>
    /// Node that keeps its attributes as a plain map and hands the whole map to the stream in both
    /// directions.
    /// </summary>
    public class Record : Base
    {
        private string m_tag;
        private IAttributesMap m_attributes = new AttributesMap();
        /// <summary>
        /// Leaves the tag null until RecordDetails is called.
        /// </summary>
        public Record(Base parent) : base(parent) { }

        public Record(Base parent, string tag) : this(parent, tag, null) { }
        public Record(Base parent, string tag, IAttributesMap attributes) : base(parent)
        {
            RecordDetails(tag, attributes);
        }
        public Record(ParseParams pp)
            : this(pp.Parent, pp.Tag, pp.XmlAttributes)
        {
        }

        public void RecordDetails(string tag, IAttributesMap attributes)
        {
            m_tag = tag;
            // A null map keeps the empty map from the field initialiser.
            if (null != attributes)
                m_attributes = new AttributesMap(attributes);
        }
        public override string Tag { get { return m_tag; } }
        /// <summary>
        /// We always return 'true' otherwise the attributes are "lost"
        /// Initial user could be a node tag ignoring all child nodes.
        /// </summary>
        public override bool Save
        {
            get
            {
                return true;
            }
            set
            {
                // Whatever is assigned, the base is told true, so it matches the getter.
                base.Save = true;
            }
        }
        public IAttributesMap Attributes
        {
            get
            {
                return m_attributes;
            }
        }
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            // We add our attributes in to the stream!
            stream.Persist(this, ref m_attributes);
        }
    };
}
