using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zalvazo.Devices;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;
using Zalvazo.Tests.Devices;

namespace Zalvazo.Tests.Editor
{
    /// <summary>
    /// The editor as the tray starts it, "-l" and the link of the Windows stand-in's pedals, in a
    /// domain of its own; the pedals report one input (X 0x100, Y 5, Rz 0x3ff).
    /// </summary>
    [Collection("win32 stand-in")]
    public class EditorDeviceTests
    {
        static readonly Guid PedalsAlias = new Guid("37d6eb8c-03a3-4c5d-8f6c-896f31bbe98d");

        /// <summary>
        /// The controller DLLs and the views where the build places them for the editor, copied
        /// into the same folders beside the tests (Folders); the caller deletes the folders returned.
        /// </summary>
        internal static string[] PlaceEditorParts()
        {
            string editor = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Pr0fileEditor/bin/Debug/net48/"));
            string[] folders = { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controllers"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Views") };
            foreach (string folder in folders)
            {
                Directory.CreateDirectory(folder);
                foreach (string file in Directory.GetFiles(Path.Combine(editor, Path.GetFileName(folder))))
                    System.IO.File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            }
            return folders;
        }

        static AppDomain RunForThePedals()
        {
            string[] parts = PlaceEditorParts();
            using (StubFolder stub = new StubFolder())
            {
                stub.Put("ioctl_a06.bin", PedalsAlias.ToByteArray());
                stub.Put("read.bin", 0, 0x00, 0x01, 5, 0, 0xff, 0x03);
                DeviceList list = new DeviceList(TorontoDevice.InterfaceGuid);
                list.EnumerateExistingDevices();
                AppDomain domain = AppDomain.CreateDomain("editor", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "false" });
                domain.DoCallBack(CloseOnValues);
                try
                {
                    domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pr0fileEditor.exe"), new[] { "-l" + list.Devices.Single().LinkName });
                }
                finally
                {
                    Array.ForEach(parts, folder => Directory.Delete(folder, true));
                }
                return domain;
            }
        }

        /// <summary>
        /// Keeps the values the views are given, the views shown and the profile's controller, and closes it once
        /// three values came (or after five seconds).
        /// </summary>
        static void CloseOnValues()
        {
            List<int> values = new List<int>();
            EventsInstance.Events.ControlValueChanged.Register(args => values.Add(args.Value));
            Timer timer = new Timer { Interval = 100 };
            int ticks = 0;
            timer.Tick += delegate
            {
                Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (editor != null && (values.Count == 3 || ++ticks == 50))
                {
                    timer.Dispose();
                    AppDomain.CurrentDomain.SetData("values", string.Join(" ", values));
                    AppDomain.CurrentDomain.SetData("views", string.Join(", ", editor.Controls.OfType<Panel>().Single().Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(p => p.Text)));
                    AppDomain.CurrentDomain.SetData("controller", ProfileDoc.Instance.Controller.Guid);
                    editor.Close();
                }
            };
            timer.Start();
        }

        [Fact]
        public void TheEditorForADeviceOpensOnANewProfileOfTheControllerOfItsAlias()
        {
            AppDomain domain = RunForThePedals();
            Assert.Equal("Grid View, Bitmap View", domain.GetData("views"));
            Assert.Equal(PedalsAlias, domain.GetData("controller"));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void TheDevicesInputReachesTheViewsAsControlValues()
        {
            AppDomain domain = RunForThePedals();
            Assert.Equal("256 5 1023", domain.GetData("values"));
            AppDomain.Unload(domain);
        }
    }
}
