/*
 * Keeps a list of CategoryInfo entries that XmlSerializer maps to a Categories root, with one
 * Category element per entry. It also offers a lookup by name and a deep copy made by serializing
 * the list and reading it back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Jalmetro.Central.Common
{
    [Serializable]
    [XmlRoot("Categories")]
    public sealed class CategoryList : ICloneable
    {
        private List<CategoryInfo> _Items = new List<CategoryInfo>();

        [XmlElement("Category")]
        public List<CategoryInfo> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

        /// <summary>
        /// Returns category info for the specified CategoryName.
        /// </summary>
        [XmlIgnore]
        public CategoryInfo this[string CategoryName]
        {
            get
            {
                CategoryInfo ci = null;

                // Linear scan with ordinal, case-sensitive string equality. When names repeat, the
                // first match wins, and null is returned when nothing matches.
                foreach (CategoryInfo c in this.Items)
                {
                    if (c.Name == CategoryName)
                    {
                        ci = c;
                        break;
                    }
                }

                return ci;
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            // Round-trips through XML in memory, so the copy holds new CategoryInfo objects, but
            // only with the members XmlSerializer writes. The stream must be rewound to position 0
            // before reading, or Deserialize starts at the end.
            Stream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(CategoryList));

            serializer.Serialize(stream, this);
            stream.Position = 0;

            return serializer.Deserialize(stream);
        }

        #endregion
    }
}
