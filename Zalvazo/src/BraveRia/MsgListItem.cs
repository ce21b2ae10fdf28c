/*
 * Pairs a tree node with a message text; the node can be replaced later, while the message is
 * fixed by the constructor.
 */
namespace BraveRia
{
    public class MsgListItem
    {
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

        public string Msg
        {
            get
            {
                return m_msg;
            }
        }

        public MsgListItem(Base node, string msg)
        {
            m_node = node;
            m_msg = msg;
        }

        private Base m_node;
        private string m_msg;
    }
}
