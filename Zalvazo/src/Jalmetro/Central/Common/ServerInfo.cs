using System;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace Jalmetro.Central.Common
{
    /// <summary>
    /// This tag is a parameter that is sent to an SDN Service requesting its connection string.
    /// </summary>
    [Serializable()]
    public sealed class ServerInfo
    {
        #region Private Variables

        /// <summary>
        /// Defaults to empty strings, so a default-constructed or partially deserialized instance
        /// never returns null unless null is assigned.
        /// </summary>
        private string _Address = string.Empty;
        private string _Name = string.Empty;

        /// <summary>
        /// Marked XmlIgnore, so this flag is never written to or read from XML. It holds only the
        /// value set at runtime.
        /// </summary>
        [XmlIgnore()]
        public bool PrivateServer;

        #endregion

        #region Class Constructors

        /// <summary>
        /// Basic constructor to create an instance for serealization.
        /// </summary>
        public ServerInfo() { }

        /// <summary>
        /// Constructor for the class that takes the connection string as a parameter.
        /// </summary>
        /// <param name="Address">The address of the server.</param>
        public ServerInfo(string Address)
        {
            // Name stays an empty string when only the address is supplied.
            _Address = Address;
        }


        /// <summary>
        /// Constructor for the class that takes the connection string as a parameter.
        /// </summary>
        /// <param name="Name">Name of the server.</param>
        /// <param name="Address">The address of the server.</param>
        public ServerInfo(string Name, string Address)
        {
            _Name = Name;
            _Address = Address;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Gets or sets the server Name.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        #endregion

    }
}
