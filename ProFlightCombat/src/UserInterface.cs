namespace ProFlightCombat
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms.Integration;
    using Zalvazo;
    using Zalvazo.CustomArgs;
    using Zalvazo.DeviceSeeds;
    using Zalvazo.Interfaces;
    using Zalvazo.Localization;
    using BraveRia.Schema.SD;

    /// <summary>
    /// Represents an application view.
    /// </summary>
    public partial class UserInterface : UserControl, IApplicationView, IShowSeedList
    {
        /// <summary>
        /// Pack URIs that resolve theme dictionaries compiled into the Sd.Branding.Flight assembly.
        /// </summary>
        private static readonly Uri ProFlightOrangeUri = new Uri("pack://application:,,,/Sd.Branding.Flight;Component/Styles/Themes/OrangeProFlightTheme.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri ProSpaceBlueUri = new Uri("pack://application:,,,/Sd.Branding.Flight;Component/Styles/Themes/BlueProSpaceTheme.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri ProFlightBlueUri = new Uri("pack://application:,,,/Sd.Branding.Flight;Component/Styles/Themes/BlueProFlightTheme.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri CalbeliaUri = new Uri("pack://application:,,,/Sd.Branding.Flight;Component/Styles/Themes/CalbeliaTheme.xaml", UriKind.RelativeOrAbsolute);
        private static readonly Uri CalvaraUri = new Uri("pack://application:,,,/Sd.Branding.Flight;Component/Styles/Themes/CalvaraTheme.xaml", UriKind.RelativeOrAbsolute);
        /// <summary>
        /// This value and the two sizes are compile-time constants exposed through read-only
        /// properties, so the host gets a fixed 900 by 675 window.
        /// </summary>
        private const Boolean IsWindowResizeable = false;		// Toggle this to allow window resize.
        private const int FixedWindowWidth = 900;				// Limit the min/max size of the window.
		private const int FixedWindowHeight = 675;				// Limit the min/max size of the window.

        private String m_driverVersion;
        private String m_softwareVersion;
        private UiTheme m_uiTheme;
		
		
		/// <summary>
		/// None is the default value of a UiTheme field, so m_uiTheme reads None until Theme is
		/// first set.
		/// </summary>
		public enum UiTheme
        {
            None,
            ProFlightOrange,
            ProSpaceBlue,
            ProFlightBlue,
            CalbeliaBlue,
            Calvara
		}		

		
        /// <summary>
        /// Initializes a new instance of the UserInterface class.
        /// </summary>
        public UserInterface()
        { InitializeComponent();
          ProfileEditor = w_profileEditor;
        }

        /// <summary>
        /// Generated when the view is initialized from the application.
        /// </summary>
        public event EventHandler ViewInitialized;

        /// <summary>
        /// Generated when the view is uninitialized from the application.
        /// </summary>
        public event EventHandler ViewUninitialized;

        /// <summary>
        /// Generated when the close button is clicked.
        /// </summary>
        public event EventHandler Close_Clicked;

        /// <summary>
        /// Generated when the maximize button is clicked.
        /// </summary>
        public event EventHandler Maximize_Clicked;

        /// <summary>
        /// Generated when the minimize button is clicked.
        /// </summary>
        public event EventHandler Minimize_Clicked;

        /// <summary>
        /// Generated when the show tips button is clicked.
        /// </summary>
        public event EventHandler ShowTips_Clicked;

        /// <summary>
        /// Generated when the download profiles button is clicked.
        /// </summary>
        public event DownloadProfilesEventHandler DownloadProfiles_Clicked;

        /// <summary>
        /// Generated when the download software button is clicked.
        /// </summary>
        public event DownloadSoftwareEventHandler DownloadSoftware_Clicked;

        /// <summary>
        /// Generated when the view manual button is clicked.
        /// </summary>
        public event ViewManualEventHandler ViewManual_Clicked;

        /// <summary>
        /// Generated when the contact us button is clicked.
        /// </summary>
        public event ContactUsEventHandler ContactUs_Clicked;

        /// <summary>
        /// Generated when the programming tab visibility property is changed.
        /// </summary>
        public event EventHandler ProgrammingVisible_Changed;

        /// <summary>
        /// Generated when the software version string is changed.
        /// </summary>
        public event EventHandler SoftwareVersionUpdated;

        /// <summary>
        /// Generated when the driver version string is changed.
        /// </summary>
        public event EventHandler DriverVersionUpdated;

        /// <summary>
        /// Generated when the selection for the page changes.
        /// </summary>
        public event EventHandler Page_SelectionChanged;

        /// <summary>
        /// The user interface theme.
        /// </summary>
        public UiTheme Theme
        {
            get { return m_uiTheme; }

            set
            {
                // None and any undefined enum value fall to the default case and load the Calbelia
                // theme.
                switch (value)
                {
                    case UiTheme.ProFlightOrange:
                        SetTheme(ProFlightOrangeUri);
                        break;
                    case UiTheme.ProFlightBlue:
                        SetTheme(ProFlightBlueUri);
                        break;
                    case UiTheme.ProSpaceBlue:
                        SetTheme(ProSpaceBlueUri);
                        break;
                    case UiTheme.CalbeliaBlue:
                        SetTheme(CalbeliaUri);
                        break;
                    case UiTheme.Calvara:
                        SetTheme(CalvaraUri);
                        break;
                    default:
                        SetTheme(CalbeliaUri);
                        break;
                }

                // The value is stored as given even when the default case ran, so None applies
                // Calbelia resources but Theme still reads None.
                m_uiTheme = value;
            }
        }


        /// <summary>
        /// Gets a value indicating if the window should be resizeable.
        /// </summary>
        public Boolean WindowResizeable
        {
            get { return IsWindowResizeable; }
        }

        /// <summary>
        /// Gets the fixed width of the window.
        /// </summary>
        public int WindowWidth
        {
            get { return FixedWindowWidth; }
        }

        /// <summary>
        /// Gets the fixed height of the window.
        /// </summary>
        public int WindowHeight
        {
            get { return FixedWindowHeight; }
        }

        /// <summary>
        /// Gets or sets the driver version string.
        /// </summary>
        public String DriverVersionString
        {
            get { return m_driverVersion; }

            set
            {
                m_driverVersion = value;
                // Raised on every assignment, even when the value is unchanged. As with the other
                // events here, the EventArgs passed is null.
                DriverVersionUpdated?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Gets or sets the software version string.
        /// </summary>
        public String SoftwareVersionString
        {
            get { return m_softwareVersion; }

            set
            {
                m_softwareVersion = value;
                // Raised on every assignment, even when the value is unchanged.
                SoftwareVersionUpdated?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The list used for showing within the device seed page.
        /// </summary>
        public List<Seed> SeedList { get; set; }

        /// <summary>
        /// Represents a windows forms integration host.
        /// </summary>
        public WindowsFormsHost ProfileEditor { get; set; }

        /// <summary>
        /// Language drop-down list.
        /// </summary>
        public List<System.Globalization.CultureInfo> LanguageList { get; set; }

        /// <summary>
        /// Saves the current top level document.
        /// </summary>
        public static void Save()
        {
            // Writes only when the profile has a file path and unsaved changes. A new, untitled
            // profile is not saved here.
            if ((!String.IsNullOrEmpty(Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.Doc.Title.Path)) &&
                (Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.IsDirty))
            {
                // OnSavingDoc runs before the file write, so its work with the path happens before
                // the file is written.
                Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.OnSavingDoc(Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.Doc.Title.Path);
                Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.Doc.File.Save(Zalvazo.ProfileEditorControl.ProfileDoc.Instance.Profile.Doc.Title.Path);
            }
        }
        public void SetTheme(Uri uriPath)
        {
            ResourceDictionary rdLoader = new ResourceDictionary { Source = uriPath };
            // Merged dictionaries are searched from last to first, so the theme added most
            // recently wins lookups. Earlier theme dictionaries stay merged, and the change is
            // application-wide because it goes to Application.Current.
            Application.Current.Resources.MergedDictionaries.Add(rdLoader);
        }

        /// <summary>
        /// Initialized the application view.
        /// </summary>
        /// <param name="controller">The current controller.</param>
        /// <param name="profile">The current profile.</param>
        public void Initialize(BraveRia.Schema.SD.Controller controller, BraveRia.Schema.SD.Profile profile)
        {
            if (ViewInitialized != null)
            {
                ViewInitialized(this, null);
            }

            // Registers the language-change handler that is removed in Uninitialize. The two calls
            // must stay paired.
            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged_Event);
            // Applies the culture-based theme now, so the first view matches the current language
            // before any language change arrives.
            ApplyLocalization();
        }

        /// <summary>
        /// Uninitializes the application view.
        /// </summary>
        public void Uninitialize()
        {
            if (ViewUninitialized != null)
            {
                ViewUninitialized(this, null);
            }

            Zalvazo.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged_Event);
        }

        /// <summary>
        /// Adds a page to the main tab control at the specified index.
        /// </summary>
        /// <param name="index">The index to add the page at.</param>
        /// <returns>Returns the added tab item.</returns>
        public TabItem AddPage(int index)
        {
            TabItem tiPage = new TabItem();

            //--- keep index within bounds
            if (index < 0)
            { index = 0;
            }

            // Clamps the index to 0 through Items.Count. With 3 pages, index 7 becomes 3 and
            // appends the page, and -2 becomes 0.
            if (index > w_navigation.Items.Count)
            { index = w_navigation.Items.Count;
            }
            //---

            w_navigation.Items.Insert(index, tiPage);

            // The style is looked up only in this control's own Resources. If that key is missing,
            // the result is null and the tab keeps no explicit style.
            tiPage.Style = this.Resources["TabItemStyle1"] as Style;

            return tiPage;
        }

        /// <summary>
        /// Removes the compiler warnings about unused events.
        /// </summary>
        private void RemoveCompilerWarnings()
        {
            // Raises each event without a null check, so this needs every listed event to have a
            // subscriber. It exists so these events count as used.
            ShowTips_Clicked(this, null);
            DownloadProfiles_Clicked(this, null);
            DownloadSoftware_Clicked(this, null);
            ViewManual_Clicked(this, null);
            ContactUs_Clicked(this, null);
            ProgrammingVisible_Changed(this, null);
        }

        /// <summary>
        /// Applies localization to primary 
        /// controls and elements within the user interface.  
        /// </summary>
        private void ApplyLocalization()
        {
            // Only the CalbeliaBlue and Calvara pair is swapped by culture. Other themes,
            // including None, are left as they are, so Theme must be set before Initialize for the
            // swap to happen there.
            if (Theme == UiTheme.CalbeliaBlue || Theme == UiTheme.Calvara)
            {
                // A Japanese UI culture selects Calvara and every other language selects
                // CalbeliaBlue. Assigning Theme merges the dictionary again even when the value
                // does not change.
                if (String.CompareOrdinal(Zalvazo.Localization.Language.GetCulture().TwoLetterISOLanguageName.ToLower(), "ja") == 0)
                {
                    Theme = UiTheme.Calvara;
                }
                else
                {
                    Theme = UiTheme.CalbeliaBlue;
                }
            }
        }

        /// <summary>
        /// Event fired when the Close button is clicked by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Close_Click(object sender, RoutedEventArgs e)
        {
            // Saves before raising Close_Clicked, so a dirty profile is written before the host
            // acts on the close request.
            Save();

            if (Close_Clicked != null)
            {
                Close_Clicked(this, null);
            }
        }

        /// <summary>
        /// Event fired when the Maximize button is clicked by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Maximize_Click(object sender, RoutedEventArgs e)
        {
            if (Maximize_Clicked != null)
            {
                Maximize_Clicked(this, null);
            }
        }

        /// <summary>
        /// Event fired when the Minimize button is clicked by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Minimize_Click(object sender, RoutedEventArgs e)
        {
            if (Minimize_Clicked != null)
            {
                Minimize_Clicked(this, null);
            }
        }

        /// <summary>
        /// Event fired when the language is changed by the user or application.
        /// </summary>
        /// <param name="args">
        /// The arguments passed when the language changes.
        /// </param>
        private void Event_LanguageChanged_Event(NoArgs args)
        {
            // Re-runs the culture-based theme choice whenever the language changes.
            ApplyLocalization();   
        }

        /// <summary>
        /// Fired when the selected tab changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Page_SelectionChanged != null)
            {
                Page_SelectionChanged(this, null);
            }
        }
    }
}
