/*
 * Exercises helpers from the Jalmetro library against real resources: an XML settings file in the
 * temp folder, file-type keys in the current user's registry, command-line parsing, and thumbnail
 * sizing. The XML test writes, saves, reopens and reads back a value, and expects a backup beside
 * the file. The association tests save keys under the current user's classes and remove them
 * afterwards. The parser tests set up entries first and then call Parse.
 */
using System.IO;
using Jalmetro;
using Jalmetro.CommandLine;
using Jalmetro.Shell;
using Xunit;

namespace Zalvazo.Tests.Foundation
{
    using File = System.IO.File;
    public class JalmetroTests
    {
        [Fact]
        public void XmlManagerSetsAValueByPathAndReadsItBackAfterSave()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Settings><Language>en-US</Language></Settings>");
            using (XmlManager xml = new XmlManager(file))
            {
                // The path names elements from the root down, separated by slashes.
                xml.SetNodeValue("Settings/Language", "de-DE");
                xml.SaveSettings();
            }
            using (XmlManager xml = new XmlManager(file))
                Assert.Equal("de-DE", xml.GetSettingNode("Settings/Language"));
            // Saving leaves a copy with a ".backup" suffix beside the file.
            Assert.True(File.Exists(file + ".backup"));
        }

        [Fact]
        public void FileAssociationOfTheCurrentUserSavesItsClassVerbAndExtension()
        {
            FileAssociation association = new FileAssociation(BaseRegistryKeys.CurrentUser, "Zalvazo.TestProfile", false);
            association.DefaultIcon = "editor.exe,0";
            association.AddVerb("open", "editor.exe \"%1\"", "Open");
            association.AddExtension(".pr0test", string.Empty);
            association.Save();

            // A second association built with true reads back the DefaultIcon that Save wrote.
            Assert.Equal("editor.exe,0", new FileAssociation(BaseRegistryKeys.CurrentUser, "Zalvazo.TestProfile", true).DefaultIcon);
            using (Microsoft.Win32.RegistryKey classes = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Classes"))
            {
                // The class key holds the verb's command under shell\open\command, and the
                // extension key's default value names the class.
                Assert.Equal("editor.exe \"%1\"", classes.OpenSubKey(@"Zalvazo.TestProfile\shell\open\command").GetValue(""));
                Assert.Equal("Zalvazo.TestProfile", classes.OpenSubKey(".pr0test").GetValue(""));
            }
            // Removes the test keys again; it runs only when the asserts above pass.
            association.Remove();
        }

        [Fact]
        public void FileAssociationSavesAfterAVerbAndAnExtensionAreAddedAndRemovedAgain()
        {
            // No asserts: the test passes as long as Save after adding and removing a verb and an
            // extension does not throw.
            FileAssociation association = new FileAssociation(BaseRegistryKeys.CurrentUser, "Zalvazo.TestRemoved", false);
            association.AddVerb("open", "editor.exe \"%1\"", "Open");
            association.Save();
            association.AddVerb("print", "editor.exe /p \"%1\"", "Print");
            association.RemoveVerb("print");
            association.AddExtension(".pr0removed", string.Empty);
            association.RemoveExtension(".pr0removed");
            association.Save();
            association.Remove();
        }

        /// <summary>
        /// Three entries: the flag "l", a value that must follow that flag, and a required value.
        /// </summary>
        static CommandLineParser Parser(params string[] args)
        {
            CommandLineParser parser = new CommandLineParser(args);
            CommandLineEntry link = new CommandLineEntry(CommandType.Flag, "l");
            parser.Entries.Add(link);
            parser.Entries.Add(new CommandLineEntry(CommandType.Value) { MustFollowEntry = link });
            parser.Entries.Add(new CommandLineEntry(CommandType.Value) { Required = true });
            return parser;
        }

        [Fact]
        public void ParserAssignsTokensToEntries()
        {
            // "-lHID#1" sets the flag with its value attached, which goes to entry 1; the bare
            // token fills the required entry 2.
            CommandLineParser parser = Parser("-lHID#1", "profile.pr0");
            Assert.True(parser.Parse());
            Assert.Equal("HID#1", parser.Entries[1].Value);
            Assert.Equal("profile.pr0", parser.Entries[2].Value);
        }

        [Fact]
        public void ParserReportsAMissingRequiredEntry()
        {
            // Only the flag is given, so the required value is missing: Parse fails with exactly
            // one error.
            CommandLineParser parser = Parser("-l");
            Assert.False(parser.Parse());
            Assert.Single(parser.Errors);
        }

        [Fact]
        public void CombinedSwitchesSetEachFlag()
        {
            // "/xyq" combines switches: x and y set their flags, z stays unset, and q is left
            // unhandled.
            CommandLineParser parser = new CommandLineParser(new[] { "/xyq" });
            foreach (string flag in new[] { "x", "y", "z" })
                parser.Entries.Add(new CommandLineEntry(CommandType.Flag, flag));
            parser.Parse();
            Assert.True(parser.Entries[0].HasValue && parser.Entries[1].HasValue);
            Assert.False(parser.Entries[2].HasValue);
            Assert.Equal(new[] { "q" }, parser.UnhandledTokens);
        }

        [Fact]
        public void ThumbnailsFitInsideAWideShortBox()
        {
            string path = Path.GetTempFileName();
            // An 800 × 600 image in a 200 × 50 box is scaled by 50 / 600, giving 66.7 pixels of
            // width, rounded to 67.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(800, 600);
            image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            using (System.Drawing.Bitmap thumbnail = Jalmetro.Drawing.Graphics.CreateThumbnail(path, 200, 50))
                Assert.Equal(new System.Drawing.Size(67, 50), thumbnail.Size);
            // The overload that takes the image itself gives the same size as the one that loads
            // it from the file.
            using (System.Drawing.Bitmap thumbnail = Jalmetro.Drawing.Graphics.CreateThumbnail(ref image, 200, 50))
                Assert.Equal(new System.Drawing.Size(67, 50), thumbnail.Size);
            File.Delete(path);
        }
    }
}
