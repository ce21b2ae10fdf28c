using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace Jalmetro.Central.Common
{
	#region System Info
	/// <summary>
	/// This tag is a parameter that is sent to an SDN Service describing the users operating system.
	/// </summary>
    [Serializable()]
    public sealed class OperatingSystemInfo
    {
        #region Private Variables

        /// <summary>
        /// All fields default to empty strings, so unset values serialize as empty elements rather
        /// than being omitted.
        /// </summary>
        string _BrowserVersion = string.Empty;
        string _DotNetVersion = string.Empty;
        string _CPU = string.Empty;
        string _GPU = string.Empty;
        string _Memory = string.Empty;
        string _OSVersion = string.Empty;

        string _SDCBuild = string.Empty;
        string _SDCVersion = string.Empty;

        string _ImpulseBuild = string.Empty;
        string _ImpulseVersion = string.Empty;

        #endregion

		/// <summary>
		/// The version of the installed web browser.
		/// </summary>
        public string BrowserVersion
        {
            get { return _BrowserVersion; }
            set { _BrowserVersion = value; }
        }

		/// <summary>
		/// The version of the .NET framework installed.
		/// </summary>
        public string DotNetVersion
        {
            get { return _DotNetVersion; }
            set { _DotNetVersion = value; }
        }

		/// <summary>
		/// Description of the user's CPU.
		/// </summary>
        public string CPU
        {
            get { return _CPU; }
            set { _CPU = value; }
        }

		/// <summary>
		/// Description of the user's video adapter.
		/// </summary>
        public string GPU
        {
            get { return _GPU; }
            set { _GPU = value; }
        }

		/// <summary>
		/// Description of the user's memory.
		/// </summary>
        public string Memory
        {
            get { return _Memory; }
            set { _Memory = value; }
        }

		/// <summary>
		/// The version of the user's operating system.
		/// </summary>
        public string OSVersion
        {
            get { return _OSVersion; }
            set { _OSVersion = value; }
        }

		/// <summary>
		/// The build number of Impulse installed.
		/// </summary>
        [Obsolete("Please use ImpulseBuild")]
        public string SDCBuild
        {
            get { return _SDCBuild; }
            set { _SDCBuild = value; }
        }
        /// <summary>
        /// The version of Impulse installed.
        /// </summary>
        [Obsolete("Please use ImpulseVersion")]
        public string SDCVersion
        {
            get { return _SDCVersion ; }
            set { _SDCVersion  = value; }
        }

        /// <summary>
        /// The build number of Impulse installed.
        /// </summary>
        public string ImpulseBuild
        {
            get { return _ImpulseBuild; }
            set { _ImpulseBuild = value; }
        }
        /// <summary>
        /// The version of Impulse installed.
        /// </summary>
        public string ImpulseVersion
        {
            // Reads and writes _SDCVersion, the same field as SDCVersion, so both properties
            // always carry the same value.
            get { return _SDCVersion; }
            set { _SDCVersion = value; }
        }


    }
	#endregion
    #region NetworksList
    /// <summary>
    /// Stores a list of available servers and the last list revision number.
    /// </summary>
    [Serializable()]
    [XmlRoot("Networks")]
    public sealed class NetworksList
    {
            /// <summary>
            /// Unlike the other revision fields, this one defaults to null. A list that never
            /// received it serializes without a BetaManagerRevision element.
            /// </summary>
            private String _BetaManagerRevision;
            private string _ManagerRevision = string.Empty;
            private List<NetworkInfo> _Items = new List<NetworkInfo>();
            private string _Revision = string.Empty;

        /// <summary>
        /// Marked XmlIgnore, so this flag is runtime-only and is never taken from the XML.
        /// </summary>
        [XmlIgnore()]
        public bool PrivateServer;

        /// <summary>
        /// Gets or sets the enum revision number.
        /// </summary>
        public string BetaManagerRevision
        {
            get { return _BetaManagerRevision; }
            set { _BetaManagerRevision = value; }
        }

        /// <summary>
        /// Gets or sets the enum revision number.
        /// </summary>
        public string ManagerRevision
        {
            get { return _ManagerRevision; }
            set { _ManagerRevision = value; }
        }

        /// <summary>
        /// Gets or sets the item list.
        /// </summary>
        [XmlElement(ElementName = "Network")]
        public List<NetworkInfo> Items
        {
            // XmlElement makes each item a repeated Network element directly under the Networks
            // root, with no wrapper element.
            get { return _Items; }
            set { _Items = value; }
        }

        /// <summary>
        /// Gets or sets the server list revision number.
        /// </summary>
        [XmlAttribute("Revision")]
        public string Revision
        {
            // Serialized as a Revision attribute on the Networks root element, not as a child
            // element.
            get { return _Revision; }
            set { _Revision = value; }
        }

        private string _NetworkIdToFind = String.Empty;
        /// <summary>
        /// Returns the server info for the corresponding server Name.
        /// </summary>
        [XmlIgnore()]
        public NetworkInfo this[string NetworkID]
        {
            // Matches NetworkID case-insensitively and returns the first match, or null when none
            // matches. An item whose NetworkID is null throws NullReferenceException here.
            get
            {
                NetworkInfo NetInfo = null;
                foreach (NetworkInfo n in this.Items)
                {
                    if (n.NetworkID.Equals(NetworkID, StringComparison.OrdinalIgnoreCase))
                    {
                        NetInfo = n;
                        break;
                    }
                }
                return NetInfo;
            }
        }

        /// <summary>
        /// Suited to List.Sort(Comparison). Returns 1 whenever either argument is null. Names are
        /// compared with the culture-sensitive string CompareTo, and a null Name on x throws.
        /// </summary>
        public static int CompareName(NetworkInfo x, NetworkInfo y)
        {
            int SortValue = 1;
            if (x != null && x != null)
            {
                if (y != null && y != null)
                {
                    SortValue = x.Name.CompareTo(y.Name);
                }
            }

            return SortValue;
        }



        /// <summary>
        /// Unlike the indexer, this match is exact and case-sensitive. The target is kept in an
        /// instance field, so concurrent calls on one instance can overwrite each other's target.
        /// </summary>
        public NetworkInfo Find(string networkID)
        {
            _NetworkIdToFind = networkID;
            return _Items.Find(FindNetworkID);
        }

       

        /// <summary>
        /// Predicate for List.Find. It compares against the id stored by Find, so it is only
        /// meaningful inside that call.
        /// </summary>
        private bool FindNetworkID(NetworkInfo Network)
        {
            if (Network.NetworkID == _NetworkIdToFind)
            {
                return true;
            }

            return false;
        }
    }
	#endregion
    #region ModuleInfo
    /// <summary>
    /// Describes a module that belongs to an application.
    /// </summary>
    [Serializable()]
    public sealed class ModuleInfo
    {
        #region Private Members

        /// <summary>
        /// Size and ModuleType default to 0 and LastUpdate to DateTime.MinValue until they are
        /// deserialized or set.
        /// </summary>
        bool _Available;
        long _Size ;
        DateTime _LastUpdate;
        int _ModuleID;
        int _ModuleType;
        string _Name = string.Empty;
        string _Directory = string.Empty;
        string _ShortDescription = string.Empty;
        string _LongDescription = string.Empty;

        List<ShortCutInfo> _ShortCuts = new List<ShortCutInfo>();
        /// <summary>
        /// Ver and Beta start as new instances, so they are never null on a fresh object.
        /// </summary>
        VersionInfo _Ver = new VersionInfo();
        BetaInfo _Beta = new BetaInfo();
        #endregion

        #region Public Properties

        /// <summary>
        /// Is this available?
        /// </summary>
        public bool Available
        {
            get { return _Available; }
            set { _Available = value; }
        }

        /// <summary>
        /// Beta Information
        /// </summary>
        public BetaInfo Beta
        {
            get { return _Beta; }
            set { _Beta = value; }
        }

        /// <summary>
        /// Directory
        /// </summary>
        public string Directory
        {
            get { return _Directory; }
            set { _Directory = value; }
        }

        /// <summary>
        /// The last time this App was updated.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return _LastUpdate; }
            set { _LastUpdate = value; }
        }

        /// <summary>
        /// The long description of the title.
        /// </summary>
        public string LongDescription
        {
            get { return _LongDescription; }
            set { _LongDescription = value; }
        }

        /// <summary>
        /// Module ID
        /// </summary>
        public int ModuleID
        {
            get { return _ModuleID; }
            set { _ModuleID = value; }
        }

        /// <summary>
        /// The type of Module
        /// </summary>
        public int ModuleType
        {
            get { return _ModuleType; }
            set { _ModuleType = value; }
        }

        /// <summary>
        /// The Friendly Name of the Title.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Shortcut Names
        /// </summary>
        public List<ShortCutInfo> ShortCuts
        {
            get { return _ShortCuts; }
            set { _ShortCuts = value; }
        }

        /// <summary>
        /// The short description of the title.
        /// </summary>
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set { _ShortDescription = value; }
        }

        /// <summary>
        /// Size in Bytes
        /// </summary>
        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// This is the release version of this software.
        /// </summary>
        public VersionInfo Ver
        {
            get { return _Ver; }
            set { _Ver = value; }
        }
        #endregion
    }
	#endregion

    #region ApplicationInfo
	/// <summary>
	/// Used by SDN xml file to describe an application.
	/// </summary>
    [Serializable()]
    [XmlRoot("Application")]
    public class ApplicationInfo
    {

		/// <summary>
		/// Allows the user to force this call to use beta, ignoring beta settings and discontinued settings.
		/// </summary>
		[XmlIgnore()]
		public ForceBeta ForceUseBeta;

		/// <summary>
		/// An event that will be called if a custom method of retrieving images is required to display proper images.
		/// </summary>
		[XmlIgnore()]
		public ImageRetrievalOverride ImageOverrideRoutine;

        #region Private Members

        /// <summary>
        /// Lists and nested objects are created up front so they are not null before
        /// deserialization, with the exception of _Languages.
        /// </summary>
        private bool _ActivationEnabled;
        private int _ActivationID;
        private string _ActivationPath = string.Empty;
        private string _ApplicationID = string.Empty;
        private long _ApplicationNetworkID;
        private bool _Available;
        private bool _CMPEnabled;
        private BetaInfo _Beta = new BetaInfo();
        private string _CLR = string.Empty;
        /// <summary>
        /// Files are deleted by default; the XML has to set DeleteFiles to false to keep them.
        /// </summary>
        private bool _DeleteFiles = true;
        private string _DefaultLanguage = "English";
        private DateTime _DiscontinuedDate;
        /// <summary>
        /// The large default makes titles with no explicit DisplayOrder sort after those that have
        /// one.
        /// </summary>
        private int _DisplayOrder = 99999;
        private string _Executable = string.Empty;
        private string _ExecutableParams = string.Empty;
        private bool _Featured;
        private string _FeaturedDescription = string.Empty;
        private bool _FirstUseInstall;
        private bool _FullDownloadAvailable = true;
        private bool _ForceFullDownload;
        private string _ForumUrl = string.Empty;
        private string _GroupName = string.Empty;
        private string _Icon = string.Empty;
        private string _InstallDir = string.Empty;
        private string _IRCChannel = "#jalmetro";
        private bool _IsLocalized;
        /// <summary>
        /// Not initialized, unlike the other lists. Languages returns null unless the XML supplies
        /// it or it is assigned.
        /// </summary>
        private List<string> _Languages;
        private DateTime _LastUpdate;
        private string _LongDescription = string.Empty;
        private string _MinimumLogicVersion = string.Empty;
        private string _MinimumOS = string.Empty;
        private List<ModuleInfo> _Modules = new List<ModuleInfo>();
        private string _Name = string.Empty;
        private string _NetworkID = string.Empty;
        private NetworkInfo _NetworkOverride;
        private List<string> _OperatingSystems = new List<string>();
        private List<string> _ParentApplications = new List<string>();
        private bool _HideParentIfInstalled;
        private decimal _Price;
        private ProductInfo _Product = new ProductInfo();
        /// <summary>
        /// A title whose XML has no ProductTypeID is treated as Enhanced.
        /// </summary>
        private ProductTypes _ProductType = ProductTypes.Enhanced;
        private string _PurchaseURL = string.Empty;
        private string _RegistrationKey = string.Empty;
        private bool _RemoveInitialBeta;
        private bool _RemoveInitialProduction;
        private bool _RequiresAdminRights;
        private string _Runtime = string.Empty;
        private long _Size;
        private long _SDCSize;
        private bool _SendSerialToClient;
        private string _SetupExecutable = string.Empty;
        private string _SetupExecutableParams = string.Empty;
        private bool _ShowEulaOnInstall = false;
        private bool _ShowEulaOnUpdate = false;
        private SharewareInfo _Shareware = new SharewareInfo();
        private List<ShortCutInfo> _ShortCuts = new List<ShortCutInfo>();
        private string _ShortDescription = string.Empty;
        private string _ShortName = string.Empty;
        private bool _StandAlone;
        private string _StartMenu = string.Empty;
        private string _StartupLocation = string.Empty;
        private string _StoreProductID = string.Empty;
        private bool _SupportsInstallParam;
        private string _ThemesURL = string.Empty;
        private bool _UninstallChildrenOnUninstall;
        private bool _UninstallParentsOnUninstall;
        private bool _UpdatesEnabled = true;
        private UpdateTypes _UpdateMethod;
        private bool _UseGroupNameAsLabel;
        private VersionInfo _Ver = new VersionInfo();
        private string _WebURL = string.Empty;
        private bool _X64Required;

        private int _ModerationAppID;
        private int _ModerationAppNetworkID;

        #endregion

        #region Enumerations
        /// <summary>
        /// User to force an application to use or not use beta, ignoring beta status.
        /// </summary>
        public enum ForceBeta
        {
            /// <summary>
            /// Use the users preferences set for use Beta or not.
            /// </summary>
            NotSpecified=0,
            /// <summary>
            /// Force the use of the Beta of the product, ignoring the users preferences for use of Production and Beta.
            /// </summary>
            ForceUseBeta=1,
            /// <summary>
            /// Force the use of the Production, ignoring the users preferences for use of Production and Beta.
            /// </summary>
            ForceUseProduction=2,
        };

        /// <summary>
        /// Event to call if the product needs to select a new image to use sometimes
        /// needed for licensing purposes.
        /// </summary>
        public delegate System.Drawing.Bitmap ImageRetrievalOverride(ApplicationInfo AppInfo, object DockShortcutData);

		#endregion

		/// <summary>
		/// enum for the two types of updates.
		/// </summary>
		public enum UpdateTypes
		{
			/// <summary>
			/// Normal update consisting of a web page or an MSI and a download that is treated as a full install.
			/// </summary>
			[System.Xml.Serialization.XmlEnum("0")]
				Standard=0,

			/// <summary>
			/// Real Time Patch or RTP. 
			/// </summary>
			[System.Xml.Serialization.XmlEnum("1")]
				RTPatch=1,

		}


        #region Public Properties

        /// <summary>
        /// Enables the retrieval of the Licensing Serial number of the installed copy.
        /// </summary>
        /// <example>
        /// The user can choose to permit extraction of the Licensing Serial number which is used
        /// by some games to provide updates and base mod directories for content.
        /// </example>
        public bool ActivationEnabled
        {
            get { return _ActivationEnabled; }
            set { _ActivationEnabled = value; }
        }

        /// <summary>
        /// Unique Identifier for the Software.
        /// </summary>
        [XmlElement(ElementName = "ID")]
        public int ActivationID
        {
            // Serialized under the element name "ID", not "ActivationID".
            get { return _ActivationID; }
            set { _ActivationID = value; }
        }


    
    
    
        public int ModerationAppID
        {
            get { return _ModerationAppID; }
            set { _ModerationAppID = value; }
        }

        public int ModerationAppNetworkID
        {
            get { return _ModerationAppNetworkID; }
            set { _ModerationAppNetworkID = value; }
        }


    
    
        /// <summary>
        /// The full path to the execuable.
        /// </summary>
        public string ActivationPath
        {
            get { return _ActivationPath; }
            set { _ActivationPath = value; }
        }

        /// <summary>
        /// The app's unique identification ID.<br/>
        /// Note: This must be unique across the system and must ONLY CONTAIN 
        /// alphanumeric characters and can NOT contain dashes or spaces.
        /// </summary>
        public string ApplicationID
        {
            get { return _ApplicationID; }
            set { _ApplicationID = value; }
        }

        /// <summary>
        /// The Network ID For the Products Store where this title is being hosted.
        /// </summary>
        public long ApplicationNetworkID
        {
            get { return _ApplicationNetworkID; }
            set { _ApplicationNetworkID = value; }
        }

        /// <summary>
        /// Tells if the product is in production, 
        /// and if it's available for download via a product page or SDN installation.
        /// </summary>
        public bool Available
        {
            get { return _Available; }
            set { _Available = value; }
        }

        /// <summary>
        /// Beta Version Information
        /// </summary>
        public BetaInfo Beta
        {
            get { return _Beta; }
            set { _Beta = value; }
        }

        /// <summary>
        /// In what CLR was this program built.
        /// </summary>
        public string CLR
        {
            get { return _CLR; }
            set { _CLR = value; }
        }

        /// <summary>
        /// In the installation process will delete non-user files.
        /// </summary>
        public bool DeleteFiles
        {
            get { return _DeleteFiles; }
            set { _DeleteFiles = value; }
        }

        /// <summary>
        /// Default language.
        /// </summary>
        public string DefaultLanguage
        {
            get { return _DefaultLanguage; }
            set { _DefaultLanguage = value; }
        }

        /// <summary>
        /// The order in which the item should display.
        /// </summary>
        public int DisplayOrder
        {
            get { return _DisplayOrder; }
            set { _DisplayOrder = value; }
        }

        /// <summary>
        /// This is a kill-switch for a particular logic engine. 
        /// </summary>
        [XmlElement(ElementName = "Discontinued")]
        public DateTime DiscontinuedDate
        {
            // Serialized as the element "Discontinued". If that element is absent, the value stays
            // DateTime.MinValue.
            get { return _DiscontinuedDate; }
            set { _DiscontinuedDate = value; }
        }

        /// <summary>
        /// Where the program runs from.
        /// </summary>
        public string Executable
        {
            get { return _Executable; }
            set { _Executable = value; }
        }

        /// <summary>
        /// Additional command line paramets for the executable.
        /// </summary>
        public string ExecutableParams
        {
            get { return _ExecutableParams; }
            set { _ExecutableParams = value; }
        }

        /// <summary>
        /// Allows some content or information to be featured to the user.
        /// </summary>
        public bool Featured
        {
            get { return _Featured; }
            set { _Featured = value; }
        }

        /// <summary>
        /// Description shown for featured content.
        /// </summary>
        public string FeaturedDescription
        {
            get { return _FeaturedDescription; }
            set { _FeaturedDescription = value; }
        }

        /// <summary>
        /// Install this title on first use.
        /// </summary>
        public bool FirstUseInstall
        {
            get { return _FirstUseInstall; }
            set { _FirstUseInstall = value; }
        }
        /// <summary>
        /// Full Updates Available
        /// </summary>
        public bool FullDownloadAvailable
        {
            get { return _FullDownloadAvailable; }
            set { _FullDownloadAvailable = value; }
        }

        /// <summary>
        /// Forces the List onlly full Downloads
        /// </summary>
        public bool ForceFullDownload
        {
            get { return _ForceFullDownload; }
            set { _ForceFullDownload = value; }
        }

        /// <summary>
        /// URL to people talking about the product.
        /// </summary>
        public string ForumURL
        {
            get { return _ForumUrl; }
            set { _ForumUrl = value; }
        }
        /// <summary>
        /// Allows applications to be grouped.
        /// </summary>
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }


        /// <summary>
        /// If set to true, will use the group name as a label instead of a dropdown from the Dock App
        /// </summary>
        public bool UseGroupNameAsLabel
        {
            get { return _UseGroupNameAsLabel; }
            set { _UseGroupNameAsLabel = value; }
        }


        /// <summary>
        /// The absolute path to the icon if the title has one.
        /// </summary>
        public string Icon
        {
            get { return _Icon; }
            set { _Icon = value; }
        }

        /// <summary>
        /// Where the program should install it's files by default.
        /// </summary>
        public string InstallDir
        {
            get { return _InstallDir; }
            set { _InstallDir = value; }
        }

        /// <summary>
        /// Internet Chat Channel to use.
        /// </summary>
        public string IRCChannel
        {
            get { return _IRCChannel; }
            set { _IRCChannel = value; }
        }

        /// <summary>
        /// Tells Impulse if a product is localized.
        /// </summary>
        public bool IsLocalized
        {
            get { return _IsLocalized; }
            set { _IsLocalized = value; }
        }
        /// <summary>
        /// List of available languages.
        /// </summary>
        [XmlArrayItem(ElementName = "Language", Type = typeof(string))]
        public List<string> Languages
        {
            get { return _Languages; }
            set { _Languages = value; }
        }

        /// <summary>
        /// The last time this App was updated.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return _LastUpdate; }
            set { _LastUpdate = value; }
        }

        /// <summary>
        /// The long description of the title.
        /// </summary>
        public string LongDescription
        {
            get { return _LongDescription; }
            set { _LongDescription = value; }
        }

        /// <summary>
        /// What is the minimum logic version required to update this app.
        /// </summary>
        public string MinimumLogicVersion
        {
            get { return _MinimumLogicVersion; }
            set { _MinimumLogicVersion = value; }
        }

        /// <summary>
        /// What is the oldest safe operating system for this title to run on.
        /// </summary>
        /// <remarks>
        /// It is assumed that the operatings systems will evolve so this value is used to prompt the user
        /// that the title they are running their operating system on is considered unsafe.
        /// </remarks>
        public string MinimumOS
        {
            get { return _MinimumOS; }
            set { _MinimumOS = value; }
        }

        /// <summary>
        /// Duplicate tag to allow loading/saving a module list isolated to the XML
        /// </summary>
        [XmlArrayItem(ElementName = "Module")]
        public List<ModuleInfo> Modules
        {
            get { return _Modules; }
            set { _Modules = value; }
        }

        /// <summary>
        /// The Friendly Name of the Title.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Information about the title.
        /// </summary>
        public ProductInfo Product
        {
            get { return _Product; }
            set { _Product = value; }
        }

        /// <summary>
        /// Set up program if embedded withing zip.
        /// </summary>
        public string SetupExecutable
        {
            get { return _SetupExecutable; }
            set { _SetupExecutable = value; }
        }
        /// <summary>
        /// Additional command line paramets for the setup executable.
        /// </summary>
        public string SetupExecutableParams
        {
            get { return _SetupExecutableParams; }
            set { _SetupExecutableParams = value; }
        }
        /// <summary>
        /// Short Name of this title.
        /// </summary>
        /// <remarks>
        /// When a name change occurs in a title, the new title should list the 
        /// one just prior in this item. This makes it possible for Impulse: Central
        /// to find the title when it uninstalls.
        /// </remarks>
        public string ShortName
        {
            get { return _ShortName ; }
            set { _ShortName  = value; }
        }


        /// <summary>
        /// The NetworkID for this product
        /// </summary>
        public string NetworkID
        {
            get { return _NetworkID; }
            // Always stores the value in lower case, so later comparisons with lower-case ids
            // match. Assigning null throws NullReferenceException.
            set { _NetworkID = value.ToLower(); }
        }

        private string _NetworkDisplayOverride = String.Empty;
        /// <summary>
        /// The NetworkID for this product
        /// </summary>
        public string NetworkDisplayOverride
        {
            // The getter rewrites the stored value, mapping "mycolors" to "odnt". This happens
            // either when the override itself is "mycolors" or when it does not already equal
            // "mycolors" and NetworkID is "mycolors". Because the mapping is stored, serializing
            // after a read writes "odnt".
            get 
            {
                // We have to force this here because they mucked it up in several places SDN
                if (_NetworkDisplayOverride == "mycolors") _NetworkDisplayOverride = "odnt";
                
                else if (_NetworkID == "mycolors") _NetworkDisplayOverride = "odnt";

                return _NetworkDisplayOverride; 
            }
            set { _NetworkDisplayOverride = value; }
        }

        [XmlIgnore()]
        public string EffectiveNetworkID 
        {
            get
            {
                // Goes through the property rather than the field so the "mycolors" mapping is
                // applied first. If no override results, it returns the lower-cased NetworkID.
                if (NetworkDisplayOverride != "")
                {
                    return _NetworkDisplayOverride;
                }
                else
                {
                    return _NetworkID;
                }
            }
        }



        [XmlIgnore()]
        public NetworkInfo NetworkOverride
        {
            get { return _NetworkOverride; }
            set { _NetworkOverride = value; }
        }

        /// <summary>
        /// List of compatible operating systems.
        /// </summary>
        [XmlArrayItem(ElementName = "OperatingSystem", Type = typeof(string))]
        public List<string> OperatingSystems
        {
            get { return _OperatingSystems; }
            set { _OperatingSystems = value; }
        }

        /// <summary>
        /// List of parent applications.
        /// </summary>
        /// <remarks>
        /// If this item should not be displayed, but it's parent should; the ID of the parent title should be listed here.
        /// Multiple titles can be specified for things like standalone utilities and applications.
        /// </remarks>
        [XmlArrayItem(ElementName = "AppID", Type = typeof(string))]
        public List<string> ParentApplications
        {
            get { return _ParentApplications; }
            set { _ParentApplications = value; }
        }

        /// <summary>
        /// Should just display the parent in the dock.
        /// </summary>
        public bool HideParentIfInstalled
        {
            get { return _HideParentIfInstalled; }
            set { _HideParentIfInstalled = value; }
        }

        /// <summary>
        /// Current pricing for this title.
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }

        /// <summary>
        /// Version of product to display.
        /// </summary>
        [XmlElement(ElementName = "ProductTypeID")]
        public ProductTypes ProductType
        {
            get { return _ProductType; }
            set { _ProductType = value; }
        }

        /// <summary>
        /// URL to purchase/upgrade path.
        /// </summary>
        public string PurchaseURL
        {
            get { return _PurchaseURL; }
            set { _PurchaseURL = value; }
        }

        /// <summary>
        /// The RegistrationKey of the installed copy.
        /// </summary>
        public string RegistrationKey
        {
            get { return _RegistrationKey; }
            set { _RegistrationKey = value; }
        }

        /// <summary>
        /// Should the title uninstall the beta version if the production is ever installed. should not check the registry.
        /// </summary>
        /// <remarks>
        /// This is useful for programs which allow both beta and production titles.
        /// </remarks>
        public bool RemoveInitialBeta
        {
            get { return _RemoveInitialBeta; }
            set { _RemoveInitialBeta = value; }
        }

        /// <summary>
        /// Should the title uninstall the production version if the beta version is ever installed. should not check the registry.
        /// </summary>
        /// <remarks>
        /// This is useful for programs which allow both beta and production titles.
        /// </remarks>
        [XmlElement("RemoveInitialProduction")]
        public bool RemoveInitialPreproduction
        {
            // The property name differs from its XML element; the element is
            // RemoveInitialProduction.
            get { return _RemoveInitialProduction; }
            set { _RemoveInitialProduction = value; }
        }

        /// <summary>
        /// Does a user have to have admin rights to update this title.
        /// </summary>
        public bool RequiresAdminRights
        {
            get { return _RequiresAdminRights; }
            set { _RequiresAdminRights = value; }
        }

        /// <summary>
        /// The framework type required by the title.
        /// </summary>
        /// <remarks>
        /// This controls where the title can be updated.
        /// </remarks>
        public string Runtime
        {
            get { return _Runtime; }
            set { _Runtime = value; }
        }

        /// <summary>
        /// Should the server send the serial to the client.
        /// </summary>
        public bool SendSerialToClient
        {
            get { return _SendSerialToClient; }
            set { _SendSerialToClient = value; }
        }

        /// <summary>
        /// The total size of all files needed in the latest full write of this title.
        /// </summary>
        /// <remarks>
        /// This is computed by the logic when this item is saved + the size of the uncomrpessed version file (about 900 bytes).
        /// In the future there are plans to extend this to hold more file versions.
        /// </remarks>
        public long Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// Shareware information about the title.
        /// </summary>
        public SharewareInfo Shareware
        {
            get { return _Shareware; }
            set { _Shareware = value; }
        }

        /// <summary>
        /// List of shortcuts for this title.
        /// </summary>
        /// <remarks>
        /// SDC should be capable of re-establishing many common shortcuts to a product.
        /// We'll have to see if the logic supports this well.
        /// </remarks>
        [XmlArrayItem(ElementName = "Shortcut", Type = typeof(ShortCutInfo))]
        public List<ShortCutInfo> Shortcuts
        {
            get { return _ShortCuts; }
            set { _ShortCuts = value; }
        }

        /// <summary>
        /// The short description of the title.
        /// </summary>
        public string ShortDescription
        {
            get { return _ShortDescription; }
            set { _ShortDescription = value; }
        }

        /// <summary>
        /// Is this title standalone.
        /// </summary>
        public bool StandAlone
        {
            get { return _StandAlone; }
            set { _StandAlone = value; }
        }

        /// <summary>
        /// Store the start menu location the program should be installed into.
        /// </summary>
        public string StartMenu
        {
            get { return _StartMenu; }
            set { _StartMenu = value; }
        }

        /// <summary>
        /// Required ARG used to launch program on Windows startup.
        /// </summary>
        public string StartupLocation
        {
            get { return _StartupLocation; }
            set { _StartupLocation = value; }
        }


        /// <summary>
        /// The associated product ID for this title.
        /// </summary>
        public string StoreProductID
        {
            get { return _StoreProductID; }
            set { _StoreProductID = value; }
        }

        /// <summary>
        /// Title can be started and installed from a desired folder.
        /// </summary>
        [XmlElement("InstallParm")]
        public bool SupportsInstallParam
        {
            // The XML element is spelled "InstallParm" and must stay that way to read existing
            // files.
            get { return _SupportsInstallParam; }
            set { _SupportsInstallParam = value; }
        }

        /// <summary>
        /// The URL to the Skinz page of the application.
        /// </summary>
        public string ThemesURL
        {
            get { return _ThemesURL; }
            set { _ThemesURL = value; }
        }

        /// <summary>
		/// Defines if the titles updates are enabled.
		/// </summary>	
        public bool UpdatesEnabled
        {
            get { return _UpdatesEnabled; }
            set { _UpdatesEnabled = value; }
        }

        /// <summary>
        /// This is the release version of this software.
        /// </summary>
        public VersionInfo Ver
        {
            get { return _Ver; }
            set { _Ver = value; }
        }

        /// <summary>
		/// Gets the current version of the application or module.
		/// </summary>
		[XmlIgnore()]
		public VersionInfo VersionCurrent
		{
			get
			{
                // The production Ver is used when the user has betas off, when no beta is
                // available, or when the beta is older and production is available. Otherwise the
                // beta wins, including when the two versions are equal. For example, a beta of 2.1
                // against an available production of 2.0 returns 2.1.
                if (UserHasEnabledBetasForThisApplication == false) return this.Ver;
                if (this.Beta.Available == false) return this.Ver;
                if (Beta.Ver < Ver && this.Available == true) return this.Ver;

				return this.Beta.Ver; 
            }
		}


        [XmlIgnore()]
        public List<string> OperatingSystemsCurrent
        {
            get
            {
                // Applies the same choice as VersionCurrent, but returns a copy so callers cannot
                // change the stored lists.
                if (UserHasEnabledBetasForThisApplication == false) return new List<string>(this._OperatingSystems); ;
                if (this.Beta.Available == false) return new List<string>(this._OperatingSystems); ;
                if (Beta.Ver < Ver && this.Available == true) return new List<string>(this._OperatingSystems); ;

                return new List<string>(this.Beta.OperatingSystems);
            }
        }

        /// <summary>
        /// URL to primary source's web site.
        /// </summary>
        public string WebURL
        {
            get { return _WebURL; }
            set { _WebURL = value; }
        }
        /// <summary>
        /// X64 Only
        /// </summary>
        public bool X64Required
        {
            get { return _X64Required; }
            set { _X64Required = value; }
        }

        /// <summary>
        /// The total size of SDC download file for this title.
        /// </summary>
        public long SDCSize
        {
            get { return _SDCSize; }
            set { _SDCSize = value; }
        }


        /// <summary>
        /// Specifies if the beta file set should be used for all aspects of the product.
        /// </summary>
        /// <example>
        /// if (App.UseBeta ==true)
        /// {
        ///   UpdateThisFileHere(App.Beta);
        /// }
        /// else
        /// {
        ///   UpdateThisFileHere(App);
        /// }
        /// </example>
        [XmlIgnore()]
        public bool UseBeta
        {
            get
            {
                // A forced choice takes precedence over user settings and availability. Only
                // NotSpecified falls through to the rules below.
                if (ForceUseBeta == ForceBeta.ForceUseBeta) return true;
                if (ForceUseBeta == ForceBeta.ForceUseProduction) return false;

                if (UserHasEnabledBetasForThisApplication ==false) return false;
                if (_Beta.Available == false) return false;
                // Mirrors VersionCurrent, so UseBeta and VersionCurrent always agree when nothing
                // is forced.
                if (Ver > _Beta.Ver && Available == true) return false;

                return true;
            }
        }

        /// <summary>
        /// If the application is ever uninstalled, should any children also be uninstalled.
        /// </summary>
        public bool UninstallChildrenOnUninstall
        {
            get { return _UninstallChildrenOnUninstall; }
            set { _UninstallChildrenOnUninstall = value; }
        }

        /// <summary>
        /// If the application is ever uninstalled, should the parents also be uninstalled.
        /// </summary>
        public bool UninstallParentsOnUninstall
        {
            get { return _UninstallParentsOnUninstall; }
            set { _UninstallParentsOnUninstall = value; }
        }

        /// <summary>
        /// Specification for how the update should be handled.
        /// </summary>
        /// <remarks>
        /// This allows a download to be treated as any combination of full patch or RTP.
        /// </remarks>
        public UpdateTypes UpdateMethod
        {
            get { return _UpdateMethod; }
            set { _UpdateMethod = value; }
        }

        /// <summary>
        /// Does the program ever use beta files.
        /// </summary>
        private bool UserHasEnabledBetasForThisApplication
        {
            get
            {
                // remove beta versions of Impulse if the user opts out.  However, still allow
                // beta modules for this to install, but only when they specifically acquire them
                // as an update or first install of the beta app.
                if (this.ApplicationID.ToLower().Contains("impulse_")) return Settings.AllowBetaVersionsOfImpulse;

                return Security.Validator.UseBetaVersion;

            }
        }

        /// <summary>
        /// Prints out a string explaning which edition will be downloaded.
        /// </summary>
        [XmlIgnore()]
        public string UseBetaString
        {
            get
            {
                if (UseBeta) return "Beta";
                else return "Production";
            }
        }

        /// <summary>
        /// Should the CMP be used.
        /// </summary>
        public bool CMPEnabled
        {
            get { return _CMPEnabled; }
            set { _CMPEnabled = value; }
        }

        #endregion



        public ApplicationInfo Clone()
        {
            ApplicationInfo App = new ApplicationInfo();

            // Fills a fresh instance through PropertyHelper. Fields that have no public property,
            // such as the private members without accessors, are not set by this call.
            Utils.PropertyHelper.CopyClassPublicProperties(this, App);

            return App;
        }

        private object _DockShortcutData;
        [XmlIgnore()]
        public object DockShortcutData
        {
            get { return _DockShortcutData; }
            set { _DockShortcutData = value; }
        }

        private bool _IsUserShortcut;
        [XmlIgnore()]
        public bool IsUserShortcut
        {
            get { return _IsUserShortcut; }
            set { _IsUserShortcut = value; }
        }

        /// <summary>
        /// Sets whether or not an EULA should be presented to the user during installation
        /// </summary>
        public bool ShowEulaOnInstall
        {
            get { return _ShowEulaOnInstall; }
            set { _ShowEulaOnInstall = value; }
        }

        /// <summary>
        /// Sets whether or not an EULA should be presented to the user during installation of an update
        /// </summary>
        public bool ShowEulaOnUpdate
        {
            get { return _ShowEulaOnUpdate; }
            set { _ShowEulaOnUpdate = value; }
        }

    }
	#endregion

    #region UserShortcut
    /// <summary>
    /// This class is used to store user defined shortcuts to be added to the Dock with other
    /// SDN defined shortcuts.
    /// This shortcuts are only runtime and are lost once program is closed.
    /// </summary>
    [Serializable()]
    public sealed class UserShortcut
    {
        #region Private Members

        /// <summary>
        /// These user shortcuts carry only a name, path and arguments. Empty strings mean not set.
        /// </summary>
        private string _Name = string.Empty;
        private string _Path = string.Empty;
        private string _Arguments = string.Empty;
        #endregion
        #region Public Properties
        /// <summary>
        /// Name of the Shortcut.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Complete path to the file (EXE or BAT)
        /// </summary>
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }
        /// <summary>
        /// Command line arguments passed to the executable or batch file to run.
        /// </summary>
        public string Arguments
        {
            get { return _Arguments; }
            set { _Arguments = value; }
        }
        #endregion
    }
    #endregion

    #region ServersList
    /// <summary>
    /// Stores a list of available servers and the last list revision number.
    /// </summary>
    [Serializable()]
    [XmlRoot("Servers")]
    public sealed class ServersList : ICloneable
    {
        #region Variables

        int _Revision = 0;
        /// <summary>
        /// Marked XmlIgnore, so this flag is runtime-only; Clone copies it explicitly.
        /// </summary>
        [XmlIgnore()]
        public bool PrivateServer;

        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the server list revision number.
        /// </summary>
        [XmlAttribute("Revision")]
        public int Revision
        {
            get { return this._Revision; }
            set { this._Revision = value; }
        }

        /// <summary>
        /// Gets or sets the item list.
        /// </summary>
        [XmlElement("Server", typeof(ServerInfo))]
        public List<ServerInfo> Items
        {
            // XmlElement with the ServerInfo type writes each item as a Server element directly
            // under the Servers root.
            get { return this._Items; }
            set { this._Items = value; }
        }
        private List<ServerInfo> _Items = new List<ServerInfo>();
        /// <summary>
        /// Returns the server info for the corresponding server Name.
        /// </summary>
        [XmlIgnore()]
        public ServerInfo this[string ServerName]
        {
            get
            {
                ServerInfo si = null;
                foreach (ServerInfo s in this.Items)
                {
                    // Matches server names exactly and case-sensitively, unlike the NetworksList
                    // indexer, and returns null when nothing matches.
                    if (s.Name == ServerName)
                    {
                        si = s;
                        break;
                    }
                }
                return si;
            }
        }
        #endregion
        /// <summary>
        /// Copy method instead of using reflection
        /// </summary>
        public object Clone()
        {
            // A copy built by hand. Each ServerInfo becomes a new instance, so changing a copied
            // item does not affect the original.
            ServersList copy = new ServersList();
            copy.Revision = this._Revision;
            copy.PrivateServer = this.PrivateServer;
            if (this._Items == null)
            {
                // A null item list stays null in the copy instead of becoming an empty list.
                copy.Items = null;
                return copy;
            }
            foreach (ServerInfo s in this._Items)
            {
                if (s == null)
                {
                    // Null entries are kept at their positions so the copy's indexes match the
                    // original's.
                    copy.Items.Add(null);
                    continue;
                }
                // The constructor copies Name and Address; PrivateServer is not a constructor
                // argument, so it is copied on the next line.
                ServerInfo si = new ServerInfo(s.Name, s.Address);
                si.PrivateServer = s.PrivateServer;
                copy.Items.Add(si);
            }
            return copy;
        }

    }
	#endregion
}
