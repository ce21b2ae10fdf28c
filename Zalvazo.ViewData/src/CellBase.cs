using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AldeRia;
using AldeRia.Utils;
using BraveRia;
using BraveRia.Schema.SD;
using BrilaDex;
using NorvaDor;
using Pr0fileEditorForms;
using Zalvazo.DeviceSeeds;
using Zalvazo.Devices;
using Zalvazo.Interfaces;
using Zalvazo.Menu;
using Zalvazo.ProfileControl;

namespace Zalvazo.ViewData
{
    /// <summary>
    /// The base of every grid cell: its sizes, the profile nodes it shows, the drawing helpers,
    /// the standard command menu and in-place command editing.
    /// </summary>
    public abstract class CellBase : ICell
    {
        #region Sizes
        /// <summary>
        /// One row unit: a 2 px gap, the name row, a 2 px gap and the command data row.
        /// </summary>
        public const int CellHeight = 50;
        /// <summary>
        /// 2 + 18 + 2 + 26 = 48, so the data row ends 2 px above the 50 px unit.
        /// </summary>
        public const int EditHeight = 18;
        public const int DataHeight = 26;

        /// <summary>
        /// Taller cells override this. Height and the header rectangles follow from it.
        /// </summary>
        public virtual int NCellUnitsHigh
        {
            get { return 1; }
        }

        /// <summary>
        /// Each unit carries one pixel for the border line below it.
        /// </summary>
        public int Height
        {
            // A cell two units high is 2 * (50 + 1) = 102 px.
            get { return NCellUnitsHigh * (CellHeight + 1); }
        }

        public virtual Rectangle ControlRectangle { get; set; }
        #endregion

        #region References
        public Control Parent { get; set; }
        public CellBase ParentCell { get; set; }
        public ControlProgrammable CellControl { get; set; }
        public Band BandData { get; set; }
        public HidControl HidControl { get; set; }
        public Brush HighlightBrush { get; set; }
        public virtual bool Highlighted { get; set; }
        public bool Disabled { get; set; }
        protected bool IsShiftButton { get; set; }

        protected Profile Profile { get; private set; }
        protected ControlList ControlList { get; private set; }
        protected CommandList CommandList { get; private set; }
        protected ShiftList ShiftList { get; private set; }
        protected Shift ShiftState { get; private set; }
        protected Notifications Notifications { get; private set; }
        protected BaseHid TemplateHid { get; private set; }

        protected NodeControl TemplateNodeControl
        {
            get { return TemplateHid as NodeControl; }
        }

        protected ControlProgrammable TemplateControlProgrammable
        {
            get { return TemplateHid as ControlProgrammable; }
        }

        protected string TemplateName
        {
            get
            {
                NodeControl control = TemplateHid as NodeControl;
                BaseHidName named = TemplateHid as BaseHidName;
                // A NodeControl's name wins over a BaseHidName's. Neither, or a null name, gives
                // an empty string.
                string name = control != null ? control.Name : named != null ? named.Name : null;
                return name ?? string.Empty;
            }
        }

        protected Bands BandsData
        {
            // Null when there is no cell control or it has no Bands child.
            get { return CellControl == null ? null : CellControl.FindChild(Bands.StaticTag) as Bands; }
        }

        protected bool ControlRoleFallback
        {
            get { return CellControl != null && CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback; }
        }

        /// <summary>
        /// The row of the control in its shift state: the index of the shift's control, or of the
        /// template when the cell has none.
        /// </summary>
        public int Index
        {
            get
            {
                if (CellControl != null)
                    return CellControl.Index;
                return TemplateNodeControl != null ? TemplateNodeControl.Index : 0;
            }
        }

        public virtual uint Hid
        {
            get
            {
                // Same order as Index: the cell control first, then the template, else 0.
                if (CellControl != null)
                    return CellControl.Hid;
                return TemplateHid != null ? TemplateHid.Hid : 0;
            }
        }

