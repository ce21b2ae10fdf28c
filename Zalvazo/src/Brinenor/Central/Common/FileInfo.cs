/*
 * Describes a file by name, modified date, size, compressed size and MD5 hash; every getter here
 * returns an empty string or zero and every setter keeps nothing, so any assigned value is lost.
 */
using System;
using System.Xml.Serialization;

namespace Brinenor.Central.Common
{
    [Serializable()]
    public sealed class FileInfo
    {
        public string Name
        {
            get { return (string.Empty); }
            set {  }
        }

        public string ModifiedDate
        {
            get { return (string.Empty); }
            set {  }
        }

        public long Size
        {
            get { return (0); }
            set { }
        }

        public long CompressedSize
        {
            get { return (0); }
            set { }
        }


        public string MD5Hash
        {
            get { return (string.Empty); }
            set {}
        }
    }
}
