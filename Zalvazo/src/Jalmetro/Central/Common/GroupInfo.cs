/*
 * Holds groups as ID and name pairs. The list serializes under a Groups root with one Group
 * element per entry. It offers a lookup by name and a Clone that copies every entry field by
 * field, so edits to the copy never reach the original.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Jalmetro.Central.Common
{

    [Serializable()]
    public sealed class GroupInfo
    {
        private string _GroupID = string.Empty;
        private string _Name = string.Empty;

        public string GroupID
        {
            get { return (_GroupID); }
            set { _GroupID = value; }
        }

        public string Name
        {
            get { return (_Name); }
            set { _Name = value; }
        }
    }


    [Serializable()]
    [XmlRoot("Groups")]
    public sealed class GroupList : ICloneable
    {
        private List<GroupInfo> _Items = new List<GroupInfo>();

        [XmlElement("Group")]
        public List<GroupInfo> Items
        {
            get { return (_Items); }
            set { _Items = value; }
        }

        /// <summary>
        /// Linear search on Name with an exact, case-sensitive match; the first match wins, and
        /// null comes back when no group has that name. XmlIgnore keeps the indexer out of
        /// serialization.
        /// </summary>
        [XmlIgnore]
        public GroupInfo this[string GroupName]
        {
            get 
            {
                GroupInfo gi = null;

                foreach (GroupInfo gii in Items)
                {
                    if (gii.Name == GroupName)
                    {
                        gi = gii;
                        break;
                    }
                }

                return (gi);
            }
        }


        #region ICloneable Members

        public object Clone()
        {
            GroupList copy = new GroupList();

            // A null list stays null in the copy rather than becoming empty.
            if (Items == null)
            {
                copy.Items = null;
                return (copy);
            }

            foreach (GroupInfo gi in Items)
            {
                GroupInfo giCopy = null;

                // Null entries are kept as null at the same position, so the copy has the same
                // count and order.
                if (gi != null)
                {
                    giCopy = new GroupInfo();
                    giCopy.GroupID = gi.GroupID;
                    giCopy.Name = gi.Name;
                }

                copy.Items.Add(giCopy);
            }

            return (copy);
        }

        #endregion
    }
}
