using System.Globalization;
using System.Threading;
using Xunit;
using Zalvazo.Localization;

namespace Zalvazo.Tests.AppCore
{
    public class LanguageTests
    {
        [Fact]
        public void SavesACultureAndRestoresIt()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Language.SetCulture(new CultureInfo("fr-FR"));
                // The thread culture is changed after saving, so the assertion shows that
                // RestoreLocalization reads the saved culture rather than keeping the current one.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

                Language.RestoreLocalization();

                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
                Zalvazo.Registry.OpenKey(@"Software\Calbelia\Configuration", true).DeleteValue("Locale", false);
            }
        }
    }
}
