/*
 * Builds a temporary profile from the sample text, with a hat control and an unused action command
 * spliced in, and opens it into a grid view hosted on a visible form. The tests drive that view by
 * invoking protected mouse handlers through reflection. After each press, DoEvents pumps the
 * message loop and rethrows anything the loop caught. Modal dialogs are answered by timers
 * registered before the click that shows them. Most tests save and reopen the file, so they check
 * what was persisted rather than what the controls display. Open replaces the file, form and grid
 * fields, and Dispose closes the form and deletes the temporary file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;
using GridPlusView;
using NorvaDor;
using Xunit;
using Zalvazo.CustomArgs;
using Zalvazo.File;
using Zalvazo.Interfaces;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;
using Zalvazo.ViewData;

namespace Zalvazo.Tests.Grid
{
    /// <summary>
    /// The grid view on the sample profile (with a hat and an unused command added), driven
    /// through the mouse on the grid and its cells.
    /// </summary>
    public class GridViewTests : IDisposable
    {
        /// <summary>
        /// The controller the view is opened on; Shifts and SetsAHatTo4Way look up the same
        /// controller again from the current file.
        /// </summary>
        static readonly Guid Pedals = new Guid(Zalvazo.Alias.Aliases.ProFlightCombatRudderPedals);
        /// <summary>
        /// HID values of the controls the tests target; cells and controls found by HatHid exist
        /// only because the constructor splices a hat with that value into the sample.
        /// </summary>
        const uint Button2 = 0x00090002, ToeBrake = 0x00010030, HatHid = 0x00390001;

        /// <summary>
        /// A fresh name per test instance in the temp directory, so no two tests share a file;
        /// Dispose deletes it.
        /// </summary>
        readonly string m_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pr0");
        /// <summary>
        /// Replaced on every Open, so after SaveAndReopen it holds the reopened tree the assertions
        /// read.
        /// </summary>
        SDFile m_file;
        Form m_form;
        ViewGrid m_grid;

        /// <summary>
        /// Written by the ThreadException handler installed once in the static constructor, and
        /// cleared by DoEvents before each pump.
        /// </summary>
        static Exception s_error;

        /// <summary>
        /// CatchException mode sends exceptions thrown in event handlers to ThreadException instead
        /// of the default handling; it has to be set before any window is created, which a static
        /// constructor running ahead of the first instance guarantees.
        /// </summary>
        static GridViewTests()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => s_error = e.Exception;
        }

        // Events run in the message loop; what they throw is thrown again here.
        internal static void DoEvents()
        {
            // Clearing first keeps an error from an earlier pump from being reported again.
            s_error = null;
            Application.DoEvents();
            if (s_error != null)
                throw new Exception("in the message loop", s_error);
        }

        /// <summary>
        /// If the sample text changes so that either search string no longer matches, Replace
        /// silently leaves the text as it was, and the hat and Unused tests then fail on their
        /// lookups rather than here.
        /// </summary>
        public GridViewTests()
        {
            string text = System.IO.File.ReadAllText(Zalvazo.Tests.DocumentModel.DocumentModelTests.Sample());
            // Button 3's entry ends the list with a double bracket; the replacement puts the
            // bracket back after a hat with nine bands, 0 through 8.
            text = text.Replace("[button=0x00090003 name='Button 3']]",
                "[button=0x00090003 name='Button 3']\n        [hat=0x00390001 name=Hat way=9\n          [bands [band=0] [band=1] [band=2] [band=3] [band=4] [band=5] [band=6] [band=7] [band=8]]]]");
            // Inserts an action command named Unused at the head of the command list; no control
            // is given it, so it counts as unused.
            text = text.Replace("  [commands", "  [commands\n    [actioncommand=11111111-2222-3333-4444-555555555555 name=Unused]\n");
            System.IO.File.WriteAllText(m_path, text);
            Open();
        }

        /// <summary>
        /// Order matters here: the profile is published to the ProfileParts singleton and the form
        /// is shown before InitData runs. The grid is taken as the view's first child. The closing
        /// pump lets layout and paint run, so cell rectangles are set before a test clicks.
        /// </summary>
        void Open()
        {
            // Disposing the previous form keeps a single grid live after a reopen.
            if (m_form != null)
                m_form.Dispose();
            m_file = new SDFile();
            Assert.True(m_file.Open(m_path));
            Profile profile = (Profile)m_file.Root;
            ProfileParts.Instance.Profile = profile;
            var view = new GridViewPlus();
            m_form = new Form {Size = new Size(1000, 700)};
            m_form.Controls.Add(view);
            m_form.Show();
            view.InitData(profile, Controller.FindController(m_file.Root, Pedals));
            // The cast throws if the view's first child control is anything but a ViewGrid.
            m_grid = (ViewGrid)view.Controls[0];
            DoEvents();
        }

        public void Dispose()
        {
            m_form.Dispose();
            System.IO.File.Delete(m_path);
        }

        /// <summary>
        /// Single throws when no column, or more than one, carries the shift name, so a rename that
        /// duplicates a name fails here.
        /// </summary>
        Column Column(string shift)
        {
            return m_grid.DataGrid.Columns.Single(c => c.ShiftState.Name == shift);
        }

        /// <summary>
        /// First throws when no cell in the column holds the HID.
        /// </summary>
        static ICell Cell(Column column, uint hid)
        {
            return column.Cells.First(c => c.ContainsHid(hid));
        }

        /// <summary>
        /// The cell area is the first child of the grid's only auto-scrolling panel; presses on
        /// cells go to it, in the same coordinates Rect returns.
        /// </summary>
        Control Body
        {
            get { return m_grid.Controls.OfType<Panel>().Single(p => p.AutoScroll).Controls[0]; }
        }

        // The cell's rectangle in the grid body, as the grid laid it out.
        static Rectangle Rect(ICell cell)
        {
            return ((CellBase)cell).ControlRectangle;
        }

        /// <summary>
        /// The protected OnMouseDown is called directly, bypassing hit testing and capture; the
        /// point is in the target's client coordinates. The pump afterwards runs whatever the
        /// handler queued, such as a menu.
        /// </summary>
        static void Press(Control control, Point point, MouseButtons button)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] {new MouseEventArgs(button, 1, point.X, point.Y, 0)});
            DoEvents();
        }

        // The context menu a click opened (Mono keeps it as the keyboard capture).
        static ToolStripMenuItem MenuItem(string text)
        {
            // If no menu is open the field is null, and the next line throws.
            var menu = (ToolStripDropDown)typeof(Application).GetField("keyboard_capture", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var item = menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
            // The menu is closed before returning, so the caller's PerformClick acts on the item
            // alone.
            menu.Close();
            return item;
        }

        // Answers the next dialog of type T when it shows.
        static void OnDialog<T>(Action<T> answer) where T : Form
        {
            // Must be called before the action that shows the dialog, because ShowDialog blocks in
            // a nested loop where this timer keeps ticking every 50 ms. The timer disposes itself
            // on the first visible T, so it answers one dialog.
            var timer = new Timer {Interval = 50};
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                // Waiting for Visible makes the answer run only once the form is shown.
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Walks the node's children as objects and yields those of type T in their order, skipping
        /// the rest.
        /// </summary>
        static System.Collections.Generic.IEnumerable<T> Children<T>(Base node)
        {
            foreach (object child in node)
                if (child is T)
                    yield return (T)child;
        }

        ShiftList Shifts
        {
            // Looked up from the current file on each read, so after a reopen it reflects the
            // saved tree.
            get { return (ShiftList)Controller.FindController(m_file.Root, Pedals).FindChild(ShiftList.StaticTag); }
        }

        /// <summary>
        /// Ends any in-place edit before writing. RenamesAShiftInPlace relies on the name typed
        /// into the header editor reaching the saved file through this step.
        /// </summary>
        void SaveAndReopen()
        {
            InplaceEditManager.Instance.Close(false);
            Assert.True(m_file.Save(m_path));
            Open();
        }

        [Fact]
        public void ShowsAColumnPerShiftAndARowPerControlWithItsCommand()
        {
            Assert.Equal(new[] {"Normal", "Shifted"}, m_grid.DataGrid.Columns.Select(c => c.ShiftState.Name));
            Assert.All(m_grid.DataGrid.Columns, c => Assert.Equal(7, c.CellCount));
            // Type.EmptyTypes selects the parameterless non-public overload.
            var assigned = typeof(CellBase).GetMethod("AssignedCommand", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            Assert.Equal("Gear and flaps", ((Command)assigned.Invoke(Cell(Column("Normal"), Button2), null)).Name);
            // the shifted button 2 falls back to the normal one
            Assert.Equal("Gear and flaps", ((Command)assigned.Invoke(Cell(Column("Shifted"), Button2), null)).Name);
            // Drawing into a bitmap runs the form's paint code, so an exception while painting
            // fails the test; the image itself is not checked.
            using (var bitmap = new Bitmap(m_form.Width, m_form.Height))
                m_form.DrawToBitmap(bitmap, new Rectangle(Point.Empty, m_form.Size));
        }

        [Fact]
        public void RepaintsItsHeaderAndCellsForTheProfileItIsGiven()
        {
            bool header = false, cells = false;
            // The handlers are attached before InitData is called again, and both flags must be
            // set by the single pump that follows.
            m_grid.GridHeader.Paint += delegate { header = true; };
            Body.Paint += delegate { cells = true; };
            ((GridViewPlus)m_grid.Parent).InitData((Profile)m_file.Root, Controller.FindController(m_file.Root, Pedals));
            DoEvents();
            Assert.True(header && cells);
        }

        [Fact]
        public void AClickInAShiftsColumnSelectsThatShiftOncePerChange()
        {
            var selected = new System.Collections.Generic.List<string>();
            // Expected trace: the first press selects Shifted; the second press on the same cell
            // raises nothing, since the selection doesn't change; the header press at x=20 lies in
            // the first column and selects Normal.
            Handler<ShiftStateSelectionChangeArgs> handler = args => selected.Add(args.ShiftState.Name);
            EventsInstance.Events.ShiftStateSelectionChange.Register(handler);
            try
            {
                Press(Body, Rect(Cell(Column("Shifted"), Button2)).Location + new Size(10, 10), MouseButtons.Left);
                Press(Body, Rect(Cell(Column("Shifted"), Button2)).Location + new Size(10, 10), MouseButtons.Left);
                Press(m_grid.GridHeader, new Point(20, 8), MouseButtons.Left);
            }
            finally
            {
                // Runs in finally, so a failing press doesn't leave the header editor open or a
                // handler on the shared events that later tests see.
                InplaceEditManager.Instance.Close(false);
                EventsInstance.Events.ShiftStateSelectionChange.Unregister(handler);
            }
            Assert.Equal(new[] {"Shifted", "Normal"}, selected);
        }

        [Fact]
        public void RenamesAShiftInPlace()
        {
            // (20, 8) lies in the first column's name row, which opens a TextBox in the header.
            Press(m_grid.GridHeader, new Point(20, 8), MouseButtons.Left);
            var editor = m_grid.GridHeader.Controls.OfType<TextBox>().Single();
            editor.Text = "Flying";
            SaveAndReopen();
            Assert.Equal(new[] {"Flying", "Shifted"}, m_grid.DataGrid.Columns.Select(c => c.ShiftState.Name));
        }

        [Fact]
        public void CreatesAShiftThroughTheNewColumnAndDeletesIt()
        {
            // left without a name, the new shift is unnamed, as one renamed in place to nothing
            OnDialog<Pr0fileEditorForms.NameShiftDialog>(d =>
            {
                d.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
                // Registered from inside the first answer, so a new timer is waiting when the
                // buttons dialog follows the name dialog.
                OnDialog<Pr0fileEditorForms.ShiftButtonsDialog>(b =>
                {
                    var list = b.Controls.OfType<CheckedListBox>().Single();
                    // IndexOf gives -1 if Button 2 is not listed, and SetItemChecked then throws.
                    list.SetItemChecked(list.Items.IndexOf("Button 2"), true);
                    // Lets the check be processed before OK is pressed; the raw
                    // Application.DoEvents is used inside the timer callback rather than the
                    // wrapper.
                    Application.DoEvents();
                    b.Controls.OfType<Button>().First(x => x.DialogResult == DialogResult.OK).PerformClick();
                });
            });
            // the "create shift state" button sits at the bottom right of the last column's header
            int right = m_grid.DataGrid.Columns.Sum(c => c.Width + 1) + m_grid.DataGrid.NewShiftColumn.Width;
            Press(m_grid.GridHeader, new Point(right - 10, m_grid.GridHeader.Height - 12), MouseButtons.Left);
            Assert.Equal(new[] {"Normal", "Shifted", "Unnamed"}, m_grid.DataGrid.Columns.Select(c => c.ShiftState.Name));
            Assert.Equal(7, Column("Unnamed").CellCount);
            // Null means the shift's button selection clashes with no existing shift.
            Assert.Null(Shifts.ClashesWithSelectionSet(Column("Unnamed").ShiftState));

            // the delete button sits at the header's top right
            int x = m_grid.DataGrid.Columns.Take(2).Sum(c => c.Width + 1) + Zalvazo.ViewData.Grid.InitialColumnWidth - 8;
            // Registered before the press because the confirmation dialog is modal.
            OnDialog<Pr0fileEditorForms.AskDeleteShift>(d => d.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.Yes).PerformClick());
            Press(m_grid.GridHeader, new Point(x, 8), MouseButtons.Left);
            Assert.Equal(2, m_grid.DataGrid.Columns.Count);
            // Checks the profile's shift list as well as the grid, so the deletion reached the
            // data.
            Assert.Equal(2, Shifts.NChildren);
        }

        [Fact]
        public void AssignsACommandToAButtonFromItsMenu()
        {
            ICell cell = Cell(Column("Shifted"), Button2);
            Press(Body, Rect(cell).Location + new Size(10, 10), MouseButtons.Right);
            MenuItem("Wheel brakes").PerformClick();
            SaveAndReopen();
            var button = (ControlButton)Column("Shifted").ShiftState.FindControl(Button2);
            // Assigning a command from the menu is expected to leave the button in the bands role.
            Assert.Equal(PersistRole.EnumRoleType.RoleBands, button.RoleType);
            Assert.Equal("Wheel brakes", ProfileOperations.FindCommand(button.Command()).Name);
        }

        // The command of button 2 in the shifted shift, after a save and a reopen.
        Command ShiftedButton2Command()
        {
            // Saves first, so callers see only what reached the file.
            SaveAndReopen();
            var button = (ControlButton)Column("Shifted").ShiftState.FindControl(Button2);
            return ProfileOperations.FindCommand(button.Command());
        }

        void OpenShiftedButton2Menu()
        {
            Press(Body, Rect(Cell(Column("Shifted"), Button2)).Location + new Size(10, 10), MouseButtons.Right);
        }

        [Fact]
        public void TheWheelAndAClickActOnTheHighlightedMenuItem()
        {
            OpenShiftedButton2Menu();
            // Read from the same capture field as MenuItem, but the menu is left open so the wheel
            // and the click can reach it.
            var menu = (ToolStripDropDown)typeof(Application).GetField("keyboard_capture", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Unused").Select();
            // a step down the wheel, from "Unused" to "Wheel brakes", then a click
            typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(menu, new object[] {new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120)});
            // The click goes to the menu itself, not to an item, so it passes only if the menu
            // acts on its highlighted item.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(menu, new object[] {new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0)});
            DoEvents();
            Assert.Equal("Wheel brakes", ShiftedButton2Command().Name);
        }

        [Fact]
        public void RecordsANewMacroForAButton()
        {
            OpenShiftedButton2Menu();
            MenuItem(Pr0fileEditorForms.Localize.CommandNewMacro).PerformClick();
            var editor = Body.Controls.OfType<AldeRia.ActionCommandEditor>().Single();
            Assert.False(editor.Dirty);   // nothing typed yet: its OK would leave the button's command as it was
            // "a b" pasted into its keys: a and b pressed and released
            Clipboard.SetText("ab");
            // Invoked on the block control named m_block with a null sender; the clipboard text
            // must be set before this call.
            typeof(AldeRia.Impl.ActionBlockControl).GetMethod("OnMenuPaste", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(editor.Controls["m_block"], new object[] {null, EventArgs.Empty});
            // The editor's OK is never pressed, so the save inside ShiftedButton2Command has to
            // pick up the pasted keys.
            var block = Children<ActionBlock>(ShiftedButton2Command()).Single();
            Assert.Equal(ActionBlock.EnumPlaybackType.PlayMacro, block.PlaybackType);
            // Two entries per key, in key order, as the press and release of each.
            Assert.Equal(new uint[] {4, 4, 5, 5}, Children<BraveRia.Schema.SD.Action>(block).Select(a => a.Usage));
        }

        [Fact]
        public void MakesANewCommandForAButtonThroughTheCommandDialog()
        {
            OpenShiftedButton2Menu();
            // A right press only opens a non-modal menu, so this answer can be registered after
            // it; the dialog appears on PerformClick.
            OnDialog<AldeRia.ActionCommandDialog>(d =>
            {
                // The first TextBox takes the command's name.
                d.Controls.OfType<TextBox>().First().Text = "Lights";
                d.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            MenuItem(Pr0fileEditorForms.Localize.CommandNewAdvanced).PerformClick();
            Assert.Equal("Lights", ShiftedButton2Command().Name);
        }

        [Fact]
        public void ANameClearedInTheCommandDialogIsTheCommandsOwnAgain()
        {
            OnDialog<AldeRia.ActionCommandDialog>(d =>
            {
                d.Controls.OfType<TextBox>().First().Text = "";
                d.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            // a left click on the command of a button that has one opens it in the dialog
            Press(Body, Rect(Cell(Column("Normal"), Button2)).Location + new Size(10, CellBase.EditHeight + 8), MouseButtons.Left);
            SaveAndReopen();
            var button = (ControlButton)Column("Normal").ShiftState.FindControl(Button2);
            Assert.Equal("Gear and flaps", ProfileOperations.FindCommand(button.Command()).Name);
        }

        [Fact]
        public void ASeedCommandChosenForAButtonJoinsTheProfile()
        {
            // Loads the seed whose commands the menu offers, such as Flaps.
            Zalvazo.Tests.Editor.ProfileEditorTests.LoadPedalsDll();
            try
            {
                OpenShiftedButton2Menu();
                MenuItem("Flaps").PerformClick();
                Assert.Equal("Flaps", ShiftedButton2Command().Name);
                // Choosing a seed command also has to add it to the profile's command list.
                Assert.Contains("Flaps", Children<Command>(m_file.Root.FindChildRecursive(CommandList.StaticTag)).Select(c => c.Name));
            }
            finally
            {
                // In finally, so later tests get a seed built from nulls even if this one fails.
                Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed = new Zalvazo.DeviceSeeds.Seed(null, null, null);
            }
        }

        [Fact]
        public void MakesANewCommandForAShiftThroughTheCommandDialog()
        {
            // the shift's command row lies below the name and fallback rows of the header
            Press(m_grid.GridHeader, new Point(20, 2 * CellBase.EditHeight + 14), MouseButtons.Right);
            OnDialog<AldeRia.ActionCommandDialog>(d =>
            {
                d.Controls.OfType<TextBox>().First().Text = "Lights";
                d.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
            MenuItem(Pr0fileEditorForms.Localize.CommandNewAdvanced).PerformClick();
            SaveAndReopen();
            // Read from the reopened Normal shift, whose header the press hit at x=20.
            var shiftCommand = (ShiftCommand)Column("Normal").ShiftState.FindChild(ShiftCommand.StaticTag);
            Assert.Equal("Lights", ProfileOperations.FindCommand(shiftCommand.Command).Name);
        }

        [Fact]
        public void SetsAnAxisToBandsAndEditsThem()
        {
            ICell cell = Cell(Column("Normal"), ToeBrake);
            Press(Body, Rect(cell).Location + new Size(10, 10), MouseButtons.Right);
            MenuItem(Pr0fileEditorForms.Localize.Bands).PerformClick();
            // Switching to bands makes the cell four units high, and the axis starts with bands at
            // 33, 67 and 100.
            Assert.Equal(4, cell.NCellUnitsHigh);
            var axis = (ControlAxis)Column("Normal").ShiftState.FindControl(ToeBrake);
            Assert.Equal(new uint[] {33, 67, 100}, Children<Band>(Bands.FindBands(axis)).Select(b => b.Value));

            // the "edit bands" button sits in the middle of the axis' data row
            Rectangle rect = Rect(cell);
            // Worked point: x is the cell's horizontal middle; y skips the edit row plus 4 px,
            // then half the data row.
            Press(Body, new Point(rect.X + rect.Width / 2, rect.Y + CellBase.EditHeight + 4 + CellBase.DataHeight / 2), MouseButtons.Left);
            // After clearing, only the band at 100 remains, as the assertion below expects.
            Body.Controls.OfType<InplaceBandEditor>().Single().ClearAllBands();
            SaveAndReopen();
            axis = (ControlAxis)Column("Normal").ShiftState.FindControl(ToeBrake);
            Assert.Equal(PersistRole.EnumRoleType.RoleBands, axis.RoleType);
            Assert.Equal(new uint[] {100}, Children<Band>(Bands.FindBands(axis)).Select(b => b.Value));
        }

        [Fact]
        public void SetsADirectionalSensitivity()
        {
            ICell cell = Cell(Column("Normal"), ToeBrake);
            Press(Body, Rect(cell).Location + new Size(10, 10), MouseButtons.Right);
            MenuItem(Pr0fileEditorForms.Localize.DirectionalAxis).PerformClick();
            // the slider follows the label on the data row of the axis
            int label = TextRenderer.MeasureText(Pr0fileEditorForms.Localize.Sensitivity, SystemFonts.DefaultFont).Width;
            Press(Body, Rect(cell).Location + new Size(label + 20, CellBase.EditHeight + 10), MouseButtons.Left);
            var slider = Body.Controls.OfType<AldeRia.DirectionalSensitivitySlider>().Single();
            // Releasing the mouse a quarter of the way along the slider sets its value.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(slider, new object[] {new MouseEventArgs(MouseButtons.Left, 1, slider.Width / 4, 5, 0)});
            DoEvents();
            SaveAndReopen();
            var axis = (ControlAxis)Column("Normal").ShiftState.FindControl(ToeBrake);
            Assert.Equal(PersistRole.EnumRoleType.RoleDirectional, axis.RoleType);
            // a quarter along the 1 to 60 slider, moved from the 29 the axis started with
            Assert.InRange(((Directional)axis.FindChild(Directional.StaticTag)).Sensitivity, 14u, 17u);
        }

        [Fact]
        public void SetsAHatTo4Way()
        {
            ICell cell = Cell(Column("Normal"), HatHid);
            // Chosen from the hat's menu in the Normal column.
            Press(Body, Rect(cell).Location + new Size(10, 10), MouseButtons.Right);
            MenuItem(Pr0fileEditorForms.Localize.Way4).PerformClick();
            SaveAndReopen();
            // The way is read from the controller's control list, where the constructor spliced
            // the hat, not through a shift.
            var controls = Controller.FindController(m_file.Root, Pedals).FindChild(ControlList.StaticTag);
            Assert.Equal(5u, ((ControlHat)BaseHid.FindHid(HatHid, controls)).Way);
        }

        [Fact]
        public void ALeftClickOnAFallbackHatBandThatTheProgrammingHatLacksDoesNotFail()
        {
            // the normal hat is programmed without band 8, which the shifted hat falls back to
            System.IO.File.WriteAllText(m_path, System.IO.File.ReadAllText(m_path).Replace("[axis=0x00010035 role=bands",
                "[hat=0x00390001 role=bands [bands [band=0] [band=1] [band=2] [band=3] [band=4] [band=5] [band=6] [band=7]]]\n            [axis=0x00010035 role=bands"));
            // Reopens the edited file, replacing the profile the constructor loaded.
            Open();
            // Index 8 is the ninth band; the shifted hat shows it only through its fallback. The
            // test passes if the press and its pump throw nothing.
            ICell band = ((CellGroup)Cell(Column("Shifted"), HatHid)).ChildCells[8];
            Press(Body, Rect(band).Location + new Size(10, CellBase.EditHeight + 8), MouseButtons.Left);
        }

        [Fact]
        public void PicksAFallbackShift()
        {
            // the fallback row lies below the name row; a list that kept its paint messages would hold
            // the message loop until this timer closes it
            var timer = new Timer {Interval = 3000};
            // Closes the editor with true and disposes the timer.
            timer.Tick += delegate { timer.Dispose(); InplaceEditManager.Instance.Close(true); };
            timer.Start();
            Press(m_grid.GridHeader, new Point(20, CellBase.EditHeight + 8), MouseButtons.Left);
            // Disposing once the press returns keeps the timer from firing later in the test.
            timer.Dispose();
            var list = m_grid.GridHeader.Controls.OfType<ComboBox>().Single();
            // FindIndex gives -1 when no item reads Shifted.
            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Shifted");
            SaveAndReopen();
            // After the reopen, Normal's fallback holds Shifted's Guid.
            Assert.Equal(Column("Shifted").ShiftState.Guid, Column("Normal").ShiftState.Fallback);
        }

        [Fact]
        public void DeletesTheUnusedCommands()
        {
            ICell cell = Cell(Column("Normal"), Button2);
            Press(Body, Rect(cell).Location + new Size(10, 10), MouseButtons.Right);
            // The answer presses Delete all and then OK, so every command the dialog lists is
            // removed.
            OnDialog<Pr0fileEditorForms.UnusedCommandDialog>(d =>
            {
                d.Controls.OfType<Button>().Single(b => b.Text == "Delete all").PerformClick();
                d.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            });
            MenuItem(Pr0fileEditorForms.Localize.DeleteUnusedCommands).PerformClick();
            SaveAndReopen();
            var commands = m_file.Root.FindChildRecursive(CommandList.StaticTag);
            // Unused, added by the constructor, is gone, and the remaining commands keep their
            // order.
            Assert.Equal(new[] {"Wheel brakes", "Gear and flaps"}, Children<Command>(commands).Select(c => c.Name));
        }
    }
}
