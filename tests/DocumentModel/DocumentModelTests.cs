/*
 * Tests the profile document model. Covered are reading the sample .pr0 into a node tree and
 * saving it back byte for byte, and refusing text the schema template does not allow. Also covered
 * are round trips of built nodes through WritePr0 and SDFile or Pr0file, Doc's title and dirty
 * state, the XML command library, .lnk shortcuts, and keyboard usage lookups. Round trips compare
 * the text ToPr0 writes for a tree with the text written for the tree read back, so any attribute
 * lost or changed on reading shows up as a text difference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BraveRia;
using BraveRia.Schema.SD;
using RalroRo;
using ValnoVio;
using Xunit;
using Zalvazo.File;
using Zalvazo.GroupedCommands;
using Zalvazo.Helpers;

namespace Zalvazo.Tests.DocumentModel
{
    public class DocumentModelTests
    {
        /// <summary>
        /// The alias of the sample's pedals controller, used to find it in the tree and as a
        /// supported device in the library test.
        /// </summary>
        static readonly Guid Pedals = new Guid(Zalvazo.Alias.Aliases.ProFlightCombatRudderPedals);

        internal static string Sample()
        {
            // Walks up from the build output folder to the drive root, so the sample is found
            // however deep the output lies.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "samples", "RudderPedals.pr0");
                if (System.IO.File.Exists(path))
                    return path;
            }
            // Thrown only when no ancestor folder holds samples/RudderPedals.pr0.
            throw new FileNotFoundException("samples/RudderPedals.pr0");
        }

        static string Temp(string extension)
        {
            // A random name in the temp folder; these files are never deleted by the tests.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        static string ToPr0(Base node)
        {
            var ms = new MemoryStream();
            // UTF8Encoding(false) writes no byte-order mark, so the string starts with the first
            // tag and compares equal to plain text.
            new WritePr0().Write(node, new StreamWriter(ms, new UTF8Encoding(false)));
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static SDFile OpenSample()
        {
            var file = new SDFile();
            // Fails the calling test at once if the sample does not open.
            Assert.True(file.Open(Sample()));
            return file;
        }

        [Fact]
        public void ReadsSampleIntoTree()
        {
            var file = OpenSample();
            var controller = Controller.FindController(file.Root, Pedals);
            Assert.Equal("Rudder pedals (Pedals)", controller.ToString());
            var shifts = (ShiftList)controller.FindChild(ShiftList.StaticTag);
            Assert.Equal(2, shifts.NChildren);
            var normal = (Shift)shifts.GetChild(0);
            var shifted = (Shift)shifts.GetChild(1);
            // The shifted shift falls back to the unshifted one, and FindFallback returns that
            // same instance.
            Assert.Same(normal, shifts.FindFallback(shifted));
            Assert.True(normal.Unshifted());
            Assert.False(shifted.Unshifted());
            // The sample's command list has two commands; the library test below takes the second.
            Assert.Equal(2, file.Root.FindChildRecursive(CommandList.StaticTag).NChildren);
            // the rudder axis is set to bands, its first band bound to the key-press command
            var rudder = (ControlAxis)normal.FindControl(0x00010035);
            Assert.Equal(PersistRole.EnumRoleType.RoleBands, rudder.RoleType);
            Assert.Equal("Wheel brakes", ((Band)Bands.FindBands(rudder).GetChild(0)).CommandNode.Name);
        }

        [Fact]
        public void SavesSampleBackUnchanged()
        {
            var file = OpenSample();
            string copy = Temp(".pr0");
            Assert.True(file.Save(copy));
            // A byte-for-byte text match: saving an unedited file writes exactly what was read.
            Assert.Equal(System.IO.File.ReadAllText(Sample()), System.IO.File.ReadAllText(copy));
        }

        [Theory]
        [InlineData("[profile [controllers [gadget]]]")]
        [InlineData("[profile [controllers [shift]]]")]
        [InlineData("[profile [controllers [controller [shifts] [shifts]]]]")]
        [InlineData("[profile [controllers] [controllers]]")]
        public void RefusesWhatTheTemplateDoesNotAllow(string text)
        {
            // Each case is refused: an unknown tag, a shift directly under controllers, a repeated
            // child list, and a repeated top-level list.
            var file = new Pr0file();
            Assert.False(file.Open(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            // A refused file leaves Root null, with no partial tree.
            Assert.Null(file.Root);
        }

        [Theory]
        [InlineData("Gear<down>")]
        [InlineData("'Quoted")]
        public void NamesWithMarkupCharactersReadBack(string name)
        {
            // A null parent makes the profile a root node.
            var profile = Profile.CreateNode(null);
            profile.Name = name;
            profile.Save = true;
            var file = new Pr0file();
            // The name holds characters used by the markup, and the written text must quote or
            // escape them so the read gives back the same string.
            Assert.True(file.Open(new MemoryStream(Encoding.UTF8.GetBytes(ToPr0(profile)))));
            Assert.Equal(name, ((Profile)file.Root).Name);
        }

        [Fact]
        public void ReadsBackCycleTemporalLaunchAndEnvelopeNodes()
        {
            var profile = Profile.CreateNode(null);
            var commands = CommandList.CreateNode(profile);
            // the shell-execute type is the default, left out when written
            var launch = StringAction.CreateNode(ActionBlock.CreateNode(CommandAction.CreateNode(commands)));
            launch.Data = @"C:\Tools\chart viewer.exe";
            launch.Type = StringAction.Types.ShellExec;
            Cycle.CreateNode(CommandCycle.CreateNode(commands)).Parameter = 2;
            Temporal.CreateNode(CommandTemporal.CreateNode(commands)).Time = 500;
            var shift = Shift.CreateNode(ShiftList.CreateNode(Controller.CreateNode(ControllerList.CreateNode(profile))));
            var assignments = AssignmentList.CreateNode(shift);
            Envelope.CreateNode(ControlAxis.CreateNode(assignments)).Invert = true;
            EnvelopeSensitivity.CreateNode(ControlMouseAxis.CreateNode(ControlMousePointer.CreateNode(assignments))).Sensitivity = 7;
            // Sets the save flag down the whole tree before writing, as
            // NamesWithMarkupCharactersReadBack does by hand for a lone node.
            profile.DownSaveFlag(true);
            string text = ToPr0(profile);

            var file = new SDFile();
            Assert.True(file.Open(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            // The reread tree must write the same text, so every value set above survives a read.
            Assert.Equal(text, ToPr0(file.Root));
        }

        [Fact]
        public void BlastDataAndNegativeDecimalsReadAsStored()
        {
            var profile = Profile.CreateNode(null);
            var shift = Shift.CreateNode(ShiftList.CreateNode(Controller.CreateNode(ControllerList.CreateNode(profile))));
            EnvelopeSensitivity.CreateNode(ControlAxis.CreateNode(AssignmentList.CreateNode(shift))).Sensitivity = 7;
            Blast.CreateNode(BlastList.CreateNode(profile)).Data = "\tindented\r\n";
            profile.DownSaveFlag(true);
            // Sensitivity is a uint, so the negative value can only be made by editing the text.
            string text = ToPr0(profile).Replace("sensitivity=7", "sensitivity=-7");

            var file = new SDFile();
            Assert.True(file.Open(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            Assert.Equal("\tindented\r\n", ((Blast)file.Root.FindChildRecursive(Blast.StaticTag)).Data);
            // -7 is stored as its 32-bit two's-complement pattern, 4294967289.
            Assert.Equal(unchecked((uint)-7), ((EnvelopeSensitivity)file.Root.FindChildRecursive(EnvelopeSensitivity.StaticTag)).Sensitivity);
            // a count that is not a number fails the read instead of throwing
            Assert.False(new SDFile().Open(new MemoryStream(Encoding.UTF8.GetBytes("[profile [blasts [blast data<x\r\nab\r\n>]]]"))));
        }

        [Theory]
        [InlineData("[print [fixedpage [header] [fixedcontrol=0x00090001 flow=horizontal]] [flowpage maxshiftsperpage=0x00000002 [image] [flowcontrol]]]", true)]
        [InlineData("[print [flowpage [fixedcontrol]]]", false)]
        public void PrintLayoutIsCheckedAgainstItsTemplate(string text, bool valid)
        {
            // A generic reader driven by the print schema; in the valid case its root becomes a
            // Print node.
            var reader = new BraveRia.Schema.GenericSchemaReader(BraveRia.Schema.Print.Schema.Instance);
            // The second case is refused because fixedcontrol is not allowed under flowpage.
            Assert.Equal(valid, reader.Open(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            Assert.Equal(valid, reader.Root is BraveRia.Schema.Print.Print);
        }

        [Fact]
        public void DocTracksDirtyStateAndPath()
        {
            var doc = new Doc(new SDFile());
            Assert.True(doc.New());
            // A new document counts as open but has no title until it is saved or opened from a
            // path.
            Assert.True(doc.Title.IsOpen);
            Assert.False(doc.Title.HasTitle);
            Assert.True(doc.File.Open(Sample()));
            Assert.Equal(Sample(), doc.Title.Path);
            doc.GetIDirty.Dirty();
            Assert.True(doc.Title.IsDirty);
            string saveAs = Temp(".pr0");
            // Saving to a new path moves the title to it and clears the dirty flag.
            Assert.True(doc.File.Save(saveAs));
            Assert.Equal(saveAs, doc.Title.Path);
            Assert.False(doc.Title.IsDirty);
            // a file that does not open leaves path and changes as they were
            doc.GetIDirty.Dirty();
            // The temp path was never created, so Open fails.
            Assert.False(doc.File.Open(Temp(".pr0")));
            Assert.Equal(saveAs, doc.Title.Path);
            Assert.True(doc.Title.IsDirty);
        }

        [Fact]
        public void CommandLibrarySavesToXmlAndLoadsBack()
        {
            // The sample's second command, the one whose name the loaded copy must carry.
            var macro = (Command)OpenSample().Root.FindChildRecursive(CommandList.StaticTag).GetChild(1);
            var data = new CommandData { Description = "gear, then flaps", Command = macro };
            data.AddSupportedDevice(Pedals);
            string xml = Temp(".xml");
            // The dictionary maps a group name to its commands; the group is written to the file.
            Assert.True(XmlSerialization.DataToFile(new Dictionary<string, List<CommandData>> { { "Flight", new List<CommandData> { data } } }, xml));

            var loaded = XmlSerialization.DataFrom(xml, XmlSerialization.ReadType.FileName)["Flight"][0];
            // The name comes from the stored command; the test never sets it on CommandData.
            Assert.Equal("Gear and flaps", loaded.Name);
            Assert.Equal("gear, then flaps", loaded.Description);
            Assert.Equal(new[] { Pedals }, loaded.SupportedDevices);
            // The loaded command must write the same .pr0 text as the original.
            Assert.Equal(ToPr0(macro), ToPr0(loaded.Command));
        }

        [Fact]
        public void CommandLibraryRefusesBrokenXml()
        {
            // Truncated XML gives null instead of throwing.
            Assert.Null(XmlSerialization.DataFrom("<Groups><Group Name='x'><Command><ActionCommand/>", XmlSerialization.ReadType.XmlString));
        }

        [Fact]
        public void DirectoryShortcutWrittenWithShortcutInformationReadsBack()
        {
            string dir = Temp("");
            var info = new ShortcutInformation { Arguments = "-windowed", WorkingDirectory = @"C:\Games\Sim" };
            // The shortcut's file name is taken from the last segment of the target, "Sim", as the
            // read path below shows.
            info.SetupDirectoryInfo(@"C:\Games\Sim".Replace('\\', Path.DirectorySeparatorChar), Directory.CreateDirectory(dir).FullName);
            info.CreateShortcut();

            ShortcutInformation read = Shortcut.GetShortcutInformation(Path.Combine(dir, "Sim.lnk"));
            Assert.Equal(info.TargetPath, read.TargetPath);
            Assert.Equal("-windowed", read.Arguments);
            // The working directory reads back with the backslashes it was given.
            Assert.Equal(@"C:\Games\Sim", read.WorkingDirectory);
            // The test never sets WindowStyle, so 1 is what a written shortcut carries by default.
            Assert.Equal(1, read.WindowStyle);
        }

        [Fact]
        public void ShortcutRefusesAFileThatIsNotALink()
        {
            string path = Temp(".txt");
            System.IO.File.WriteAllText(path, "TargetPath=x");
            // Plain text shaped like a shortcut field is still refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Shortcut.GetShortcutInformation(path));
        }

        [Fact]
        public void KeyboardMapsScanCodesAndCharactersToUsages()
        {
            // Scan code 0x1E and the character 'A' both map to keyboard usage 4.
            Assert.Equal(4u, Keyboard.ScanCodeToUsage(0x1E));
            Assert.Equal(4u, Keyboard.CharToUsage('A'));
            Assert.Equal(88u, Keyboard.KeyToUsage(0x9C));
            // A usage with no name falls back to "Usage:" followed by its number.
            Assert.Equal("Usage:999", Keyboard.UsageToName(999));
        }
    }
}