        public virtual bool ContainsChildren
        {
            get { return false; }
        }

        public virtual bool HasCellMenu
        {
            get { return true; }
        }

        protected virtual Brush CellBackground
        {
            get { return UIColors.CellBackground; }
        }

        /// <summary>
        /// Cells ask the grid to scroll to them after a change of their height.
        /// </summary>
        public static readonly INotify<ICellCallbackArgs> ICellCallback = new Notifier<ICellCallbackArgs>();

        protected CellBase()
        {
            HighlightBrush = UIColors.CellHighlight;
        }

        /// <summary>
        /// Must run before any menu or edit. Those paths call Notifications and CommandList without
        /// null checks.
        /// </summary>
        public virtual void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, BaseHid templateHid, ControlProgrammable thisControl, Notifications notify)
        {
            Profile = profile;
            ControlList = controlList;
            CommandList = commandList;
            ShiftList = shiftList;
            ShiftState = shift;
            TemplateHid = templateHid;
            CellControl = thisControl;
            Notifications = notify;
        }

        public virtual void MarkAsShiftButton()
        {
        }

        public virtual bool ContainsHid(uint hid)
        {
            return Hid == hid;
        }

        public virtual void SetCellControlReference(uint hid, HidControl control)
        {
            // HidControl changes only when the hid belongs to this cell, so cells can all be
            // offered every control.
            if (ContainsHid(hid))
                HidControl = control;
        }
        #endregion

        #region Painting and hit testing
        public void Paint(Graphics graphics, Rectangle rectangle)
        {
            // Paint always draws the cell in its not-hot state.
            PaintHot(graphics, rectangle, false, false);
        }

        public virtual void PaintHighlighted(Graphics graphics, Rectangle rectangle)
        {
        }

        protected virtual void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
        {
            FillRectangle(graphics, rectangle);
        }

