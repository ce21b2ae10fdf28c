/*
 * A Base node that is never saved: Save reads false and ignores writes, and both save-flag methods
 * do nothing. Base.DownSaveFlag stops at this node, and UpSaveFlag returns false on reaching it,
 * leaving the ancestors above it unchanged.
 */
namespace BraveRia
{
    /// <summary>
    /// NotSavedNode is used by compatibility code to prevent a section
    /// from being saved.
    /// </summary>
    public class NotSavedNode : Base
    {
        private static string s_tag = "Don't save me!!! OOO that was a mistake!!!";

        public NotSavedNode(Base parent)
            : base(parent)
        {
        }

        /// <summary>
        /// A null schema makes Base cloning return null for this node and skip its children.
        /// </summary>
        public override ISchema Schema
        {
            get
            {
                return null;
            }
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get { return s_tag; }
        }

        public override bool Save
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public override void DownSaveFlag(bool save)
        {
        }

        public override bool UpSaveFlag(bool save)
        {
            return false;
        }
    }
}
