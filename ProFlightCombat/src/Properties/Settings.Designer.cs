namespace ProFlightCombat.Properties
{
    using System.CodeDom.Compiler;
    using System.Configuration;

    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// A an instance of the applications settings.
        /// </summary>
        private static Settings defaultInstance = ((Settings) (Synchronized(new Settings())));

        /// <summary>
        /// Gets the default settings for the application.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }
}
