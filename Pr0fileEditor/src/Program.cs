using System;
using System.Reflection;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Jalmetro.CommandLine;
using Zalvazo;
using Zalvazo.File;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.Localization;
using Zalvazo.ProfileEditorControl;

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
            CommandLineEntry profile = new CommandLineEntry(CommandType.Value);
            parser.Entries.Add(link);
            parser.Entries.Add(new CommandLineEntry(CommandType.Value) { MustFollowEntry = link });
            parser.Entries.Add(profile);
            parser.Parse();

            Language.RestoreLocalization();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ProfileDoc doc = ProfileDoc.Instance;
            if (!profile.HasValue || !doc.Open(profile.Value))
            {
                doc.New();
            }
            Analytics.Instance.Open("Profile Editor", doc.Controller == null ? Guid.Empty : doc.Controller.Guid);
            Analytics.Instance.AddEvent(doc.Doc.Title.HasTitle ? AnalyticsEvent.NamedEvent.AppOpenProfile : AnalyticsEvent.NamedEvent.AppNewProfile, doc.Doc.Title.Path);

            string dll = doc.Controller == null ? null : Filenames.MakeDeviceDLLFilename(doc.Controller.Guid);
            IProfileDevice device = LoadDevice(dll);
            EditorForm editor = new EditorForm(device, dll);
            if (device == null
                || Type.GetType("System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null
                || !RunInApplicationView(device, editor))
            {
                Application.Run(editor);
            }
            Analytics.Instance.Terminate();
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
            Type deviceClass = ViewHelpers.GetDeviceClass(Assembly.LoadFile(dll));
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
            new System.Windows.Application().Run(window);
            view.Uninitialize();
            return true;
        }
    }
}
