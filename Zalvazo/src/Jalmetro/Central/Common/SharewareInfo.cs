/*
 * Describes a shareware release (availability, version, price, size, last update time, a web page
 * URL and download links), with the version and link list starting as empty objects rather than
 * null.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Jalmetro.Central.Common
{
    [Serializable()]
    public sealed class SharewareInfo
    {
        private bool _Available;
        private VersionInfo _Ver = new VersionInfo();
        private DateTime _LastUpdate;
        private string _WebURL = string.Empty;
        /// <summary>
        /// Each entry is a LinkInfo, so every link carries its own Deleted and Dirty flags.
        /// </summary>
        private List<LinkInfo> _DownloadLinks = new List<LinkInfo>();
        private long _Size;
        private decimal _Price;


        public bool Available
        {
            get { return (_Available); }
            set { _Available = value; }
        }

        /// <summary>
        /// Spot where the downloader can find the new version
        /// </summary>
        public List<LinkInfo> DownloadLinks
        {
            get { return (_DownloadLinks); }
            set { _DownloadLinks = value; }
        }

        public DateTime LastUpdate
        {
            get { return (_LastUpdate); }
            set { _LastUpdate = value; }
        }

        /// <summary>
        /// Held as decimal, so amounts such as 9.99 are kept exactly.
        /// </summary>
        public decimal Price
        {
            get { return (_Price); }
            set { _Price = value; }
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

        public string WebURL
        {
            get { return (_WebURL); }
            set { _WebURL = value; }
        }
    }
}
