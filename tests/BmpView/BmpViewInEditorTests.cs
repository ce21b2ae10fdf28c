using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pr0fileEditorForms;
using Xunit;
using Zalvazo.Helpers;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEditorControl;

namespace Zalvazo.Tests.BitmapView
{
    public class BmpViewInEditorTests
    {
        [Fact]
        public void InTheEditorTheChangeViewButtonSwitchesToTheGrid()
        {
            // the controller DLL and the views where the build places them for the editor
            string editor = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Pr0fileEditor/bin/Debug/net48/"));
            string[] parts = Zalvazo.Tests.Editor.EditorDeviceTests.PlaceEditorParts();
            string dll = Path.Combine(editor, "Controllers", "37d6eb8c_03a3_4c5d_8f6c_896f31bbe98d.dll");
            IProfileDevice device = (IProfileDevice)Activator.CreateInstance(ViewHelpers.GetDeviceClass(Assembly.LoadFile(dll)));

            Assert.True(ProfileDoc.Instance.Open(Path.GetFullPath(Path.Combine(editor, "../../../../samples/RudderPedals.pr0"))));
            try
            {
                using (EditorForm form = new EditorForm(device, dll))
                {
                    form.Show();
                    TabControl tabs = form.Controls.OfType<Panel>().Single().Controls.OfType<TabControl>().Single();
                    Assert.Equal(new[] {"Grid View", "Bitmap View"}, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    tabs.SelectedIndex = 1;
                    Application.DoEvents();
                    tabs.TabPages[1].Controls[0].Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single().PerformClick();
                    Assert.Equal(0, tabs.SelectedIndex);
                    form.Close();
                }
            }
            finally
            {
                Array.ForEach(parts, folder => Directory.Delete(folder, true));
            }
        }
    }
}
