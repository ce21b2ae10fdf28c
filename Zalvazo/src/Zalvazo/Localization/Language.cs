using System;

namespace Zalvazo.Localization
{
    /// <summary>
    /// This class is allegedly remarkably similar to a native localization class
    /// that may or may not be found on the Microsoft (tm) website. This class also
    /// allowed us to temporarily use the resources in C# instead of the native because
    /// there were alleged issues with this class not appearing due to project configuration.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Get a string from our resources.
        /// Note: This function is designed specifically to reflect the static call
        /// in the native process to provide a string for a Control component. It is
        /// only labelled GetString() for some docking reason. It is subsequently used
        /// by the native file loading scheme to set the strings of the Icon Context Menu.
        /// </summary>
        /// <param name="reference">string key to lookup resource</param>
        /// <returns>String that was localized by our resource if available</returns>
        public static string GetString(string reference)
        {
            // Looks the key up under the thread's current UI culture, so a culture set by
            // SetCulture takes effect on the next call; the resource manager falls back to the
            // neutral resources when no satellite matches.
            return Pr0fileEditorForms.Localize.ResourceManager.GetString(reference,
                                                                          System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Applies the culture saved in the registry to the calling thread only. Any failure, such
        /// as an unknown culture name, is swallowed and the culture is left as it was.
        /// </summary>
        public static void RestoreLocalization()
        {
            try
            {
                string loc;
                if (GetLocaleSetInRegistry(out loc))
                {
                    // Goes through the saving overload, so the same name is written back to the
                    // registry.
                    SetCulture(new System.Globalization.CultureInfo(loc));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when the Locale value could be read; localization is the empty string
        /// otherwise.
        /// </summary>
        public static bool GetLocaleSetInRegistry(out string localization)
        {
            bool found = false;
            Microsoft.Win32.RegistryKey key = Zalvazo.Registry.OpenKey(@"Software\Calbelia\Configuration", false);
            localization = System.String.Empty;
            if (Zalvazo.Registry.GetString(key, "Locale", ref localization))
            {
                found = true;
            }
            return found;
        }
        
        /// <summary>
        /// Reads the whole value just to report whether it exists.
        /// </summary>
        public static bool IsLocaleSetInRegistry()
        {
            string localization;
            return GetLocaleSetInRegistry(out localization);
        }

        /// <summary>
        /// Search all the directories in our install
        /// to build a list of the supported localizations. This list will be independent
        /// of the active culture.
        /// </summary>
        /// <returns>ReadOnlyCollection of all supported localizations</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<LanguageInfo> SupportedLanguages()
        {
            // Each install subfolder holding at least one satellite assembly counts as a language,
            // and the folder name is used as the culture name.
            System.Collections.Generic.List<LanguageInfo> languages = new System.Collections.Generic.List<LanguageInfo>();

            string[] directories = System.IO.Directory.GetDirectories(
                System.IO.Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location
                    )
                );

            if (directories != null)
            {
                foreach (string directory in directories)
                {
                    bool resource = false;
                    string[] files = System.IO.Directory.GetFiles(directory);

                    if (files != null)
                    {
                        foreach (string file in files)
                        {
                            // Only the file suffix is checked, so one satellite of any assembly is
                            // enough to list the folder.
                            if (file.EndsWith(".resources.dll",
                                 System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                resource = true;
                                break;
                            }
                        }

                        if (resource == true)
                        {
                            try
                            {
                                // A folder whose name is not a valid culture makes this
                                // constructor throw, and that folder is skipped.
                                LanguageInfo language = new LanguageInfo(
                                        System.IO.Path.GetFileName(directory)
                                    );
                                languages.Add(language);
                            }
                            catch
                            {

                            }

                        }
                    }
                }
            }
            
            return new System.Collections.ObjectModel.ReadOnlyCollection<LanguageInfo>(languages);
        }


        /// <summary>
        /// Set the CurrentUICulture to the requested culture. This function is to be used in
        /// the native C# Control form, so we can internally control the localization and will
        /// not need to reboot the system.
        /// </summary>
        /// <param name="culture">CultureInfo to set CurrentUICulture.</param>
        public static void SetCulture(System.Globalization.CultureInfo culture)
        {
            // Null is ignored here, though the two-argument overload has no such check.
            if (culture == null)
            {
                return;
            }
            SetCulture(culture, true);
        }

        /// <summary>
        /// Sets the UI culture for the calling thread only; other threads keep their own culture.
        /// With save true the name is also written to the Locale value. Registry or culture
        /// failures are swallowed.
        /// </summary>
        public static void SetCulture(System.Globalization.CultureInfo culture, bool save)
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                if (save)
                {
                    Microsoft.Win32.RegistryKey userKey = Zalvazo.Registry.OpenKey(@"Software\Calbelia\Configuration", true);
                    userKey.SetValue("Locale", culture.Name,
                        Microsoft.Win32.RegistryValueKind.String);
                    userKey.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Retrieve the CultureInfo for the CurrentUICulture by searching the supported
        /// languages. If one is not found for the set CurrentUICulture, return "en" which
        /// should always be supported.
        /// </summary>
        /// <returns>CultureInfo that is active locally. Should NEVER return null.</returns>
	    public static System.Globalization.CultureInfo GetCulture()
        {
            // We should never fail to open "en"
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en");

            // If the current UI culture has no matching install folder, or the search throws, "en"
            // is returned.
            try
            {
                foreach (LanguageInfo info in SupportedLanguages())
                {
                    // Matching is on the exact name ignoring case, so "en-GB" does not match a
                    // folder named "en".
                    if (System.String.Compare(System.Threading.Thread.CurrentThread.CurrentUICulture.Name,
                        info.Name, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        culture = info;
                        break;
                    }
                }
            }
            catch { }

            return culture;
        }


        public Language()
        {
            
        }
    }
}
