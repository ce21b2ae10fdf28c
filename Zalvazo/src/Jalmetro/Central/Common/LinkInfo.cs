/*
 * Pairs a name and URL with Deleted and Dirty flags that start false; nothing here sets the flags,
 * so callers decide when they are raised and cleared.
 */
using System;

namespace Jalmetro.Central.Common
{
    [Serializable()]
    public sealed class LinkInfo
    {
        private string _Name = string.Empty;
        private string _URL = string.Empty;
        private bool _Deleted = false;
        private bool _Dirty = false;

        public bool Deleted
        {
            get { return (_Deleted); }
            set { _Deleted = value; }
        }

        public bool Dirty
        {
            get { return (_Dirty); }
            set { _Dirty = value; }
        }

        public string Name
        {
            get { return (_Name); }
            set { _Name = value; }
        }

        public string URL
        {
            get { return (_URL); }
            set { _URL = value; }
        }
    }
}
