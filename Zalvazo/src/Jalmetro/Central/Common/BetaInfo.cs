/*
 * Describes a beta build: whether it is available, the lowest and the listed operating systems,
 * its version, size and last update time, with the version and the list starting as empty objects
 * rather than null.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Jalmetro.Central.Common
{
    [Serializable()]  
    public sealed class BetaInfo
    {
        private bool _Available;
        private string _MinimumOS = string.Empty;
        private List<string> _OperatingSystems = new List<string>();
        private VersionInfo _Ver = new VersionInfo();
        private DateTime _LastUpdate;
        private long _Size;


        public bool Available
        {
            get { return (_Available); }
            set { _Available = value; }
        }

        /// <summary>
        /// The absolute operating system required to access the beta.
        /// </summary>
        public string MinimumOS
        {
            get { return (_MinimumOS); }
            set { _MinimumOS = value; }
        }


        /// <summary>
        /// Each list entry is written as its own OperatingSystem element inside the
        /// OperatingSystems element when serialized with XmlSerializer.
        /// </summary>
        [XmlArrayItem(ElementName = "OperatingSystem")]
        public List<string> OperatingSystems
        {
            get { return (_OperatingSystems); }
            set { _OperatingSystems = value; }
        }


        /// <summary>
        /// Left unset, this stays at DateTime.MinValue.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return (_LastUpdate); }
            set { _LastUpdate = value; }
        }

        public long Size
        {
            get { return (_Size); }
            set { _Size = value; }
        }

        public VersionInfo Ver
        {
            get { return (_Ver); }
            set { _Ver = value; }
        }
    }
}
