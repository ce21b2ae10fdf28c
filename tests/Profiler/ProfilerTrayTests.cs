using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;
using Zalvazo.Devices;
using Zalvazo.ProfileLinking;
using Zalvazo.Profiler;
using Zalvazo.Profiler.Plugins;
using Zalvazo.Tests.Devices;
using Zalvazo.Tests.Editor;

namespace Zalvazo.Tests.Profiler
{
    using File = System.IO.File;

    /// <summary>
    /// The tray program as its start joins it (Program.Start), on the Windows stand-in's rudder
    /// pedals. Each scenario runs in a domain whose entry is the test executable, since the tray's
    /// clicks report to Analytics.
    /// </summary>
    [Collection("win32 stand-in")]
    public class ProfilerTrayTests
    {
        const string PedalsAlias = "37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d";
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void Run(string scenario)
        {
            using (StubFolder stub = new StubFolder())
            {
                // The pedals' alias goes in as Guid bytes. The empty profile files are A at the
                // top, B in Sub, and Default in a folder outside profiles.
                stub.Put("ioctl_a06.bin", new Guid(PedalsAlias).ToByteArray());
                Directory.CreateDirectory(Path.Combine(stub.Dir, "profiles", "Sub"));
                Directory.CreateDirectory(Path.Combine(stub.Dir, "other"));
                foreach (string name in new[] { "profiles/A.pr0", "profiles/Sub/B.pr0", "other/Default.pr0" })
                    File.WriteAllText(Path.Combine(stub.Dir, name), "");
                // With shadow copying off, the domain loads assemblies straight from the test
                // folder.
                AppDomain domain = AppDomain.CreateDomain("profiler", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "false" });
                try
                {
                    // The entry point runs first, so the test executable becomes the domain's
                    // entry assembly before the scenario runs.
                    domain.ExecuteAssembly(new Uri(typeof(ProfilerTrayTests).Assembly.CodeBase).LocalPath);
                    domain.SetData("scenario", scenario);
                    domain.DoCallBack(Scenario);
                }
                finally
                {
                    // Unloaded even after a failure. Close waits first so the tray threads have
                    // left.
                    AppDomain.Unload(domain);
                }
            }
        }

