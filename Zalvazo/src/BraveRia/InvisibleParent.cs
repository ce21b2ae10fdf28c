/*
 * A Base node with no tag: reading Tag always throws NotSupportedException.
 */
using System;

namespace BraveRia
{
    public class InvisibleParent : Base
    {
        public InvisibleParent(Base parent)
            : base(parent)
        {
        }

        public override string Tag
        {
            get { throw new System.NotSupportedException(); }
        }
    }
}
