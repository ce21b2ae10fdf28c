using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jalmetro.CommandLine;
using Zalvazo;
using Zalvazo.Devices;
using Zalvazo.Exceptions;
using Zalvazo.File;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Localization;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;

namespace Pr0fileEditorForms
{
    /// <summary>
    /// The profile editor: "Pr0fileEditor [profile.pr0] [-l&lt;link&gt;]", the link being the device
    /// the profiler started it for.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            CommandLineParser parser = new CommandLineParser(args);
            CommandLineEntry link = new CommandLineEntry(CommandType.Flag, "l");
            CommandLineEntry linkName = new CommandLineEntry(CommandType.Value) { MustFollowEntry = link };
            CommandLineEntry profile = new CommandLineEntry(CommandType.Value);
            parser.Entries.Add(link);
            // The link takes its own entry, so that it is not read as the profile.
            parser.Entries.Add(linkName);
            parser.Entries.Add(profile);
            parser.Parse();

            Language.RestoreLocalization();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ProfileDoc doc = ProfileDoc.Instance;
            bool opened = profile.HasValue && doc.Open(profile.Value);
            // The profile's controller, else the alias of the device the editor was started for,
            // whose DLL's seed (installed by LoadDevice) gives a new profile that controller.
            Guid controller = doc.Controller != null ? doc.Controller.Guid : linkName.HasValue ? TorontoDevice.GetAlias(linkName.Value) : Guid.Empty;
            string dll = controller == Guid.Empty ? null : Filenames.MakeDeviceDLLFilename(controller);
            IProfileDevice device = LoadDevice(dll);
            if (!opened)
            {
                doc.New();
            }
            Analytics.Instance.Open("Profile Editor", doc.Controller == null ? Guid.Empty : doc.Controller.Guid);
            Analytics.Instance.AddEvent(doc.Doc.Title.HasTitle ? AnalyticsEvent.NamedEvent.AppOpenProfile : AnalyticsEvent.NamedEvent.AppNewProfile, doc.Doc.Title.Path);

            EditorForm editor = new EditorForm(device, dll);
            HidDeviceReader reader = linkName.HasValue ? StartReader(linkName.Value) : null;
            if (device == null
                || Type.GetType("System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null
                || !RunInApplicationView(device, editor))
            {
                Application.Run(editor);
            }
            if (reader != null)
            {
                reader.Dispose();
            }
            Analytics.Instance.Terminate();
        }

        /// <summary>
        /// The device's live control values, read on their own thread, reach the views on the
        /// window's. Null when the device cannot be read: the editor then works without them.
        /// </summary>
        static HidDeviceReader StartReader(string link)
        {
            SynchronizationContext window = new WindowsFormsSynchronizationContext();
            try
            {
                HidDeviceReader reader = new HidDeviceReader(link);
                reader.ControlValueChanged += (sender, e) => window.Post(delegate { EventsInstance.Events.ControlValueChanged.Broadcast(e); }, null);
                if (reader.StartReadThread())
                {
                    return reader;
                }
                reader.Dispose();
            }
            catch (DeviceException)
            {
            }
            return null;
        }

        /// <summary>
        /// The controller DLL's device class, which installs its seed when it holds one.
        /// </summary>
        static IProfileDevice LoadDevice(string dll)
        {
            if (dll == null || !System.IO.File.Exists(dll))
            {
                return null;
            }
            Assembly asm = Assembly.LoadFile(dll);
            Type deviceClass = ViewHelpers.GetDeviceClass(asm);
            IProfileDevice device = deviceClass == null ? null : Activator.CreateInstance(deviceClass) as IProfileDevice;
            IControllerDllContainsSeed seed = device as IControllerDllContainsSeed;
            if (seed != null)
            {
                seed.InstallSeed();
            }
            return device;
        }

        /// <summary>
        /// WPF only: the editor sits in the ProfileEditor host of the DLL's application view, which
        /// becomes the window. False when the DLL offers none.
        /// </summary>
        static bool RunInApplicationView(IProfileDevice device, EditorForm editor)
        {
            // The application view sets its theme through Application.Current.
            System.Windows.Application application = new System.Windows.Application();
            IApplicationView view = device.ApplicationView(null);
            if (view == null)
            {
                return false;
            }
            editor.TopLevel = false;
            editor.FormBorderStyle = FormBorderStyle.None;
            editor.Visible = true;
            view.ProfileEditor.Child = editor;
            view.Initialize(ProfileDoc.Instance.Controller, ProfileDoc.Instance.Root);

            System.Windows.Window window = new System.Windows.Window();
            window.Content = view;
            window.Title = editor.Text;
            window.Width = view.WindowWidth;
            window.Height = view.WindowHeight;
            window.ResizeMode = view.WindowResizeable ? System.Windows.ResizeMode.CanResize : System.Windows.ResizeMode.NoResize;
            window.Closing += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = !ProfileDoc.Instance.Close(); };
            view.Close_Clicked += delegate { window.Close(); };
            view.Minimize_Clicked += delegate { window.WindowState = System.Windows.WindowState.Minimized; };
            view.Maximize_Clicked += delegate { window.WindowState = window.WindowState == System.Windows.WindowState.Maximized ? System.Windows.WindowState.Normal : System.Windows.WindowState.Maximized; };
            application.Run(window);
            view.Uninitialize();
            return true;
        }
    }
}