        /// <summary>
        /// Runs the named scenario; assertion failures cross back as plain exceptions.
        /// </summary>
        static void Scenario()
        {
            try
            {
                typeof(ProfilerTrayTests).GetMethod((string)AppDomain.CurrentDomain.GetData("scenario"), BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                // The inner exception's type and stack survive only as this text.
                throw new Exception(e.InnerException.ToString());
            }
        }

        /// <summary>
        /// Every path resolves against the folder named by ZALVAZO_STUB_DIR.
        /// </summary>
        static string Dir(string name) => Path.Combine(Environment.GetEnvironmentVariable("ZALVAZO_STUB_DIR"), name);

        static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                // DeclaredOnly on each base type in turn finds private methods declared on base
                // classes, which the derived type's GetMethod does not return.
                MethodInfo m = t.GetMethod(name, Any | BindingFlags.DeclaredOnly);
                if (m != null)
                    return m.Invoke(o, args);
            }
        }

        static object Get(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                    return f.GetValue(o);
            }
            // Fields on the type and its bases are tried before a property of that name.
            return o.GetType().GetProperty(name, Any).GetValue(o);
        }

        /// <summary>
        /// Starts the profiler and returns the tray UI of the one device.
        /// </summary>
        static object StartTray(out ProfilerControlBase[] controls, string editor = "editor")
        {
            controls = Zalvazo.Profiler.Program.Start(editor, Dir("profiles"), Dir("links.xml"));
            // Single fails unless exactly one device shows up.
            return ((IList)Get(Plugin<DeviceProfiler>(controls), "m_controlList")).Cast<object>().Single();
        }

        static T Plugin<T>(ProfilerControlBase[] controls) => ((IEnumerable)Get(controls[0], "Plugins")).OfType<T>().Single();

        /// <summary>
        /// Closes the controls and gives the tray threads a poll to leave their loops, so the
        /// domain does not unload under them.
        /// </summary>
        static void Close(ProfilerControlBase[] controls)
        {
            foreach (ProfilerControlBase control in controls)
                control.Close();
            Analytics.Instance.Terminate();
            // Terminate ends the Analytics work, and the second's sleep lets the tray threads see
            // the closed controls.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Pumps messages (the tray's timers tick through them) until the condition holds.
        /// </summary>
        static bool Within(int ms, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // Checked once more after the loop, so a change made on the last pump still counts.
            return condition();
        }

        /// <summary>
        /// The profile the stand-in's driver holds, as the profiler sent it.
        /// </summary>
        static string DeviceProfile()
        {
            string file = Dir("profile.bin");
            // Returns empty while there is no profile file or no active file.
            if (!File.Exists(file) || !File.Exists(Dir("active.bin")))
                return "";
            // Kept from the request's fifth byte: four bytes of id, two of zeros, then the name.
            byte[] kept = File.ReadAllBytes(file);
            // Decoded as UTF-16, with trailing zero characters trimmed.
            return Encoding.Unicode.GetString(kept, 6, kept.Length - 6).Trim('\0');
        }

        /// <summary>
        /// Compares references to the UI's own icon fields.
        /// </summary>
        static bool IconIs(object ui, string which) => ((NotifyIcon)Get(ui, "m_notifyIcon")).Icon == Get(ui, which);

        static ToolStripItemCollection OpenMenu(object ui)
        {
            ContextMenuStrip menu = ((NotifyIcon)Get(ui, "m_notifyIcon")).ContextMenuStrip;
            // The opening handler is invoked directly because the menu is never shown, and that
            // call fills Items.
            Call(ui, "Event_ContextMenuStrip_Opening", menu, new System.ComponentModel.CancelEventArgs());
            return menu.Items;
        }

        static ToolStripItem Item(ToolStripItemCollection items, string text) => items.Cast<ToolStripItem>().Single(i => i.Text == text);

        [Fact]
        public void TheSimulatedDeviceGetsItsTrayIcon() => Run(nameof(TrayIcon));

        static void TrayIcon()
        {
            object ui = StartTray(out ProfilerControlBase[] controls);
            NotifyIcon icon = (NotifyIcon)Get(ui, "m_notifyIcon");
            Assert.True(icon.Visible);
            Assert.Equal("ProFlight Combat Rudder Pedals", icon.Text);
            // The icon may change only after a timer tick, hence the wait.
            Assert.True(Within(4000, () => IconIs(ui, "m_unprofiledIcon")));
            // Without a group id the device is in no group.
            Assert.Empty((IDictionary)Get(Plugin<DeviceGroupProfiler>(controls), "m_groupedDevices"));
            Close(controls);
        }

        [Fact]
        public void TheMenuListsTheProfilesOfTheFolderItsSubfoldersAndFolderShortcuts() => Run(nameof(Menu));

        static void Menu()
        {
            // A shortcut to a folder outside profiles shows as a submenu named after its target.
            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShell().CreateShortcut(Dir("profiles/Other.lnk"));
            link.TargetPath = Dir("other");
            link.Save();
            // A shortcut back to a parent folder is left out.
            link = (IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShell().CreateShortcut(Dir("profiles/Sub/Up.lnk"));
            link.TargetPath = Dir("profiles");
            link.Save();
            object ui = StartTray(out ProfilerControlBase[] controls);
            ToolStripItemCollection items = OpenMenu(ui);
            // Folders come first, then profiles, then a separator whose null text reads as "",
            // then Clear.
            Assert.Equal(new[] { "other", "Sub", "A", "", Pr0fileEditorForms.Localize.Clear }, items.Cast<ToolStripItem>().Select(i => i.Text ?? ""));
            // A profile named Default shows the localized label.
            ToolStripItem byDefault = ((ToolStripMenuItem)items[0]).DropDownItems[0];
            Assert.Equal(Pr0fileEditorForms.Localize.CalbeliaDefault, byDefault.Text);
            Assert.Equal(Dir("other/Default.pr0"), byDefault.Tag);
            Assert.Equal(Dir("profiles/Sub/B.pr0"), ((ToolStripMenuItem)items[1]).DropDownItems[0].Tag);
            Close(controls);
        }

        [Fact]
        public void AChosenProfileReachesTheDeviceWithTheProfiledIconAndClearClearsIt()
        {
            // Opted in before the run so the domain's clicks are reported.
            string log = ProfileEditorTests.OptIn();
            Run(nameof(Clear));
            // With the user's opt-in, the choice is reported to Analytics.
            Assert.Contains(ProfileEditorTests.Logged(log, "Profiler Load Profile"), l => l.Contains("\"Profiler\"") && l.Contains("\"Profiler Load Profile\""));
        }

        static void Clear()
        {
            object ui = StartTray(out ProfilerControlBase[] controls);
            ToolStripItemCollection items = OpenMenu(ui);
            Item(items, "A").PerformClick();
            Assert.Equal(Dir("profiles/A.pr0"), DeviceProfile());
            Assert.True(Within(4000, () => IconIs(ui, "m_profiledIcon")));
            Item(items, Pr0fileEditorForms.Localize.Clear).PerformClick();
            Assert.Equal("", DeviceProfile());
            Assert.True(Within(5000, () => IconIs(ui, "m_unprofiledIcon")));
            Close(controls);
        }

        [Fact]
        public void TheStartupProfileIsAppliedWhenTheDeviceAppears() => Run(nameof(Startup));

        static void Startup()
        {
            using (Microsoft.Win32.RegistryKey key = Zalvazo.Registry.OpenKey(@"Software\Calbelia\Configuration\StartupProfiles", true))
                key.SetValue(PedalsAlias, Dir("profiles/Sub/B.pr0"));
            try
            {
                StartTray(out ProfilerControlBase[] controls);
                Assert.True(Within(4000, () => DeviceProfile() == Dir("profiles/Sub/B.pr0")));
                Close(controls);
            }
            finally
            {
                using (Microsoft.Win32.RegistryKey key = Zalvazo.Registry.OpenKey(@"Software\Calbelia\Configuration\StartupProfiles", true))
                    key.DeleteValue(PedalsAlias);
            }
        }

        /// <summary>
        /// A program whose own file name ends in .exe, as a linked program's does.
        /// </summary>
        static Process StartProgram(string name)
        {
            // /bin/sleep is copied under an .exe name. Thirty seconds outlasts the scenario, and
            // the process is killed at the end.
            File.Copy("/bin/sleep", Dir(name));
            Process.Start("chmod", "+x " + Dir(name)).WaitForExit();
            return Process.Start(Dir(name), "30");
        }

        /// <summary>
        /// Brings the program to the front by writing its process id to foreground.txt.
        /// </summary>
        static void ToFront(Process program) => File.WriteAllText(Dir("foreground.txt"), program.Id.ToString());

        /// <summary>
        /// Starts the tray with the links file given and the device on profile A, past the
        /// linker's first reading of the links.
        /// </summary>
        static ProfilerControlBase[] StartLinked(params ProfileLink[] links)
        {
            using (FileStream stream = File.Create(Dir("links.xml")))
                new XmlSerializer(typeof(List<ProfileLink>)).Serialize(stream, new List<ProfileLink>(links));
            // A becomes the profile from before any linked program, and the sleep lets the linker
            // read the links first.
            Call(StartTray(out ProfilerControlBase[] controls), "SetProfile", Dir("profiles/A.pr0"));
            Thread.Sleep(1500);
            return controls;
        }

        [Fact]
        public void GoingFromOneLinkedProgramToAnotherKeepsTheProfileFromBeforeBoth() => Run(nameof(TwoLinked));

        static void TwoLinked()
        {
            using (Process game = StartProgram("game.exe"))
            using (Process sim = StartProgram("sim.exe"))
            {
                ProfilerControlBase[] controls = StartLinked(new ProfileLink(Dir("game.exe"), Dir("profiles/Sub/B.pr0")), new ProfileLink(Dir("sim.exe"), Dir("other/Default.pr0")));
                ToFront(game);
                Assert.True(Within(5000, () => DeviceProfile() == Dir("profiles/Sub/B.pr0")));
                ToFront(sim);
                Assert.True(Within(5000, () => DeviceProfile() == Dir("other/Default.pr0")));
                ToFront(Process.GetCurrentProcess());
                // The unlinked test process in front restores A, not the first linked program's
                // profile.
                Assert.True(Within(5000, () => DeviceProfile() == Dir("profiles/A.pr0")));
                Close(controls);
                game.Kill();
                sim.Kill();
            }
        }

        [Fact]
        public void LeftClickStartsTheEditorWithTheDeviceLink() => Run(nameof(LeftClick));

        static void LeftClick()
        {
            string editor = Dir("editor.sh");
            // The script writes its first argument to editor.args beside itself.
            File.WriteAllText(editor, "#!/bin/sh\nprintf '%s' \"$1\" > \"$(dirname \"$0\")/editor.args\"\n");
            Process.Start("chmod", "+x " + editor).WaitForExit();
            object ui = StartTray(out ProfilerControlBase[] controls, editor);
            Call(ui, "Event_NotifyIcon_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(Within(3000, () => File.Exists(Dir("editor.args"))));
            // Mono splits a started program's arguments as a shell does, taking backslashes as escapes.
            Assert.Equal("-l" + ((TorontoDevice)Get(ui, "Device")).LinkName.Replace("\\", ""), File.ReadAllText(Dir("editor.args")).Replace("\\", ""));
            Close(controls);
        }

        [Fact]
        public void ADeviceReportingAGroupIdGetsTheGroupsIconWhoseProfileReachesIt() => Run(nameof(Grouped));

        static void Grouped()
        {
            Guid group = Guid.NewGuid();
            // The file holds 0x08 followed by the group's Guid bytes.
            File.WriteAllBytes(Dir("feature_08.bin"), new byte[] { 0x08 }.Concat(group.ToByteArray()).ToArray());
            StartTray(out ProfilerControlBase[] controls);
            // The group's tray UI is keyed by the group Guid, and choosing A in its menu sends the
            // profile to the device.
            object ui = ((IDictionary)Get(Plugin<DeviceGroupProfiler>(controls), "m_groupedDevices"))[group];
            Assert.True(((NotifyIcon)Get(ui, "m_notifyIcon")).Visible);
            Item(OpenMenu(ui), "A").PerformClick();
            Assert.Equal(Dir("profiles/A.pr0"), DeviceProfile());
            Close(controls);
        }
    }
}
