/*
 * A Base node that carries comment text; it is always saved and has no tag.
 */
namespace BraveRia
{
    public class Comment : Base
    {
        public Comment(Base parent)
            : base(parent)
        {
        }

        public Comment(Base parent, string txt)
            : base(parent)
        {
            m_txt = txt;
        }

        public override bool Save
        {
            get
            {
                return true;
            }
            // Ignores value and stores true, so DownSaveFlag(false) or UpSaveFlag(false) cannot
            // clear it.
            set
            {
                base.Save = true;
            }
        }

        public string Text
        {
            get
            {
                return m_txt;
            }
            set
            {
                m_txt = value;
            }
        }

        public override string Tag
        {
            // Tag lookups in Base, such as FindChild and FindAncestor, throw when they reach this
            // node.
            get { throw new System.NotSupportedException(); }
        }

        private string m_txt;
    }
}
