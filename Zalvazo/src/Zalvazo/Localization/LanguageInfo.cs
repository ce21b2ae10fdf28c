using System.Globalization;

namespace Zalvazo.Localization
{
    /// <summary>
    /// A language the install holds resources for, named by its culture folder.
    /// </summary>
    public class LanguageInfo : CultureInfo
    {
        public LanguageInfo(string name) : base(name)
        {
        }
    }
}
