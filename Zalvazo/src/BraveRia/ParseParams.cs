/*
 * Carries the arguments for a node's StartElement and EndElement calls: the parent, the element
 * tag, its attributes, the created node and a message list.
 */
namespace BraveRia
{
    /// <summary>
	/// Constructor parameter list, used due to constructor changes.
	/// </summary>
	public class ParseParams
	{
        public Base Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        public string Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        public IAttributesMap XmlAttributes
        {
            get
            {
                return m_attributes;
            }
        }

        public Base Node
        {
            get
            {
                return m_node;
            }
            set
            {
                m_node = value;
            }
        }

        public IMsgList MsgList
        {
            get
            {
                return m_msgList;
            }
            set
            {
                m_msgList = value;
            }
        }

        /// <summary>
        /// Used for a new element: the node is left null until it is set, and the attributes given
        /// here are the only ones, since XmlAttributes has no setter.
        /// </summary>
        public ParseParams(Base parent, string tag, 
            IAttributesMap attributes, IMsgList msgList)
        {
            m_parent = parent;
            m_tag = tag;
            m_attributes = attributes;
            m_msgList = msgList;
        }

        /// <summary>
        /// Builds from an existing node, taking that node's parent as Parent (null when the node is
        /// null) and leaving XmlAttributes null.
        /// </summary>
        public ParseParams(Base node, string tag,
            IMsgList msgList)
            : this(node != null ? node.Parent : null, tag, null, msgList)
        {
            m_node = node;
        }

        #region Member Variables
        private Base m_parent;
        private string m_tag;
        private IAttributesMap m_attributes;
        private Base m_node;
        private IMsgList m_msgList;
        #endregion
	}
}
