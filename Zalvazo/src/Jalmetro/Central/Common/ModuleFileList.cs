/*
 * Describes a module as XmlSerializer sees it: a Module root holding folder elements plus size,
 * compressed size, SDC size and checksum attributes. Each member only stores what a caller sets or
 * what is read from XML.
 */
using System.Xml.Serialization;

namespace Jalmetro.Central.Common
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show this object's members as expandable
    /// children.
    /// </summary>
    [XmlRoot("Module")]
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public sealed class ModuleFileList
    {
        private Folder[] _Folders;
        private long _Size;
        private long _CompressedSize;
        private long _SDCSize;
        private string _MD5 = string.Empty;

        [XmlElement("folder")]
        public Folder[] Folders
        {
            get { return _Folders; }
            set { _Folders = value; }
        }

        [XmlAttribute("size")]
        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        [XmlAttribute("compressedsize")]
        public long CompressedSize
        {
            get { return _CompressedSize; }
            set { _CompressedSize = value; }
        }

        [XmlAttribute("SDCSize")]
        public long SDCSize
        {
            get { return _SDCSize; }
            set { _SDCSize = value; }
        }

        /// <summary>
        /// The MD5 property reads and writes the SDCMD5 attribute, not one named MD5.
        /// </summary>
        [XmlAttribute("SDCMD5")]
        public string MD5
        {
            get { return _MD5; }
            set { _MD5 = value; }
        }
    }
}
