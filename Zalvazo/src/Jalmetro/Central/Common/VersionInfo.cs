/*
 * Models a version as three text parts, Major, Minor and Revision, that can be parsed from a
 * dotted string, printed, and compared by their leading numbers. Comparison is the single ordering
 * rule: the <, >, == and != operators and Equals all go through it, and GetHashCode uses the same
 * three numbers so that equal versions hash alike. VersionInfoEX adds server and production types,
 * and VersionList holds a list of those. ImpulseVersion reads a build number out of a fixed XML
 * snippet.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Jalmetro.Central.Common
{
    [Serializable()]
    public class VersionList
    {
        private List<VersionInfoEX> _Items = new List<VersionInfoEX>();

        /// <summary>
        /// Each item serializes as a Ver element directly under the list's element.
        /// </summary>
        [XmlElement("Ver")]
        public List<VersionInfoEX> Items
        {
            get { return (_Items); }
            set { _Items = value; }
        }
    }


    [Serializable()]
    public class VersionInfo
    {
        private string _Major = string.Empty;
        private string _Minor = string.Empty;
        private string _Revision = string.Empty;


        public string Major
        {
            get { return (_Major); }
            set { _Major = value; }
        }

        public string Minor
        {
            get { return (_Minor); }
            set { _Minor = value; }
        }

        public string Revision
        {
            get { return (_Revision); }
            set { _Revision = value; }
        }

        public override string ToString()
        {
            // Revision is printed only when present: parts 1, 2, 3 give "1.2.3", and 1, 2 with an
            // empty revision give "1.2".
            string format = (!string.IsNullOrEmpty(_Revision)) ? "{0}.{1}.{2}" : "{0}.{1}";

            return (string.Format(format, _Major, _Minor, _Revision));
        }


        /// <summary>
        /// Replaces the tokens mj, mn and rv in the format, in that order; "mj.mn build rv" with
        /// parts 4, 1, 7 gives "4.1 build 7".
        /// </summary>
        public string ToString(string format)
        {
            string outstring = format;

            outstring = outstring.Replace("mj", _Major);
            outstring = outstring.Replace("mn", _Minor);
            outstring = outstring.Replace("rv", _Revision);

            return outstring;
        }

        [XmlIgnore]
        public int MajorNumber
        {
            get
            {
                int value = 0;

                // Trailing letters and the characters . , [ ] are trimmed before parsing, so "2b"
                // gives 2 and "3[rc]" gives 3; text that still fails to parse, such as "1-beta"
                // trimmed to "1-", gives 0.
                int.TryParse(_Major.ToLower().TrimEnd(new char[] { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '.', ',', '[', ']' }), out value);

                return (value);
            }
        }

        [XmlIgnore]
        public int MinorNumber
        {
            get
            {
                int value = 0;

                int.TryParse(_Minor.ToLower().TrimEnd(new char[] { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '.', ',', '[', ']' }), out value);

                return (value);
            }
        }

        [XmlIgnore]
        public int RevisionNumber
        {
            get
            {
                int value = 0;

                int.TryParse(_Revision.ToLower().TrimEnd(new char[] { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z', '.', ',', '[', ']' }), out value);

                return (value);
            }
        }

        [XmlIgnore]
        public bool Valid
        {
            // Revision may be empty; only Major and Minor are required.
            get { return (_Major.Length != 0 && _Minor.Length != 0); }
        }

        public static VersionInfo TryParse(string VerString)
        {
            VersionInfo ver = new VersionInfo();
            if (VerString.Length != 0)
            {
                string[] Nums = VerString.Trim().Split('.');
                if (Nums != null)
                {
                    if (Nums.Length > 0) { ver.Major = Nums[0]; }
                    if (Nums.Length > 1) { ver.Minor = Nums[1]; }
                    if (Nums.Length > 2) { ver.Revision = Nums[2]; }
                }
            }

            return (ver);
        }

        /// <summary>
        /// Null sorts below any version. Major, minor and revision are compared as numbers; equal
        /// minor numbers are then compared as text with "[rc]", "[a]" and "[b]" removed.
        /// </summary>
        public static int Comparison(VersionInfo ver1, VersionInfo ver2)
        {
            if ((object)ver1 == null && (object)ver2 == null) { return 0; }
            if ((object)ver1 != null && (object)ver2 == null) { return 1; }
            if ((object)ver1 == null && (object)ver2 != null) { return -1; }

            if (ver1.MajorNumber > ver2.MajorNumber) { return 1; }
            if (ver1.MajorNumber < ver2.MajorNumber) { return -1; }
            if (ver1.MinorNumber > ver2.MinorNumber) { return 1; }
            if (ver1.MinorNumber < ver2.MinorNumber) { return -1; }
            // Reached only when both minor numbers match. "2[rc]" and "2" clean to the same text
            // and fall through to the revision check, while "2a" and "2b" are not cleaned and "2a"
            // sorts first.
            if (CleanVersion(ver1.Minor).CompareTo(CleanVersion(ver2.Minor)) == 1) { return 1; }
            if (CleanVersion(ver1.Minor).CompareTo(CleanVersion(ver2.Minor)) == -1) { return -1; }
            if (ver1.RevisionNumber > ver2.RevisionNumber) { return 1; }
            if (ver1.RevisionNumber < ver2.RevisionNumber) { return -1; }

            return 0;
        }

        public static bool operator <(VersionInfo ver1, VersionInfo ver2)
        {
            return (Comparison(ver1, ver2) < 0);
        }

        public static bool operator >(VersionInfo ver1, VersionInfo ver2)
        {
            return (Comparison(ver1, ver2) > 0);
        }

        public static bool operator ==(VersionInfo ver1, VersionInfo ver2)
        {
            // The object casts keep these checks from calling this operator again, which would
            // recurse without end.
            if ((object)ver1 == null && (object)ver2 == null) { return true; }
            if ((object)ver1 == null || (object)ver2 == null) { return false; }
            return (Comparison(ver1, ver2) == 0);
        }

        public static bool operator !=(VersionInfo ver1, VersionInfo ver2)
        {
            if ((object)ver1 == null && (object)ver2 == null) { return false; }
            if ((object)ver1 == null || (object)ver2 == null) { return true; }
            return !(Comparison(ver1, ver2) == 0);
        }

        public override bool Equals(object obj)
        {
            VersionInfo ver = (obj as VersionInfo);

            // This uses the overloaded ==, which returns true when ver is null, covering objects
            // that are not a VersionInfo.
            if ((VersionInfo)null == ver) { return false; }

            return (this == ver);
        }

        public override int GetHashCode()
        {
            // Versions that compare equal share all three numbers and so share the hash; 1.2.3
            // gives 1 ^ 2 ^ 3 = 0, the same as 0.0.0.
            return (this.MajorNumber ^ this.MinorNumber ^ this.RevisionNumber);
        }



        private static string CleanVersion(string value)
        {
            return value.Replace("[rc]", String.Empty).Replace("[a]", String.Empty).Replace("[b]", String.Empty);
        }
    }


    [Serializable()]
    public class VersionInfoEX : VersionInfo
    {
        /// <summary>
        /// New entries default to Public and Production until set.
        /// </summary>
        private ServerTypes _ServerType = ServerTypes.Public;
        private ProductionTypes _ProductionType = ProductionTypes.Production;

        public ServerTypes ServerType
        {
            get { return (_ServerType); }
            set { _ServerType = value; }
        }

        public ProductionTypes ProductionType
        {
            get { return (_ProductionType); }
            set { _ProductionType = value; }
        }
    }


    public class ImpulseVersion
    {
        public static string BUILD_XML = "<version>975</version>";

        public static int BUILD
        {
            get 
            {
                int ParsedNumber = 0;
                // Stripping "version>", "<" and "/" turns "<version>975</version>" into "975",
                // giving 975; if the text does not reduce to a number, the result is 0.
                int.TryParse(BUILD_XML.Replace("version>", "").Replace("<","").Replace("/",""), out ParsedNumber);

                return ParsedNumber;
            }
        }
    }
}
