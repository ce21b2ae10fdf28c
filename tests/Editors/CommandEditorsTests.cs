/*
 * Drives the program's editor dialogs and controls through their public members,
 * reflection-invoked handlers and real key events, then checks the command, envelope and band
 * nodes they produce. Keyboard input goes through xdotool to a focused block while the message
 * loop is pumped. Context-menu entries are picked by item index after a simulated right click.
 * Modal dialogs opened by a menu entry are answered from an Application.Idle handler registered
 * before the click. All tests share the clipboard, which the constructor clears before each one.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AldeRia;
using AldeRia.Impl;
using BraveRia;
using BraveRia.Schema.SD;
using Xunit;
using Action = BraveRia.Schema.SD.Action;

namespace Zalvazo.Tests.Editors
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests never race each other
    /// for the clipboard, focus or the message loop.
    /// </summary>
    [Collection("WinForms")]
    public class CommandEditorsTests
    {
        // Each test starts from an empty clipboard, whose data object under Mono is null.
        public CommandEditorsTests() => Clipboard.Clear();

        /// <summary>
        /// Looks up an instance method by name, public or not, so a test can raise protected
        /// handlers such as OnMouseUp directly; a wrong name gives a null method and a
        /// NullReferenceException at Invoke.
        /// </summary>
        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);

        /// <summary>
        /// Reads a non-public instance field by name, such as a private menu or tool strip, and
        /// casts it to T.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>
        /// Collects a node's direct children of type T in enumeration order; a node with no such
        /// children gives an empty list.
        /// </summary>
        static System.Collections.Generic.List<T> Kids<T>(Base node)
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (Base child in node)
                if (child is T t)
                    list.Add(t);
            return list;
        }

        // Sends the key events (xdotool's "key a", "keydown a", ...) to the focused block as the X server
        // does, and lets the toolkit's messages through the message loop.
        static void Type(ActionBlockControl block, params string[] keys)
        {
            block.Focus();
            Application.DoEvents();
            // Puts the target window after each command word, so "keydown a" becomes "keydown
            // --window <handle> a"; the commands are joined into one argument string and run by
            // one xdotool call, in order.
            var args = string.Join(" ", keys.Select(k => k.Replace(" ", " --window " + block.Handle + " ")));
            // UseShellExecute must be false for the error stream to be redirected; the test waits
            // for xdotool to exit before pumping.
            using (var xdotool = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardError = true }))
                xdotool.WaitForExit();
            // X events arrive asynchronously, so ten rounds of a 20 ms sleep plus DoEvents give
            // the control time to handle them before the asserts.
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The index counts every item in the menu's collection, separators included, so the
        /// indices used below depend on the menu's exact layout.
        /// </summary>
        static void Menu(ToolStripDropDown menu, int index) => menu.Items[index].PerformClick();

        [Fact]
        public void ActionCommandDialogRecordsPressesAndReleasesIntoBlocks()
        {
            using (var dialog = new ActionCommandDialog("Jump"))
            {
                // The dialog is shown so its blocks have window handles and can take focus for the
                // typed keys.
                dialog.Show();
                Application.DoEvents();
                // Each editor panel holds its block under the same inner name, so the lookup goes
                // through the panel's name first.
                var press = (ActionBlockControl)dialog.Controls["m_press"].Controls["m_block"];
                var release = (ActionBlockControl)dialog.Controls["m_release"].Controls["m_block"];
                Type(press, "keydown a", "keydown a", "keyup a", "key Up");   // a held: its second key-down repeats
                Type(release, "key b");
                dialog.CheckPress.Checked = true;

                CommandAction cmd = dialog.Command;
                Assert.Equal("Jump", cmd.Name);
                // The dialog gives the saved command a fresh, non-empty Guid.
                Assert.NotEqual(Guid.Empty, cmd.Guid);
                var blocks = Kids<ActionBlock>(cmd);
                // The command always holds three blocks, in the order make, repeat, break.
                Assert.Equal(new[] { ActionBlock.EnumBlockType.BlockMake, ActionBlock.EnumBlockType.BlockRepeat, ActionBlock.EnumBlockType.BlockBreak },
                    blocks.Select(b => b.BlockType).ToArray());
                Assert.Equal(ActionBlock.EnumPlaybackType.PlayMacro, blocks[0].PlaybackType);
                Assert.Equal(ActionBlock.EnumPlaybackType.PlayRegular, blocks[1].PlaybackType);
                // The repeated key-down adds no action: the press block keeps one down/up pair per
                // key, in typing order, and the values on the next line alternate 1 (down) and 0
                // (up).
                Assert.Equal(new uint[] { 4, 4, 82, 82 }, Kids<Action>(blocks[0]).Select(a => a.Usage));
                Assert.Equal(new uint[] { 1, 0, 1, 0 }, Kids<Action>(blocks[0]).Select(a => a.Value));
                // The repeat block stays empty because nothing was typed into it.
                Assert.Empty(Kids<Base>(blocks[1]));
                // "key b" records a down and an up of one usage in the break block.
                Assert.Equal(new uint[] { 5, 5 }, Kids<Action>(blocks[2]).Select(a => a.Usage));
            }
        }

        [Fact]
        public void ActionCommandDialogLoadsBlocksAndKeepsGivenName()
        {
            // A command built by hand with one block of each type: only the make block uses macro
            // playback.
            var cmd = CommandAction.CreateNode(null);
            cmd.Name = "Old";
            foreach (var type in new[] { ActionBlock.EnumBlockType.BlockMake, ActionBlock.EnumBlockType.BlockRepeat, ActionBlock.EnumBlockType.BlockBreak })
            {
                var block = ActionBlock.CreateNode(cmd);
                block.BlockType = type;
                block.PlaybackType = type == ActionBlock.EnumBlockType.BlockMake ? ActionBlock.EnumPlaybackType.PlayMacro : ActionBlock.EnumPlaybackType.PlayRegular;
            }
            using (var dialog = new ActionCommandDialog("New"))
            {
                // Loading sets the check boxes from the blocks: press is checked because the make
                // block plays as a macro, repeat is not because its block plays regular.
                dialog.Command = cmd;
                Assert.True(dialog.CheckPress.Checked);
                Assert.False(dialog.CheckRepeat.Checked);
                var saved = dialog.Command;
                // The name given to the constructor replaces the loaded name "Old".
                Assert.Equal("New", saved.Name);
                // The saved break block comes back as macro playback although it was loaded as
                // regular, so the saved playback types come from the dialog's state rather than
                // from the loaded nodes.
                Assert.Equal(new[] { ActionBlock.EnumPlaybackType.PlayMacro, ActionBlock.EnumPlaybackType.PlayRegular, ActionBlock.EnumPlaybackType.PlayMacro },
                    Kids<ActionBlock>(saved).Select(b => b.PlaybackType).ToArray());
            }
        }

        /// <summary>
        /// Builds a list of action commands in the given name order, each with its own new Guid, so
        /// GetChild(0) is the first name.
        /// </summary>
        static CommandList Commands(params string[] names)
        {
            var list = CommandList.CreateNode(null);
            foreach (var name in names)
            {
                var cmd = CommandAction.CreateNode(list);
                cmd.Name = name;
                cmd.Guid = Guid.NewGuid();
            }
            return list;
        }

        // Opens the control's context menu with a right click and returns it.
        static ContextMenuStrip RightClick(Control control)
        {
            // A right release at (2, 2) opens the control's context menu, which is then read from
            // its private field.
            Call(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0));
            var menu = Field<ContextMenuStrip>(control, "m_contextmenu");
            // The menu is closed again; its items stay in place and can still be clicked with
            // PerformClick.
            menu.Close();
            return menu;
        }

        [Fact]
        public void CycleCommandDialogBuildsCycleFromCommandList()
        {
            var list = Commands("Jump", "Fire");
            using (var dialog = new CycleCommandDialog())
            {
                // The list supplies the commands the cycle menu offers: with two commands, Jump is
                // item 10 and Fire item 11.
                dialog.CommandList = list;
                dialog.Command = CommandCycle.CreateNode(null);
                dialog.EditName.Text = "Alternate";
                // The inner cycles control shares the name of the panel that holds it.
                var cycles = dialog.Controls["m_cycles"].Controls["m_cycles"];
                Menu(RightClick(cycles), 11);   // Fire
                // "Do nothing" adds an entry whose command is Guid.Empty, so the expected order
                // below is Fire, empty, Jump: one entry per pick, in pick order.
                Menu(RightClick(cycles), 8);    // do nothing
                Menu(RightClick(cycles), 10);   // Jump

                CommandCycle cmd = dialog.Command;
                Assert.Equal("Alternate", cmd.Name);
                Assert.Equal(new[] { ((CommandAction)list.GetChild(1)).Guid, Guid.Empty, ((CommandAction)list.GetChild(0)).Guid },
                    Kids<Cycle>(cmd).Select(c => c.Command));
            }
        }

        [Fact]
        public void TemporalCommandDialogBuildsTemporalFromCommandList()
        {
            var list = Commands("Jump", "Fire");
            using (var dialog = new TemporalCommandDialog())
            {
                dialog.CommandList = list;
                dialog.Command = CommandTemporal.CreateNode(null);
                dialog.EditName.Text = "Burst";
                // Single throws unless the panel holds exactly one temporal control.
                var temporal = dialog.Controls["m_temporal"].Controls.OfType<TemporalCommandControl>().Single();
                // In this menu the two commands sit at 12 and 13; each pick appends one temporal
                // entry in pick order.
                Menu(RightClick(temporal), 12);   // Jump
                Menu(RightClick(temporal), 13);   // Fire

                CommandTemporal cmd = dialog.Command;
                Assert.Equal("Burst", cmd.Name);
                Assert.Equal(new[] { ((CommandAction)list.GetChild(0)).Guid, ((CommandAction)list.GetChild(1)).Guid },
                    Kids<Temporal>(cmd).Select(t => t.Command));
            }
        }

        [Fact]
        public void EnvelopeDialogSetsCurvesInvertsAndResets()
        {
            using (var dialog = new EnvelopeDialog())
            {
                dialog.Envelope = Envelope.CreateNode(null);
                var editor = dialog.Controls["m_envelope"];
                // The radio buttons' protected OnClick is raised through reflection; each button
                // sets one curve type of the lower or upper half.
                Call(editor.Controls["m_lower_quadratic"], "OnClick", EventArgs.Empty);
                Call(editor.Controls["m_upper_cubic"], "OnClick", EventArgs.Empty);
                ((CheckBox)editor.Controls["m_invert"]).Checked = true;
                Assert.Equal(Envelope.EnumCurveType.CurveQuadratic, dialog.Envelope.LCurveType);
                Assert.Equal(Envelope.EnumCurveType.CurveCubic, dialog.Envelope.HCurveType);
                Assert.True(dialog.Envelope.Invert);

                // Choosing a straight lower curve disables the lower value box.
                Call(editor.Controls["m_lower_straight"], "OnClick", EventArgs.Empty);
                Assert.Equal(Envelope.EnumCurveType.CurveStraight, dialog.Envelope.LCurveType);
                Assert.False(editor.Controls["m_lower_value"].Enabled);

                // Reset puts the upper curve back to straight and clears Invert on both the node
                // and the check box.
                Call(editor.Controls["m_reset"], "OnClick", EventArgs.Empty);
                Assert.Equal(Envelope.EnumCurveType.CurveStraight, dialog.Envelope.HCurveType);
                Assert.False(dialog.Envelope.Invert);
                Assert.False(((CheckBox)editor.Controls["m_invert"]).Checked);
            }
        }

        /// <summary>
        /// The upper bounds of the editor's bands, in order; the last band always ends at 100.
        /// </summary>
        static uint[] Bounds(BandedEditor editor) => Kids<Band>(editor.Bands).Select(b => b.Value).ToArray();

        [Fact]
        public void BandedEditorSplitsSpacesAndClearsBands()
        {
            using (var editor = new BandedEditor())
            {
                // Each split adds a boundary at the current axis percent, so 40 and then 90 give
                // the bands 40, 90 and 100.
                editor.AxisPercent = 40;
                editor.SplitAtAxisValue();
                editor.AxisPercent = 90;
                editor.SplitAtAxisValue();
                Assert.Equal(new uint[] { 40, 90, 100 }, Bounds(editor));

                var tools = Field<ToolStrip>(editor, "toolStrip1");
                // Even spacing of three bands: 100 / 3 gives 33.3 and 66.7, rounded to 33 and 67.
                tools.Items["Even"].PerformClick();
                Assert.Equal(new uint[] { 33, 67, 100 }, Bounds(editor));
                // Clear leaves a single band that ends at 100.
                tools.Items["Clear"].PerformClick();
                Assert.Equal(new uint[] { 100 }, Bounds(editor));
            }
        }

        [Fact]
        public void AxisSensitivitySliderWritesValueToNode()
        {
            var node = MouseX.CreateNode(null);
            node.Sensitivity = 3;
            using (var form = new Form())
            {
                form.Show();
                bool? ok = null;
                // A 290-pixel track for the range 1 to 30; a release at x = 145, its middle, is
                // expected to set 15.
                var slider = new AxisSensitivitySlider(form, new System.Drawing.Rectangle(0, 0, 290, 20), 1, 30, node, System.Drawing.Brushes.White);
                // ok stays null unless InplaceFinished is raised, and Assert.True fails on null.
                slider.InplaceFinished += (s, e) => ok = e.Oked;
                Call(slider, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 145, 10, 0));
                Application.DoEvents();
                Assert.Equal(15u, node.Sensitivity);
                Assert.True(ok);
                // The slider removes itself from the form once it is done.
                Assert.DoesNotContain(slider, form.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void HotKeyDelayAndQuantizeDialogsReturnValues()
        {
            using (var hotkeys = new HotKeyDialog())
            {
                hotkeys.Show();
                // OK with no row selected neither closes the dialog nor sets an OK result.
                hotkeys.ButtonOk.PerformClick();
                Assert.True(hotkeys.Visible);
                Assert.NotEqual(DialogResult.OK, hotkeys.DialogResult);
                // Picks the one row whose Tag is 0xCD; Usage then returns that Tag.
                var item = hotkeys.ListView.Items.Cast<ListViewItem>().Single(i => (uint)i.Tag == 0xCD);
                item.Selected = true;
                hotkeys.ButtonOk.PerformClick();
                Assert.Equal(DialogResult.OK, hotkeys.DialogResult);
                Assert.Equal(0xCDu, hotkeys.Usage);
            }
            using (var delay = new SetDelayDialog())
            {
                delay.Show();
                // Value is in milliseconds and the up-down in seconds: 1500 shows as 1.5, and 0.25
                // reads back as 250.
                delay.Value = 1500;
                Assert.Equal(1.5M, delay.UpDownValue.Value);
                delay.UpDownValue.Value = 0.25M;
                delay.ButtonOk.PerformClick();
                Assert.Equal(DialogResult.OK, delay.DialogResult);
                Assert.Equal(250u, delay.Value);
            }
            using (var quantize = new QuantizeTimeDialog())
            {
                quantize.Show();
                quantize.UpDownValue.Value = 0.1M;
                // Cancel gives no OK result, yet Value still reads the up-down: 0.1 s gives 100.
                quantize.ButtonCancel.PerformClick();
                Assert.NotEqual(DialogResult.OK, quantize.DialogResult);
                Assert.Equal(100u, quantize.Value);
            }
        }

        // Answers the next modal dialog of type T the menu opens: sets its value and presses OK.
        static void Answer<T>(Func<T, NumericUpDown> box, decimal value) where T : AldeRiaRes.DialogResource
        {
            // Set to null first so the lambda can refer to itself and unsubscribe.
            EventHandler answer = null;
            // The menu opens the dialog modally and the click does not return until it closes, so
            // the answer runs from the Idle event, which the modal loop raises while it waits.
            answer = (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                // No dialog of type T yet: keep waiting for the next Idle.
                if (dialog == null) return;
                // The handler is removed before answering, so it answers one dialog only and a
                // later Answer call handles the next.
                Application.Idle -= answer;
                box(dialog).Value = value;
                dialog.ButtonOk.PerformClick();
            };
            Application.Idle += answer;
        }

        static uint[] Values(ActionBlockControl block) => Kids<Action>(block.Block).Select(a => a.Value).ToArray();

        [Fact]
        public void ActionMenuCutsCopiesPastesDeletesAndSetsDelays()
        {
            using (var form = new Form())
            {
                var block = new ActionBlockControl();
                form.Controls.Add(block);
                form.Show();
                Menu(RightClick(block), 10);    // scroll up
                Menu(RightClick(block), 11);    // scroll down
                // Scroll up and then scroll down add one action each, with values 1 and 0xFF.
                Assert.Equal(new uint[] { 1, 0xFF }, Values(block));

                Menu(RightClick(block), 6);     // select all
                // Cutting the full selection empties the block and puts both actions on the
                // clipboard under the block's own data format.
                Menu(RightClick(block), 0);     // cut
                Assert.Empty(Values(block));
                Menu(RightClick(block), 2);     // paste
                Assert.Equal(new uint[] { 1, 0xFF }, Values(block));
                Assert.Equal(2, ((System.Collections.Generic.List<ActionClipboard>)Clipboard.GetData(ActionBlockControl.ClipboardDataFormat)).Count);

                Menu(RightClick(block), 6);
                Menu(RightClick(block), 1);     // copy
                Call(block, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, block.Width - 2, 10, 0));   // caret to the end
                Menu(RightClick(block), 2);
                // A paste at the end appends the two copied actions after the two already there.
                Assert.Equal(new uint[] { 1, 0xFF, 1, 0xFF }, Values(block));

                Menu(RightClick(block), 6);
                // Registered before the menu click, because that click opens the modal delay
                // dialog and blocks until it is answered.
                Answer<SetDelayDialog>(d => d.UpDownValue, 0.25M);
                Menu(RightClick(block), 14);    // set delay
                // Every selected action gets the 0.25 s delay, stored as 250 ms.
                Assert.All(Kids<Action>(block.Block), a => Assert.Equal(250u, a.Time));
                Answer<QuantizeTimeDialog>(d => d.UpDownValue, 0.1M);
                Menu(RightClick(block), 15);    // quantize: the first action gets no delay
                Assert.Equal(new uint[] { 0, 100, 100, 100 }, Kids<Action>(block.Block).Select(a => a.Time).ToArray());

                // The selection made before the two dialogs is still in force, so delete removes
                // all four actions.
                Menu(RightClick(block), 4);     // delete
                Assert.Empty(Values(block));
            }
        }

        [Fact]
        public void SensitivitySlidersReachTheMaximumAndKeepTheGrabPoint()
        {
            var node = MouseX.CreateNode(null);
            node.Sensitivity = 3;
            var mouse = Mouse.CreateNode(null);
            mouse.XSensitivity = 11;
            using (var form = new Form())
            {
                form.Show();
                var axis = new AxisSensitivitySlider(form, new System.Drawing.Rectangle(0, 0, 290, 20), 1, 30, node, System.Drawing.Brushes.White);
                // A release 10 pixels past the 290-pixel track clamps to the maximum of 30.
                Call(axis, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 300, 10, 0));   // dragged past the right end
                Assert.Equal(30u, node.Sensitivity);

                // the handle of 11 sits at 20 to 26; grabbed at 23 and let go there
                var hat = new HatSensitivitySlider(System.Drawing.Brushes.White);
                hat.StartTracking(form, new System.Drawing.Rectangle(0, 0, 66, 20), mouse, 23, 10);
                Call(hat, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 23, 10, 0));
                // Released where it was grabbed, the handle keeps its value; the grab offset is
                // kept so the value does not jump to the pointer.
                Assert.Equal(11u, mouse.XSensitivity);
            }
        }

        [Fact]
        public void BandedEditorKeepsOneBandAndEditsInVerticalBands()
        {
            using (var editor = new BandedEditor())
            {
                // An empty bands node still shows one band that ends at 100.
                editor.Bands = Bands.CreateNode(null);
                Assert.Equal(new uint[] { 100 }, Bounds(editor));

                // 500 pixels of bands under the header, growing up from the bottom: 1% is 5 pixels
                editor.Size = new System.Drawing.Size(200, editor.CellHeight + 500);
                editor.Orientation = ControlAxis.EnumAxisOrientation.InVertical;
                int top = editor.CellHeight;
                // Mouse events at x = 100, with y measured from the top of the band area below the
                // header.
                System.Action<string, int> mouse = (name, y) => Call(editor, name, new MouseEventArgs(MouseButtons.Left, 1, 100, top + y, 0));
                // y = 150 lies 350 pixels above the bottom, 70% of 500, so the click splits there.
                mouse("OnMouseDown", 150);   // 70% up
                Assert.Equal(new uint[] { 70, 100 }, Bounds(editor));
                // 148 is 2 pixels above the boundary at 150, close enough to grab it; releasing at
                // 300, 200 pixels above the bottom, moves it to 40%.
                mouse("OnMouseDown", 148);   // the strip just above 70, dragged to 40% up
                mouse("OnMouseMove", 300);
                mouse("OnMouseUp", 300);
                Assert.Equal(new uint[] { 40, 100 }, Bounds(editor));
                // A click this close to an existing boundary neither adds a band nor moves one.
                mouse("OnMouseDown", 304);   // just under the strip at 40
                Assert.Equal(new uint[] { 40, 100 }, Bounds(editor));
            }
        }

        [Fact]
        public void CommandEditorsReportEditsButNoneAfterLoadingANamedCommand()
        {
            var cycle = CommandCycle.CreateNode(null);
            var temporal = CommandTemporal.CreateNode(null);
            var action = CommandAction.CreateNode(null);
            cycle.Name = temporal.Name = action.Name = "Jump";
            using (var d = new CycleCommandDialog())
            {
                d.Command = cycle;
                // A freshly loaded named command does not count as an edit.
                Assert.False(d.Dirty);
                Menu(RightClick(d.Controls["m_cycles"].Controls["m_cycles"]), 8);   // a cycle entry alone is an edit
                Assert.True(d.Dirty);
            }
            using (var e = new CycleCommandEditor()) { e.Command = cycle; Assert.False(e.Dirty); }
            using (var d = new TemporalCommandDialog()) { d.Command = temporal; Assert.False(d.Dirty); }
            using (var d = new ActionCommandDialog("New"))
            {
                d.Command = action;
                Assert.False(d.Dirty);
                // Shown so the release block can take focus for the typed key.
                d.Show();
                Type((ActionBlockControl)d.Controls["m_release"].Controls["m_block"], "key b");   // a block alone is an edit
                Assert.True(d.Dirty);
            }
            using (var e = new ActionCommandEditor()) { e.Command = action; Assert.False(e.Dirty); }
        }

        [Fact]
        public void ActionCommandEditorLaysTheBlockOneCellAboveTheBottom()
        {
            // With a height of 107 and cells of 50, the block starts at 107 − 50 = 57, leaving
            // room above for the 20-pixel name.
            using (var e = new ActionCommandEditor { Size = new System.Drawing.Size(471, 107), CellHeight = 50, NameHeight = 20, ShowName = true })
            {
                // the block and its scroll bar fill the last 50 pixels; the name stays above them
                Assert.Equal(57, e.Controls["m_block"].Top);
                Assert.Equal(e.Controls["m_scroll"].Top, e.Controls["m_block"].Bottom);
            }
        }

        [Fact]
        public void CopiedKeysReachTheClipboardAsTextAndActions()
        {
            using (var block = new ActionBlockControl())
            {
                // Pasting the two characters into an empty block yields four actions; copying them
                // puts them on the clipboard both as text, upper-cased here, and as a list in the
                // block's data format.
                Clipboard.SetText("ab");
                // Menu handlers take (sender, EventArgs), so null stands in for the sender.
                Call(block, "OnMenuPaste", null, EventArgs.Empty);
                Call(block, "OnMenuSelectAll", null, EventArgs.Empty);
                Call(block, "OnMenuCopy", null, EventArgs.Empty);
                Assert.Equal("AB", Clipboard.GetText());
                Assert.Equal(4, ((System.Collections.Generic.List<ActionClipboard>)Clipboard.GetData(ActionBlockControl.ClipboardDataFormat)).Count);
            }
        }
    }
}
