/*
 * Drives the editor window, EditorForm over the ProfileDoc singleton, through its File menu in
 * fresh AppDomains. InProgramDomain executes this test assembly as the new domain's program, then
 * runs the test body there through a MarshalByRefObject Runner that returns any failure as text.
 * Unloading the domain discards ProfileDoc, Analytics and other per-domain state. A modal dialog
 * blocks the test thread, so WhenDialogShows arms a WinForms timer before the click; the timer
 * ticks inside the dialog's modal loop, finds the dialog and answers it. Analytics checks opt in
 * through the registry, then poll the client log for the expected lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Pr0fileEditorForms;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.File;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;

namespace Zalvazo.Tests.Editor
{
    using File = System.IO.File;

    /// <summary>
    /// The editor window over ProfileDoc, driven through its File menu; its dialogs are answered as
    /// a person would, from a timer that runs inside their modal loop. Each test runs in a domain
    /// whose entry is a program, as Analytics needs (see AnalyticsTests).
    /// </summary>
    public class ProfileEditorTests
    {
        /// <summary>
        /// Fixed relative path four folders up from the output folder, not the search
        /// DocumentModelTests.Sample uses.
        /// </summary>
        static readonly string Sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../samples/RudderPedals.pr0"));

        static AppDomain ProgramDomain()
        {
            // With shadow copying off, the domain loads assemblies straight from the test output
            // folder.
            return AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "false" });
        }

        internal static void InProgramDomain(CrossAppDomainDelegate test)
        {
            AppDomain domain = ProgramDomain();
            // CodeBase is a file URI; LocalPath turns it into a plain path ExecuteAssembly
            // accepts.
            domain.ExecuteAssembly(new Uri(typeof(ProfileEditorTests).Assembly.CodeBase).LocalPath);
            // Gives a proxy, so Run executes inside the new domain; every body passed here is a
            // static method, which a CrossAppDomainDelegate can carry across.
            Runner runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            string failure = runner.Run(test);
            AppDomain.Unload(domain);
            // Rethrown in the test's own domain so xUnit reports the full text from the other
            // domain.
            if (failure != null)
                throw new Xunit.Sdk.XunitException(failure);
        }

        /// <summary>Brings a failure back as text: xunit's exceptions do not cross domains.</summary>
        public class Runner : MarshalByRefObject
        {
            public string Run(CrossAppDomainDelegate test)
            {
                try
                {
                    test();
                    return null;
                }
                catch (Exception e)
                {
                    // ToString includes the stack trace and inner exceptions, which the rethrown
                    // message keeps.
                    return e.ToString();
                }
            }
        }

        static EditorForm OpenSample()
        {
            Assert.True(ProfileDoc.Instance.Open(Sample));
            // Created with null arguments, as none of these tests need what the program start
            // would pass.
            EditorForm editor = new EditorForm(null, null);
            editor.Show();
            return editor;
        }

        static void Close(EditorForm editor)
        {
            // A dirty document asks to save on close; the answer No is armed first because Close
            // blocks in that prompt.
            if (ProfileDoc.Instance.IsDirty)
                WhenDialogShows(dialog => dialog.DialogResult = DialogResult.No);
            editor.Close();
        }

        static void Click(EditorForm editor, string item)
        {
            ToolStripMenuItem file = (ToolStripMenuItem)editor.MainMenuStrip.Items[0];
            // Mnemonic ampersands are stripped before comparing; First throws if the menu has no
            // such item.
            file.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == item).PerformClick();
        }

        static void WhenDialogShows(Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Only a visible modal form not yet answered qualifies, so a dialog that was
                // answered but is still listed is skipped.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.DialogResult == DialogResult.None);
                if (dialog != null)
                {
                    // Disposed before answering, so each call answers exactly one dialog even when
                    // the answer opens another.
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>Types the name into a file dialog and presses its accept button.</summary>
        static void EnterFileName(Form dialog, string path, string accept)
        {
            Control[] all = Descendants(dialog).ToArray();
            // Takes the last ComboBox in depth-first order as the file name box.
            all.Last(c => c.GetType() == typeof(ComboBox)).Text = path;
            all.OfType<Button>().First(b => b.Text.Replace("&", "") == accept).PerformClick();
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // Pre-order: each control, then all its descendants.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        static string TempDir()
        {
            // A random name, created at once, so each test gets an empty folder.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>Opts the sample's controller in to analytics and empties the client's log.</summary>
        internal static string OptIn()
        {
            using (Microsoft.Win32.RegistryKey optIn = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Calbelia\Zalvazo\LAClient"))
            {
                // The value is named by the controller GUID in braces; 1 opts that controller in.
                optIn.SetValue("{37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d}", 1);
                optIn.Flush();
            }
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "laclient", "laclient.log");
            // Removes earlier entries so only this test's lines are found; File.Delete does
            // nothing if the file is missing.
            File.Delete(log);
            return log;
        }

        internal static string[] Logged(string log, string text)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then reads whatever is there so
            // the assertion shows the actual lines; ReadAllLines throws if the log never appeared.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains(text)); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(log);
        }

        [Fact]
        public void StartWithTheSampleOpensTheWindowTitledAfterItAndReportsTheLaunch()
        {
            string log = OptIn();
            // The parser reads a leading '/' as a switch, so the path is given relative.
            string sample = Uri.UnescapeDataString(new Uri(Environment.CurrentDirectory + "/").MakeRelativeUri(new Uri(Sample)).ToString());

            AppDomain domain = ProgramDomain();
            // Runs inside the new domain before the program starts, so the Idle handler is
            // registered in the domain whose message loop will fire it.
            domain.DoCallBack(CloseWhenShown);
            domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pr0fileEditor.exe"), new[] { sample });
            // Reads the title that CloseWhenShown stored in the other domain.
            string title = (string)domain.GetData("title");
            AppDomain.Unload(domain);

            Assert.Equal("RudderPedals - Profile Editor", title);
            // Waits until the launch line shows up, then checks it names both the tool and the
            // action.
            Assert.Contains(Logged(log, "Open Profile"), l => l.Contains("\"Profile Editor\"") && l.Contains("\"Open Profile\""));
        }

        static void CloseWhenShown()
        {
            // Idle fires once the message loop goes idle after the window is shown; closing that
            // window ends the program and lets ExecuteAssembly return.
            Application.Idle += delegate
            {
                Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (editor != null)
                {
                    AppDomain.CurrentDomain.SetData("title", editor.Text);
                    editor.Close();
                }
            };
        }

        [Fact]
        public void SaveAsWritesACopyThatReadsBackAndIsReported()
        {
            string log = OptIn();
            InProgramDomain(SaveAs);
            // Waits for the plain Save line, the later of the two actions this test triggers.
            string[] logged = Logged(log, "\"Save Profile\"");
            Assert.Contains(logged, l => l.Contains("\"Save Profile As\"") && l.Contains("Copy.pr0"));
            Assert.Contains(logged, l => l.Contains("\"Save Profile\"") && l.Contains("Copy.pr0"));
        }

        static void SaveAs()
        {
            EditorForm editor = OpenSample();
            // Opened by the test itself, since OpenSample does not go through the program's start.
            Analytics.Instance.Open("Profile Editor", ProfileDoc.Instance.Controller.Guid);
            string dir = TempDir();
            string copy = Path.Combine(dir, "Copy.pr0");
            // Armed before the click, because Save As blocks in the file dialog until it is
            // answered.
            WhenDialogShows(dialog => EnterFileName(dialog, copy, "Save"));
            Click(editor, "Save As...");

            // The title follows the new file name without its extension.
            Assert.Equal("Copy - Profile Editor", editor.Text);
            Click(editor, "Save");
            // Reopening the copy proves it holds the sample's profile name and controller.
            Assert.True(ProfileDoc.Instance.Open(copy));
            Assert.Equal("Rudder pedals sample", ProfileDoc.Instance.Root.Name);
            Assert.Equal(new Guid("37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d"), ProfileDoc.Instance.Controller.Guid);
            Close(editor);
            Analytics.Instance.Terminate();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NewGivesAnUntitledProfileAndIsReported()
        {
            string log = OptIn();
            InProgramDomain(New);
            Assert.Contains(Logged(log, "New Profile"), l => l.Contains("\"New Profile\""));
        }

        /// <summary>
        /// The pedals' controller DLL, where the build places it for the editor, loaded by the start's own
        /// LoadDevice, which installs the DLL's seed.
        /// </summary>
        internal static void LoadPedalsDll()
        {
            string dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Pr0fileEditor/bin/Debug/net48/Controllers/37d6eb8c_03a3_4c5d_8f6c_896f31bbe98d.dll"));
            // LoadDevice is private and static, so it is reached through reflection with the DLL
            // path as its only argument.
            typeof(EditorForm).Assembly.GetType("Pr0fileEditorForms.Program").GetMethod("LoadDevice", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { dll });
        }

        static void New()
        {
            LoadPedalsDll();
            EditorForm editor = OpenSample();
            Analytics.Instance.Open("Profile Editor", ProfileDoc.Instance.Controller.Guid);
            NewProfileDataArgs raised = null;
            // Captures the arguments of the NewProfileData event raised by New, to compare with
            // the new root.
            EventsInstance.Events.NewProfileData.Register(args => raised = args);
            Click(editor, "New");

            Assert.Equal("Untitled - Profile Editor", editor.Text);
            Assert.False(ProfileDoc.Instance.Doc.Title.HasTitle);
            Assert.False(ProfileDoc.Instance.IsDirty);
            // The event carries the same root node that ProfileDoc now holds.
            Assert.Same(ProfileDoc.Instance.Root, raised.Profile);
            Assert.Equal(new Guid("37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d"), ProfileDoc.Instance.Controller.Guid);
            // A second New on the clean document also succeeds.
            Assert.True(ProfileDoc.Instance.New());
            Close(editor);
            Analytics.Instance.Terminate();
        }

        [Fact]
        public void CloseOnAChangedProfileAsksToSave() => InProgramDomain(CloseChanged);

        static void CloseChanged()
        {
            EditorForm editor = OpenSample();
            // A control-data change marks the document dirty, which the next assertion checks.
            EventsInstance.Events.ControlDataChange.Broadcast(new ControlDataChangeArgs(ProfileDoc.Instance.Controller));
            Assert.True(ProfileDoc.Instance.IsDirty);

            string asked = null;
            // Cancel on the save prompt keeps the window and the document open.
            WhenDialogShows(dialog => { asked = dialog.Text; dialog.DialogResult = DialogResult.Cancel; });
            Click(editor, "Close");

            Assert.Equal("Profile Editor", asked);
            Assert.True(editor.Visible);
            // Still open and still dirty, so Cancel neither saved nor discarded the changes.
            Assert.True(ProfileDoc.Instance.Doc.Title.IsOpen && ProfileDoc.Instance.IsDirty);
            Close(editor);
        }

        [Fact]
        public void OpeningAFileThatIsNotAProfileSaysSoAndKeepsTheCurrentOne() => InProgramDomain(OpenNotAProfile);

        static void OpenNotAProfile()
        {
            EditorForm editor = OpenSample();
            string dir = TempDir();
            string notes = Path.Combine(dir, "notes.pr0");
            File.WriteAllText(notes, "These are notes, not a profile.");
            BraveRia.Schema.SD.Profile current = ProfileDoc.Instance.Root;
            string said = null;
            // The watch for the message box is armed before pressing Open, because that click
            // leads to the modal message box; the outer timer is already disposed, so only the
            // inner one is left to answer it.
            WhenDialogShows(dialog =>
            {
                WhenDialogShows(message => { said = message.Text; message.DialogResult = DialogResult.OK; });
                EnterFileName(dialog, notes, "Open");
            });
            Click(editor, "Open...");

            Assert.Equal("Not a profile", said);
            // A file that is not a profile leaves the current root in place, with the same
            // instance and the same title.
            Assert.Same(current, ProfileDoc.Instance.Root);
            Assert.Equal("RudderPedals - Profile Editor", editor.Text);
            Assert.True(ProfileDoc.Instance.Doc.Title.IsOpen);
            Close(editor);
            Directory.Delete(dir, true);
        }
    }
}