        public abstract bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells);

        public virtual void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
        {
        }

        public virtual void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
        {
        }

        protected enum CellRegion
        {
            None,
            All,
            MenuButton,
            Name,
            CommandData,
            CommandDescription,
            EntireRectangle,
        }
        #endregion

        #region Rectangles
        protected static Rectangle HeaderRectangle(Rectangle rectangle)
        {
            // Keeps X, Y and Width and cuts to the first unit, so multi-unit cells share one
            // header layout.
            rectangle.Height = CellHeight;
            return rectangle;
        }

        protected static Rectangle MenuButtonRectangle(Rectangle rectangle)
        {
            // An 18 px square, 2 px in from the top and right. For X = 0 and Width = 200 it spans
            // X 180 to 198.
            return new Rectangle(rectangle.Right - EditHeight - 2, rectangle.Y + 2, EditHeight, EditHeight);
        }

        protected static Rectangle AssignmentDescriptionRectangle(Rectangle rectangle)
        {
            // Width less the button and three 2 px gaps. For Width 200 it is 176 px wide and ends
            // at X 178, 2 px before the button.
            return new Rectangle(rectangle.X + 2, rectangle.Y + 2, rectangle.Width - EditHeight - 6, EditHeight);
        }

        protected static Rectangle AssignmentDataRectangle(Rectangle rectangle)
        {
            // Starts 22 px down (2 + 18 + 2) with a 2 px margin each side.
            return new Rectangle(rectangle.X + 2, rectangle.Y + EditHeight + 4, rectangle.Width - 4, DataHeight);
        }
        #endregion

        #region Drawing helpers
        public static void DrawString(Graphics graphics, Rectangle rectangle, string text)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                // No wrapping, so long text stays on one line and ends in an ellipsis.
                format.Trimming = StringTrimming.EllipsisCharacter;
                graphics.DrawString(text ?? string.Empty, SystemFonts.DefaultFont, SystemBrushes.WindowText, rectangle, format);
            }
        }

        protected void FillRectangle(Graphics graphics, Rectangle rectangle)
        {
            graphics.FillRectangle(CellBackground, rectangle);
        }

        protected void HighlightRectangle(Graphics graphics, Rectangle rectangle)
        {
            graphics.FillRectangle(HighlightBrush, rectangle);
        }

        protected static void DrawButton(Graphics graphics, Rectangle rectangle, Icon icon, bool hot)
        {
            DrawButton(graphics, rectangle, icon, hot, UIColors.ButtonBorder);
        }

        protected static void DrawButton(Graphics graphics, Rectangle rectangle, Icon icon, bool hot, Pen border)
        {
            DrawButtonFrame(graphics, rectangle, hot, border);
            // The icon is centred unstretched; an odd leftover pixel goes to the right or bottom.
            graphics.DrawIconUnstretched(icon, new Rectangle(rectangle.X + (rectangle.Width - icon.Width) / 2, rectangle.Y + (rectangle.Height - icon.Height) / 2, icon.Width, icon.Height));
        }

        protected static void DrawButton(Graphics graphics, Rectangle rectangle, string text, bool hot)
        {
            DrawButtonFrame(graphics, rectangle, hot, UIColors.ButtonBorder);
            TextRenderer.DrawText(graphics, text, SystemFonts.DefaultFont, rectangle, SystemColors.ControlText);
        }

        private static void DrawButtonFrame(Graphics graphics, Rectangle rectangle, bool hot, Pen border)
        {
            graphics.FillRectangle(hot ? UIColors.ButtonHighlight : SystemBrushes.Control, rectangle);
            // DrawRectangle draws one pixel past width and height, so 1 is taken off to keep the
            // frame inside the rectangle.
            graphics.DrawRectangle(border, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
        }

        /// <summary>
        /// The menu button shows only while the cell is hot; otherwise its area is cleared.
        /// </summary>
        protected static void DrawMenuButton(Graphics graphics, Rectangle rectangle, Brush background, bool hotButton, bool hot)
        {
            if (!hot)
            {
                // Filling with the background clears a button drawn while the cell was hot.
                graphics.FillRectangle(background, rectangle);
                return;
            }
            DrawButtonFrame(graphics, rectangle, hotButton, UIColors.ButtonBorder);
            int x = rectangle.X + rectangle.Width / 2;
            int y = rectangle.Y + rectangle.Height / 2 - 1;
            // A downward triangle 8 px wide and 5 px high, drawn one pixel above the centre.
            graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 3) });
        }

        protected static void DrawFallbackIcon(Graphics graphics, Rectangle rectangle)
        {
            Icon icon = FallbackIcon;
            graphics.DrawIconUnstretched(icon, new Rectangle(rectangle.Right - icon.Width - 2, rectangle.Bottom - icon.Height - 2, icon.Width, icon.Height));
        }

        protected static bool IsFallingBack(PersistRole.EnumRoleType roleType)
        {
            return roleType == PersistRole.EnumRoleType.RoleFallback;
        }

        protected static bool IsFallingBack(PersistEnvelopes.EnumEnvelopeType envelopeType)
        {
            return envelopeType == PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;
        }

        /// <summary>
        /// The label, then the mouse axis sensitivity on the 1 to 30 slider it is edited with.
        /// </summary>
        protected void PaintMouseAxisSensitivitySlider(Graphics graphics, Rectangle rectangle, ControlProgrammable control, bool hot)
        {
            // RoleMouseX reads the MouseX child. Every other role reads the MouseY child.
            SensitivityNode sensitivity = control.RoleType == PersistRole.EnumRoleType.RoleMouseX
                ? control.FindChild(MouseX.StaticTag) as SensitivityNode : control.FindChild(MouseY.StaticTag) as SensitivityNode;
            // Without a sensitivity node nothing is drawn, not even the label.
            if (sensitivity == null)
                return;
            DrawString(graphics, rectangle, Localize.Sensitivity);
            int width = TextRenderer.MeasureText(Localize.Sensitivity, SystemFonts.DefaultFont).Width;
            rectangle.X += width;
            // The extra 2 px keeps the slider off the right edge.
            rectangle.Width -= width + 2;
            AxisSensitivitySlider.Draw(graphics, rectangle, 1, 30, (int)sensitivity.Sensitivity, hot, CellBackground);
        }
        #endregion

        #region Icons
        private static Icon s_blankIcon;

        /// <summary>
        /// Blank 16x16 placeholder, built as an .ico image in memory.
        /// </summary>
        private static Icon BlankIcon
        {
            get
            {
                // Built once on first use and shared by every icon property below.
                if (s_blankIcon == null)
                {
                    MemoryStream stream = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(stream);
                    w.Write((short)0); w.Write((short)1); w.Write((short)1);
                    w.Write((byte)16); w.Write((byte)16); w.Write((short)0); w.Write((short)1); w.Write((short)32);
                    // The image is 40 + 1024 + 64 = 1128 bytes and starts at offset 22, after the
                    // 6-byte header and one 16-byte entry.
                    w.Write(40 + 16 * 16 * 4 + 16 * 4); w.Write(22);
                    // The height of 32 is twice 16 because the colour rows and the mask rows are
                    // counted together.
                    w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32);
                    // 24 zero bytes complete the 40-byte header, then come 1024 bytes of pixels
                    // and 64 of mask.
                    w.Write(new byte[24 + 16 * 16 * 4 + 16 * 4]);
                    // Rewound so Icon reads the image from its first byte.
                    stream.Position = 0;
                    s_blankIcon = new Icon(stream);
                }
                return s_blankIcon;
            }
        }

        /// <summary>
        /// Every one of these returns the same shared blank icon.
        /// </summary>
        protected static Icon XIcon { get { return BlankIcon; } }
        protected static Icon YIcon { get { return BlankIcon; } }
        protected static Icon IncrementIcon { get { return BlankIcon; } }
        protected static Icon DecrementIcon { get { return BlankIcon; } }
        protected static Icon NoEntryIcon { get { return BlankIcon; } }
        protected static Icon FallbackIcon { get { return BlankIcon; } }
        protected static Icon DeleteIcon { get { return BlankIcon; } }
        protected static Icon ComboArrowIcon { get { return BlankIcon; } }
        protected static Icon PositionCenterIcon { get { return BlankIcon; } }
        protected static Icon PositionNIcon { get { return BlankIcon; } }
        protected static Icon PositionNEIcon { get { return BlankIcon; } }
        protected static Icon PositionEIcon { get { return BlankIcon; } }
        protected static Icon PositionSEIcon { get { return BlankIcon; } }
        protected static Icon PositionSIcon { get { return BlankIcon; } }
        protected static Icon PositionSWIcon { get { return BlankIcon; } }
        protected static Icon PositionWIcon { get { return BlankIcon; } }
        protected static Icon PositionNWIcon { get { return BlankIcon; } }
        #endregion

        #region Commands
        protected Guid AssignedGuid()
        {
            // The band with value 1.
            return AssignedGuid(1);
        }

        /// <summary>
        /// The command of the band with this value, read from the control the role falls back to.
        /// </summary>
        protected Guid AssignedGuid(uint value)
        {
            if (CellControl == null)
                return Guid.Empty;
            // A role that programs from another control reads that control's commands.
            ControlProgrammable control = CellControl.RoleProgramming ?? CellControl;
            return control.Command(value);
        }

        protected Command AssignedCommand()
        {
            return AssignedCommand(1);
        }

        protected Command AssignedCommand(uint value)
        {
            return ProfileOperations.FindCommand(AssignedGuid(value));
        }

        /// <summary>
        /// "Command 1", "Command 2"...: the first such name no command of the list has.
        /// </summary>
        public static string NextNewCommandName(CommandList commandList)
        {
            List<string> names = new List<string>();
            if (commandList != null)
            {
                foreach (Base child in commandList)
                {
                    Command command = child as Command;
                    if (command != null && command.Name != null)
                        names.Add(command.Name);
                }
            }
            // With "Command 1" and "Command 3" taken this returns "Command 2". A null or empty
            // list gives "Command 1".
            int number = 1;
            while (names.Contains("Command " + number))
                number++;
            return "Command " + number;
        }

        /// <summary>
        /// A command found in the seed's list rather than the profile's.
        /// </summary>
        protected bool IsSeedCommand(CommandAction command)
        {
            // Any command not parented by this cell's CommandList counts, including one with no
            // parent.
            return command != null && command.Parent != CommandList;
        }

        /// <summary>
        /// Copies a seed command into the profile's list under a new Guid.
        /// </summary>
        protected CommandAction ProcessSeedCommand(CommandAction command)
        {
            CommandAction copy = command.Clone(CommandList) as CommandAction;
            // A new Guid, so the copy and the seed command are never taken for the same command.
            copy.Guid = Guid.NewGuid();
            return copy;
        }

        /// <summary>
        /// Setting the control to fallback is tried on the profile and undone again, to see
        /// whether two controls would then drive the same mouse axis.
        /// </summary>
        protected bool RoleFallbackWouldClashWithMiceAxis(ControlProgrammable control)
        {
            if (control == null || ShiftList == null)
                return false;
            PersistRole.EnumRoleType role = control.RoleType;
            control.RoleType = PersistRole.EnumRoleType.RoleFallback;
            ShiftList.UpdateFallbacks(ShiftList);
            bool clash = ProfileOperations.ShiftStateClash(ShiftList);
            // The role is restored and the fallbacks updated again, so the profile ends as it
            // began.
            control.RoleType = role;
            ShiftList.UpdateFallbacks(ShiftList);
            return clash;
        }

        protected bool MouseTaken
        {
            get { return MouseRoleTaken(PersistRole.EnumRoleType.RoleMouse); }
        }

        protected bool MouseXTaken
        {
            get { return MouseRoleTaken(PersistRole.EnumRoleType.RoleMouseX); }
        }

        protected bool MouseYTaken
        {
            get { return MouseRoleTaken(PersistRole.EnumRoleType.RoleMouseY); }
        }

        private bool MouseRoleTaken(PersistRole.EnumRoleType role)
        {
            if (ShiftState == null)
                return false;
            try
            {
                // An InvalidOperationException from the lookup is counted as the axis being taken.
                return ProfileOperations.GetControlAssignedToMouseAxis(ShiftState, role) != null;
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }
        #endregion

        #region Menus
        protected ColouredMenuStrip GetStandardMenu(ColouredMenuStrip menu, Guid current, MenuItemEventArgs args, bool ignoreCheck, ControlButton button)
        {
            // The overloads differ only in how a chosen command is paired with its target.
            return GetStandardMenu(menu, current, args, ignoreCheck, ca => new MenuItemAssignCommandEventArgs(button, ca));
        }

        protected ColouredMenuStrip GetStandardMenu(ColouredMenuStrip menu, Guid current, MenuItemEventArgs args, bool ignoreCheck, Band band)
        {
            return GetStandardMenu(menu, current, args, ignoreCheck, ca => new MenuItemAssignCommandEventArgs(band, ca));
        }

        protected ColouredMenuStrip GetStandardMenu(ColouredMenuStrip menu, Guid current, MenuItemEventArgs args, bool ignoreCheck, Band band, Bands bands)
        {
            return GetStandardMenu(menu, current, args, ignoreCheck, ca => new MenuItemAssignCommandEventArgs(bands, band, ca));
        }

        protected ColouredMenuStrip GetStandardMenu(ColouredMenuStrip menu, Guid current, MenuItemEventArgs args, bool ignoreCheck, Directional directional, Direction direction)
        {
            return GetStandardMenu(menu, current, args, ignoreCheck, ca => new MenuItemAssignCommandEventArgs(directional, direction, ca));
        }

        /// <summary>
        /// New key presses, new macro, new advanced command, delete unused commands, then the
        /// profile's and the seed's commands by name. The command in effect is checked, none
        /// when the target is programmed with no command (ignoreCheck).
        /// </summary>
        private ColouredMenuStrip GetStandardMenu(ColouredMenuStrip menu, Guid current, MenuItemEventArgs args, bool ignoreCheck, Func<CommandAction, MenuItemAssignCommandEventArgs> assign)
        {
            if (menu == null)
                menu = new ColouredMenuStrip();

            // These fixed items carry args in Tag; the delete item carries none.
            menu.Items.AddRange(new ToolStripItem[]
                {
                StandardMenuItem(Localize.CommandNewKeyPresses, Localize.KeyCmd, args, OnMenuItemNewKeyPressesClick),
                StandardMenuItem(Localize.CommandNewMacro, Localize.MacroCmd, args, (sender, e) => NewCommand(sender, EditFlags.Macro)),
                StandardMenuItem(Localize.CommandNewAdvanced, Localize.AdvCmd, args, (sender, e) => NewCommand(sender, EditFlags.Advanced)),
                new ToolStripSeparator(),
                StandardMenuItem(Localize.DeleteUnusedCommands, Localize.DeleteBmp, null, DeleteUnusedCommandsClick),
                new ToolStripSeparator(),
                });

            // The command items carry the command in Tag; it is paired with the target here.
            int first = menu.Items.Count;
            // A ref argument must have the parameter's exact type, hence the ContextMenuStrip
            // copy.
            ContextMenuStrip strip = menu;
            // With ignoreCheck, null is passed as the current command, so no item is checked.
            CommandListEditor.Instance.AddCommandsTo(ignoreCheck ? null : ProfileOperations.FindCommand(current), OnAssignCommandClick, ref strip);
            for (int i = first; i < menu.Items.Count; i++)
                menu.Items[i].Tag = assign(menu.Items[i].Tag as CommandAction);
            return menu;
        }

        private static ToolStripMenuItem StandardMenuItem(string text, Image image, MenuItemEventArgs args, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, image, click);
            // Magenta pixels of the menu images are drawn transparent.
            item.ImageTransparentColor = Color.Magenta;
            item.Tag = args;
            return item;
        }

        protected void OnAssignCommandClick(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            MenuItemAssignCommandEventArgs args = item == null ? null : item.Tag as MenuItemAssignCommandEventArgs;
            if (args == null || args.CommandAction == null)
                return;

            // A seed command chosen becomes one of the profile's.
            CommandListEditor.Instance.AddCommandToCommandList(args.CommandAction);
            // The command is added to the list before being assigned, so the Guid stored refers to
            // a command the profile holds.
            object changed = AssignCommand(args, args.CommandAction);
            Notifications.CallDataChanged(changed);
            if (Parent != null)
                Parent.Invalidate();
        }

        /// <summary>
        /// Assigns the command to what the menu was opened on and returns the node changed. A
        /// fallback band is first copied into this control's own bands.
        /// </summary>
        private object AssignCommand(MenuItemAssignCommandEventArgs args, CommandAction action)
        {
            if (args.CellControl != null)
            {
                // Precedence is the cell control, then up, then down, then a band; only the first
                // present target changes.
                args.CellControl.AssignCommand(action, true);
                return args.CellControl;
            }
            if (args.DirectionalUp != null)
            {
                args.DirectionalUp.Up = action.Guid;
                args.DirectionalUp.Save = true;
                return args.DirectionalUp;
            }
            if (args.DirectionalDown != null)
            {
                args.DirectionalDown.Down = action.Guid;
                args.DirectionalDown.Save = true;
                return args.DirectionalDown;
            }
            Band band = args.BandData;
            if (band == null && args.FallbackBand != null)
            {
                // The fallback bands are cloned under this control and saved. The band whose Value
                // matches is the one changed, and the last match wins.
                Bands own = args.FallbackBands.Clone(CellControl) as Bands;
                own.Save = true;
                foreach (Base child in own)
                {
                    Band copy = child as Band;
                    if (copy != null && copy.Value == args.FallbackBand.Value)
                        band = copy;
                }
            }
            // With no band either, nothing changes and the cell control is reported as changed.
            if (band == null)
                return CellControl;
            band.Command = action.Guid;
            // The nearest programmable ancestor switches to RoleBands so the band's command takes
            // effect.
            for (Base node = band.Parent; node != null; node = node.Parent)
            {
                ControlProgrammable control = node as ControlProgrammable;
                if (control != null)
                {
                    control.RoleType = PersistRole.EnumRoleType.RoleBands;
                    break;
                }
            }
            return band;
        }

        protected void OnMenuItemUnprogrammedClick(object sender, EventArgs e)
        {
            SetRole(PersistRole.EnumRoleType.RoleUnprogrammed);
        }

        protected void OnMenuItemFallbackClick(object sender, EventArgs e)
        {
            SetRole(PersistRole.EnumRoleType.RoleFallback);
        }

        private void SetRole(PersistRole.EnumRoleType role)
        {
            // CellControl must not be null here.
            CellControl.RoleType = role;
            Notifications.CallDataChanged(CellControl);
            if (Parent != null)
                Parent.Invalidate();
        }

        protected void OnMenuItemNewKeyPressesClick(object sender, EventArgs e)
        {
            NewCommand(sender, EditFlags.Command);
        }

        /// <summary>
        /// A new command, edited as the flags say, for what the menu item's MenuItemEventArgs name.
        /// </summary>
        private void NewCommand(object sender, EditFlags flags)
        {
            ToolStripItem item = sender as ToolStripItem;
            MenuItemEventArgs args = item == null ? null : item.Tag as MenuItemEventArgs;
            if (args == null)
                return;
            // Same precedence as AssignCommand. Band wins over FallbackBand.
            if (args.Control != null)
                EditCommand(null, args.WorkingRectangle, args.Control, flags);
            else if (args.DirectionalUp != null)
                EditCommand(null, args.WorkingRectangle, args.DirectionalUp, Direction.Up, flags);
            else if (args.DirectionalDown != null)
                EditCommand(null, args.WorkingRectangle, args.DirectionalDown, Direction.Down, flags);
            else if (args.Band != null || args.FallbackBand != null)
                EditCommand(null, args.WorkingRectangle, args.Band ?? args.FallbackBand, flags);
        }

        protected void DeleteUnusedCommandsClick(object sender, EventArgs e)
        {
            using (DeleteUnusedCommandDlg dialog = new DeleteUnusedCommandDlg(Profile, CommandList, Notifications))
            {
                dialog.ShowDialog(Parent);
            }
        }

        protected void OnDataChanged(object sender, InplaceEditFinishedEventArgs e)
        {
            Notifications.CallDataChanged(CellControl);
            if (Parent != null)
                Parent.Invalidate();
        }
        #endregion

        #region Editing
        protected void EditCommand(CommandAction action, Rectangle rectangle, ControlButton button, EditFlags flags)
        {
            EditCommand(action, rectangle, flags, () => new InplaceEditSimpleCommand(CommandList, action, button, Notifications),
                ca => AssignCommand(new MenuItemAssignCommandEventArgs(button, ca), ca));
        }

        protected void EditCommand(CommandAction action, Rectangle rectangle, Band band, EditFlags flags)
        {
            EditCommand(action, rectangle, flags, () => new InplaceEditSimpleCommand(CommandList, action, band, Notifications),
                ca => AssignCommand(new MenuItemAssignCommandEventArgs(band, ca), ca));
        }

        protected void EditCommand(CommandAction action, Rectangle rectangle, Directional directional, Direction direction, EditFlags flags)
        {
            EditCommand(action, rectangle, flags, () => new InplaceEditSimpleCommand(CommandList, action, directional, direction == Direction.Up, Notifications),
                ca => AssignCommand(new MenuItemAssignCommandEventArgs(directional, direction, ca), ca));
        }

        /// <summary>
        /// The name row edits the command's name; otherwise a simple command (or a new one) is
        /// edited in place over the rectangle and any other, or a new advanced one, opens the
        /// command dialog.
        /// </summary>
        private void EditCommand(CommandAction action, Rectangle rectangle, EditFlags flags, Func<InplaceEditSimpleCommand> inplaceEditor, Func<CommandAction, object> assign)
        {
            // Any open in-place editor is closed first, so only one is registered at a time.
            InplaceEditManager.Instance.Close(false);

            // A name edit needs an existing command; with a null action the flags fall through to
            // the paths below.
            if (flags == EditFlags.Name && action != null)
            {
                InplaceEditCommandName name = new InplaceEditCommandName(Notifications);
                // Kept hidden until it has been added, filled and placed.
                name.Visible = false;
                Parent.Controls.Add(name);
                name.Cmnd = action;
                name.BorderStyle = BorderStyle.None;
                name.Location = new Point(rectangle.X + 2, rectangle.Y + 2);
                // Same width as AssignmentDescriptionRectangle, so the name editor covers the name
                // row.
                name.Width = rectangle.Width - EditHeight - 6;
                InplaceEditManager.Instance.Register(name);
                name.Visible = true;
                name.SelectAll();
                name.Focus();
                return;
            }

            // Advanced always opens the dialog. Any other flag edits a new or simple command in
            // place.
            if (flags != EditFlags.Advanced && (action == null || CommandOperations.IsSimpleCommand(action)))
            {
                InplaceEditSimpleCommand inplace = inplaceEditor();
                inplace.Visible = false;
                Parent.Controls.Add(inplace);
                InplaceEditManager.Instance.Register(inplace);
                inplace.Location = rectangle.Location;
                inplace.Width = rectangle.Width;
                // At least one full unit tall, even over a shorter rectangle.
                inplace.Height = Math.Max(rectangle.Height, CellHeight);
                // The editor works on an unparented clone, so the original is untouched until the
                // editor commits. A new command is a macro only for the Macro flag.
                inplace.Command = action != null ? action.Clone(null) as CommandAction : flags == EditFlags.Macro ? NewMacro() : CommandAction.CreateNode(null);
                inplace.ShowName = false;
                inplace.Visible = true;
                inplace.Select();
                inplace.Focus();
                return;
            }

            // A name cleared in the dialog falls back to the command's own, and only a new command's to the next generated one.
            string oriName = action != null ? action.Name : null;
            // Only a new command gets a generated name filled in.
            ActionCommandDialog dialog = action == null ? new ActionCommandDialog(NextNewCommandName(CommandList)) : new ActionCommandDialog();
            dialog.Command = action ?? CommandAction.CreateNode(null);
            if (dialog.ShowDialog(Parent) == DialogResult.OK)
            {
                CommandAction result = dialog.Command;
                if (string.IsNullOrEmpty(result.Name))
                    result.Name = string.IsNullOrEmpty(oriName) ? NextNewCommandName(CommandList) : oriName;
                // A different object back from the dialog is a new command. It is parented and
                // assigned; an edited existing one only raises a change.
                if (result != action)
                {
                    // Parented before assign, so the target gets a command that is already in the
                    // list.
                    result.Parent = CommandList;
                    Notifications.CallDataChanged(assign(result));
                }
                Notifications.CallDataChanged(result);
            }
        }

        /// <summary>
        /// A new command of one press block that plays as a macro.
        /// </summary>
        private static CommandAction NewMacro()
        {
            CommandAction command = CommandAction.CreateNode(null);
            // CreateNode(command) makes the block a child of the new command.
            ActionBlock actionBlock = ActionBlock.CreateNode(command);
            actionBlock.BlockType = ActionBlock.EnumBlockType.BlockMake;
            actionBlock.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
            return command;
        }
        #endregion
    }
}
