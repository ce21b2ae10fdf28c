using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.Devices;
using Zalvazo.Exceptions;
using Zalvazo.Interfaces;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;
using Zalvazo.Tests.AppCore;
using Zalvazo.Tests.Grid;
using Zalvazo.ViewData;

namespace Zalvazo.Tests.BitmapView
{
    /// <summary>
    /// The bitmap view in a form on the sample profile, with the rudder pedals' view definition.
    /// </summary>
    public class BmpViewTests : IDisposable
    {
        const uint Rudder = 0x00010035, Button1 = 0x00090001;
        static readonly Color Static = Color.FromArgb(224, 224, 224), Active = Color.FromArgb(255, 140, 0);

        readonly Form m_form = new Form {Size = new Size(900, 500)};
        readonly BmpView.View m_view = new BmpView.View {Dock = DockStyle.Fill};
        /// <summary>
        /// xUnit builds this class once per test, so each test gets its own form, view and freshly
        /// read profile, which Dispose closes.
        /// </summary>
        readonly Profile m_profile = ProfileOperationsTests.LoadSample();

        // Events run in the message loop; what they throw is thrown again here.
        static void DoEvents() => GridViewTests.DoEvents();

        public BmpViewTests()
        {
            ProfileParts.Instance.Profile = m_profile;
            m_form.Controls.Add(m_view);
            m_view.Initialize(BmpViewSchemaTests.RudderPedals());
            m_form.Show();
            // The view shows the sample's controller whose guid is the combat rudder pedals alias.
            m_view.InitData(m_profile, Controller.FindController(m_profile, new Guid(Zalvazo.Alias.Aliases.ProFlightCombatRudderPedals)));
            DoEvents();
        }

        public void Dispose()
        {
            m_view.Close();
            m_form.Dispose();
        }

        // What the screen shows at this point of the view.
        Color Pixel(int x, int y)
        {
            // Pending repaints must run first, or the pixel read can be stale.
            DoEvents();
            // CopyFromScreen reads the real screen, so the form has to be shown and not covered by
            // another window.
            using (var bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(m_view.PointToScreen(new Point(x, y)), Point.Empty, bitmap.Size);
                return bitmap.GetPixel(0, 0);
            }
        }

        string Button1Command()
        {
            ICell cell = m_view.DataView.DataGrid.Columns.Single().Cells.First(c => c.ContainsHid(Button1));
            // AssignedCommand is not public and is reached through reflection; Type.EmptyTypes
            // picks the overload without parameters.
            var assigned = typeof(CellBase).GetMethod("AssignedCommand", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ((Command)assigned.Invoke(cell, null)).Name;
        }

        [Fact]
        public void ShowsThePictureAndTheCommandsOfTheFirstShiftBesideIt()
        {
            Assert.Equal(Static.ToArgb(), Pixel(5, 5).ToArgb());
            // The command grid sits to the right of the picture, starting at x 360 or beyond.
            Assert.True(m_view.DataView.Parent.Left >= 360);
            Assert.Equal("Normal", m_view.DataView.CurrentDisplayedShift.Name);
            Assert.Equal("Wheel brakes", Button1Command());
        }

        [Fact]
        public void AChangeOfShiftShowsItsCommands()
        {
            // The sample's second shift, whose Button1 command differs from that of the first
            // shift.
            Shift shifted = (Shift)m_profile.FindChildRecursive(ShiftList.StaticTag).GetChild(1);
            EventsInstance.Events.ShiftStateSelectionChange.Broadcast(new ShiftStateSelectionChangeArgs(shifted));
            Assert.Same(shifted, m_view.DataView.DataGrid.Columns.Single().ShiftState);
            Assert.Equal("Gear and flaps", Button1Command());
        }

        [Fact]
        public void AnAxisOutsideItsDeadzoneIsHighlighted()
        {
            // the rudder rests at 0x200 with a deadzone of 0x20
            EventsInstance.Events.ControlValueChanged.Broadcast(new HidControlEventArgs(Rudder, 0x220, null));
            // 0x220 − 0x200 = 0x20 lies on the deadzone's edge, so the rudder still shows Static;
            // 0x221, one further, must show Active.
            Assert.Equal(Static.ToArgb(), Pixel(180, 120).ToArgb());
            EventsInstance.Events.ControlValueChanged.Broadcast(new HidControlEventArgs(Rudder, 0x221, null));
            Assert.Equal(Active.ToArgb(), Pixel(180, 120).ToArgb());
            // This point belongs to another control and stays Static.
            Assert.Equal(Static.ToArgb(), Pixel(60, 120).ToArgb());
            // Back at rest, the highlight has to go.
            EventsInstance.Events.ControlValueChanged.Broadcast(new HidControlEventArgs(Rudder, 0x200, null));
            Assert.Equal(Static.ToArgb(), Pixel(180, 120).ToArgb());
        }

        [Fact]
        public void AChangeViewButtonAsksForItsView()
        {
            string asked = null;
            Handler<SetViewByIdArgs> handler = args => asked = args.Id;
            EventsInstance.Events.SetViewById.Register(handler);
            try
            {
                Button button = m_view.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single();
                // The button sits on the bottom edge of the view.
                Assert.Equal(m_view.Height - button.Height, button.Top);
                button.PerformClick();
            }
            finally
            {
                EventsInstance.Events.SetViewById.Unregister(handler);
            }
            Assert.Equal("GridPlusView", asked);
        }

        [Fact]
        public void WithoutItsDefinitionTheViewFails()
        {
            var view = new BmpView.View();
            // A resource prefix with no view definition behind it makes Initialize throw
            // ViewFailedException.
            Assert.Throws<ViewFailedException>(() => view.Initialize(new ViewInterface(typeof(BmpViewTests).Assembly, "Zalvazo.Tests.None")));
            view.Close();
        }
    }
}
