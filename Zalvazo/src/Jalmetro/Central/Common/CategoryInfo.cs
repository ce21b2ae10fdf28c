/*
 * Holds one category's numeric ID, group ID and name. The strings start empty, not null, and
 * CategoryList finds entries by Name.
 */
using System;

namespace Jalmetro.Central.Common
{
    [Serializable]
    public sealed class CategoryInfo
    {
        private int _CategoryID;
        private string _GroupID = string.Empty;
        private string _Name = string.Empty;

        public int CategoryID { get { return _CategoryID; } set { _CategoryID = value; } }
        public string GroupID { get { return _GroupID; } set { _GroupID = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }
    }
}
