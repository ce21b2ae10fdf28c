/*
 * Presents a hat control in the profile editor as a cell group. A header cell shows and changes
 * the hat's assignment, and one child cell per direction band follows when the hat is assigned to
 * buttons. The header reads the role from the cell's programming control. It paints the assignment
 * text and, for a mouse role, a sensitivity slider. It also opens a context menu whose handlers
 * write the role or way count back to the hat, send a data-changed notification and repaint the
 * parent. The group builds its band cells once from the hat's Bands child and picks the nine-cell
 * or five-cell list by the way count each time ChildCells is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;
using AldeRia;
using AldeRia.Utils;
using BrilaDex;
using Zalvazo.Menu;
using Zalvazo.ProfileControl;
using Pr0fileEditorForms;

namespace Zalvazo.ViewData
{
    public class Hat : CellGroup
    {
        /// <summary>
        /// Header row of the group: it paints the current assignment, hit-tests the menu button and
        /// slider areas, and turns menu picks into changes on the hat.
        /// </summary>
        private class Header : CellBase
        {
            private ControlHat m_hat;
            /// <summary>
            /// The menu-item click handlers are built once in the constructor, so every menu the
            /// header shows reuses the same delegate instances.
            /// </summary>
            private EventHandler m_buttons;
            private EventHandler m_8Way;
            private EventHandler m_4Way;
            private EventHandler m_Mouse;

            public Header( ControlHat hat ) : base()
            {
                m_hat = hat;
                m_8Way = new EventHandler(Way8_Click);
                m_4Way = new EventHandler(Way4_Click);
                m_Mouse = new EventHandler(Mouse_Click);
                m_buttons = new EventHandler(Buttons_Click);
            }

            /// <summary>
            /// True when the hat held by this header currently has the mouse role; used to tick the
            /// Mouse menu item.
            /// </summary>
            public bool Mouse
            {
                get { return PersistRole.EnumRoleType.RoleMouse == Hat.RoleType; }
            }

            protected override Brush CellBackground
            {
                get { return UIColors.CellHeader; }
            }

            /// <summary>
            /// Way count of the template control; 0 when that control is not a ControlHat, in which
            /// case neither way menu item is ticked and ChildCells stays empty.
            /// </summary>
            public uint Way
            {
                get
                {
                    ControlHat hat = TemplateControlProgrammable as ControlHat;
                    return hat == null ? 0 : hat.Way;
                }
            }

            public ControlHat Hat
            {
                get
                {
                    return m_hat;
                }
            }

            /// <summary>
            /// Paint order matters: the base paint comes first, then the assignment text and
            /// optional slider over it, and the highlight and fallback icon last so they sit on
            /// top.
            /// </summary>
            protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
            {
                base.PaintHot(graphics, rectangle, hot, hotButton);

                PersistRole.EnumRoleType roleType = CellControl.RoleType;
                ControlProgrammable programmingControl = CellControl.RoleProgramming;

                PaintHatAssignment(graphics, AssignmentDescriptionRectangle(rectangle), programmingControl);
                if (programmingControl != null && PersistRole.EnumRoleType.RoleMouse == programmingControl.RoleType)
                {
                    PaintMouseSensitivitySlider(graphics, AssignmentDataRectangle(rectangle), programmingControl, hot);
                }
                if (Highlighted) HighlightRectangle(graphics, rectangle);
                if (IsFallingBack(roleType)) DrawFallbackIcon(graphics, rectangle);
            }

            /// <summary>
            /// Builds the label from the template name plus the assigned role, so a hat assigned to
            /// buttons reads as name, " = ", then the localized Buttons text. The unprogrammed
            /// suffix is added only for a real hat, and any other role shows the bare name.
            /// </summary>
            private void PaintHatAssignment(Graphics graphics, Rectangle rectangle, ControlProgrammable assignmentControl)
            {
                var dataRectangle = rectangle;
                FillRectangle(graphics, dataRectangle);
                string role = TemplateName;
                if (assignmentControl != null)
                {
                    switch (assignmentControl.RoleType)
                    {
                        case PersistRole.EnumRoleType.RoleUnprogrammed:
                            if (m_hat.IsRealHat)
                            {
                                role += " = " + Localize.Pov;
                            }
                            break;
                        case PersistRole.EnumRoleType.RoleBands:
                            role += " = " + Localize.Buttons;
                            break;
                        case PersistRole.EnumRoleType.RoleMouse:
                            role += " = " + Localize.Mouse;
                            break;
                    }
                }

                DrawString(graphics, dataRectangle, role);
            }

            /// <summary>
            /// Returns the first Mouse child enumerated from the control, or null when the control
            /// is null or holds none.
            /// </summary>
            private static Mouse MouseRole(ControlProgrammable assignmentControl)
            {

                if (assignmentControl != null)
                {
                    foreach (Base b in assignmentControl)
                    {
                        var mouse = b as Mouse;
                        if (mouse != null) return mouse;
                    }
                }
                return null;
            }

            /// <summary>
            /// Lays out left to right: the Sensitivity label, then the X/Y icons, then the slider
            /// in whatever width is left. Each step moves X right and shrinks Width by the space it
            /// used. Without a mouse role the area is filled with the background, which clears any
            /// slider painted earlier.
            /// </summary>
            private void PaintMouseSensitivitySlider(Graphics graphics, Rectangle rectangle, ControlProgrammable assignmentControl, bool hot)
            {
                var mouseRole = MouseRole(assignmentControl);
                if (mouseRole != null && assignmentControl.RoleType == PersistRole.EnumRoleType.RoleMouse)
                {
                    DrawString(graphics, rectangle, Localize.Sensitivity);
                    var x = TextRenderer.MeasureText(Localize.Sensitivity, SystemFonts.DefaultFont).Width;
                    rectangle.X += x;
                    rectangle.Width -= x;
                    x = DrawSliderIcons(graphics, rectangle);
                    rectangle.X += x;
                    rectangle.Width -= x;
                    MouseSlider.Draw(graphics, rectangle, mouseRole, hot, CellBackground);
                }
                else
                {
                    FillRectangle(graphics, rectangle);
                }
            }

            /// <summary>
            /// The X icon is drawn at the top and the Y icon 12 pixels above the bottom edge. The
            /// fixed return of 16 is the width the caller skips, and MouseSliderRectangle adds the
            /// same 16.
            /// </summary>
            private static int DrawSliderIcons(Graphics graphics, Rectangle rectangle)
            {
                graphics.DrawIconUnstretched(XIcon, rectangle);
                rectangle.Y += rectangle.Height - 12;
                graphics.DrawIconUnstretched(YIcon, rectangle);
                return 16;
            }

            /// <summary>
            /// Repeats the offsets used by PaintMouseSensitivitySlider (label width plus 16), so
            /// hit-testing and clicks target the area where the slider is drawn; both must change
            /// together.
            /// </summary>
            private Rectangle MouseSliderRectangle(Rectangle rectangle)
            {
                var x = TextRenderer.MeasureText(Localize.Sensitivity, SystemFonts.DefaultFont).Width + 16;
                rectangle = AssignmentDataRectangle(rectangle);
                rectangle.X += x;
                rectangle.Width -= x;
                return rectangle;
            }

            /// <summary>
            /// Menu items are ticked for the current state, disabled when the choice would clash,
            /// and otherwise given a click handler, so picking the ticked item does nothing.
            /// </summary>
            protected void DisplayCommandMenu(Control parent, int x, int y)
            {
                // Parent is stored here because the click handlers call Parent.Invalidate after
                // the menu closes.
                Parent = parent;
                x += -10; y = y;

                bool commandsAssigned = m_hat.RoleType == PersistRole.EnumRoleType.RoleBands;
                bool fallbackAssigned = m_hat.RoleType == PersistRole.EnumRoleType.RoleFallback;
                bool unassigned = m_hat.RoleType == PersistRole.EnumRoleType.RoleUnprogrammed;
                var cms = new ColouredMenuStrip();
                var unassignedMenuItem = new ToolStripMenuItem();
                unassignedMenuItem.Text = Localize.Unprogrammed;
                if (unassigned)
                    unassignedMenuItem.CheckState = CheckState.Checked;
                else unassignedMenuItem.Click += new EventHandler(OnMenuItemUnprogrammedClick);

                var fallbackMenuItem = new ToolStripMenuItem();
                fallbackMenuItem.Text = Localize.Fallback;
                if (fallbackAssigned)
                    fallbackMenuItem.CheckState = CheckState.Checked;
                else if (RoleFallbackWouldClashWithMiceAxis(CellControl)) fallbackMenuItem.Enabled = false;
                else fallbackMenuItem.Click += new EventHandler(OnMenuItemFallbackClick);

                var commandsMenuItem = new ToolStripMenuItem();
                commandsMenuItem.Text = Localize.Buttons;
                if (commandsAssigned)
                    commandsMenuItem.CheckState = CheckState.Checked;
                else commandsMenuItem.Click += m_buttons;

                // Way 9 ticks the 8-way item and way 5 ticks the 4-way item; any other value ticks
                // neither.
                var way = Way;
                var way8MenuItem = new ToolStripMenuItem();
                way8MenuItem.Text = Localize.Way8;
                if (9 == way)
                    way8MenuItem.CheckState = CheckState.Checked;
                else way8MenuItem.Click += m_8Way;

                var way4MenuItem = new ToolStripMenuItem();
                way4MenuItem.Text = Localize.Way4;
                if (5 == way)
                    way4MenuItem.CheckState = CheckState.Checked;
                else way4MenuItem.Click += m_4Way;

                var mouseMenuItem = new ToolStripMenuItem();
                mouseMenuItem.Text = Localize.Mouse;
                if (Mouse)
                    mouseMenuItem.CheckState = CheckState.Checked;
                else if (MouseTaken) mouseMenuItem.Enabled = false;
                else mouseMenuItem.Click += m_Mouse;

                // Item order: the two way choices, a separator, then the four role choices.
                cms.Items.AddRange(new ToolStripItem[] { way8MenuItem, way4MenuItem, new ToolStripSeparator(), unassignedMenuItem, fallbackMenuItem, commandsMenuItem, mouseMenuItem });
                cms.Show(parent, x, y);
            }

            /// <summary>
            /// Switches the hat to button bands, notifies listeners and asks the view to scroll to
            /// this cell, since the band child cells now appear.
            /// </summary>
            private void Buttons_Click(Object sender, EventArgs e)
            {
                m_hat.RoleType = PersistRole.EnumRoleType.RoleBands;
                Notifications.CallDataChanged(m_hat);
                Parent.Invalidate();
                ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
            }

            /// <summary>
            /// Writes the way count to the template hat, not to m_hat, and does nothing if the
            /// template control is not a ControlHat.
            /// </summary>
            private void Way8_Click(Object sender, EventArgs e)
            {
                ControlHat hat = TemplateControlProgrammable as ControlHat;
                if (hat != null)
                {
                    hat.Way = 9;
                    Notifications.CallDataChanged(hat);
                    Parent.Invalidate();
                    ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
                }
            }

            private void Way4_Click(Object sender, EventArgs e)
            {
                ControlHat hat = TemplateControlProgrammable as ControlHat;
                if (hat != null)
                {
                    hat.Way = 5;
                    Notifications.CallDataChanged(hat);
                    Parent.Invalidate();
                    ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
                }
            }

            /// <summary>
            /// Hands the role change to ProfileOperations.SetControlRole; unlike the other handlers
            /// it neither calls CallDataChanged nor broadcasts a scroll request here.
            /// </summary>
            private void Mouse_Click(Object sender, EventArgs e)
            {
                ProfileOperations.SetControlRole(m_hat, PersistRole.EnumRoleType.RoleMouse);
                Parent.Invalidate();
            }

            /// <summary>
            /// Regions are tested in priority order: the menu button first, then the slider area
            /// only when a mouse role exists, and finally the whole row as the description. The
            /// token passed with each region is the CellRegion that HotTrack later casts back.
            /// </summary>
            public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
            {
                if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rectangle), this, rectangle, (int)CellRegion.MenuButton, Cursors.Arrow))
                {
                    return true;
                }
                else if (MouseRole(CellControl.RoleProgramming) != null &&
                    hitTestCells.HitTestRectangle(
                        MouseSliderRectangle(rectangle),
                        this,
                        rectangle,
                        (int)CellRegion.CommandData,
                        CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback ? Cursors.Arrow : Cursors.Hand))
                {
                    return true;
                }
                else
                {
                    return hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.CommandDescription, Cursors.Arrow);
                }
            }

            /// <summary>
            /// A left click on the menu button or a right click anywhere opens the menu. A click
            /// inside the slider area, with a mouse-role programming control that has a Mouse
            /// child, starts an in-place MouseSlider editor at the x position computed by
            /// ClickEdited.
            /// </summary>
            public override void Clicked(int x, int y, Rectangle rect, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
            {
                Rectangle r = MenuButtonRectangle(rect);
                if (r.Contains(x, y) || MouseButtons.Right == e.Button)
                {
                    DisplayCommandMenu(parent, x, y);
                }
                else
                {
                    r = MouseSliderRectangle(rect);
                    if (r.Contains(x, y))
                    {
                        var controlProgrammable = CellControl.RoleProgramming;
                        if (controlProgrammable != null && PersistRole.EnumRoleType.RoleMouse == controlProgrammable.RoleType)
                        {
                            var mouseRole = MouseRole(controlProgrammable);
                            if (mouseRole != null)
                            {
                                int dragX = MouseSlider.ClickEdited(r, mouseRole, x, y);
                                // The editor is not stored; the InplaceFinished subscription
                                // routes the finished edit to OnDataChanged.
                                new MouseSlider(parent, r, mouseRole, dragX, CellBackground).InplaceFinished += new EventHandler<InplaceEditFinishedEventArgs>(OnDataChanged);

                            }
                        }
                    }
                }
            }

            /// <summary>
            /// When hot tracking enters the slider region, the slider is repainted with hot set to
            /// false, and the fallback icon is drawn again after it.
            /// </summary>
            public override void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
            {
                base.HotTrack(graphics, rectangle, token, hot);
                CellRegion region = (CellRegion)token;
                if (region == CellRegion.CommandData)
                {
                    var programmingControl = CellControl.RoleProgramming;
                    PaintMouseSensitivitySlider(graphics, AssignmentDataRectangle(rectangle), programmingControl, false);
                }
                if (IsFallingBack(CellControl.RoleType)) DrawFallbackIcon(graphics, rectangle);

                // This is necessary because we might have cleared some text above.
                DrawMenuButton(graphics, MenuButtonRectangle(rectangle), CellBackground, hot && region == CellRegion.MenuButton, hot);
            }

            /// <summary>
            /// Passes the hat's Hid straight through.
            /// </summary>
            public override uint Hid
            {
                get { return m_hat.Hid; }
            }

        }

        /// <summary>
        /// Optional grid supplied through SetExternalHeightReference; when set, it can only raise
        /// this group's height.
        /// </summary>
        private Grid m_grid;
        private Header m_header;
        /// <summary>
        /// Every band cell in the order of the hat's Bands child.
        /// </summary>
        private List<ICell> m_9BandCells = new List<ICell>();
        /// <summary>
        /// Five entries taken from m_9BandCells: index 0 and then indices 1, 3, 5 and 7. They are
        /// the same instances, not copies.
        /// </summary>
        private List<ICell> m_5BandCells = new List<ICell>();
        /// <summary>
        /// Returned when the hat is not assigned to bands or the way count is neither 9 nor 5.
        /// </summary>
        private List<ICell> m_emptyList = new List<ICell>();

        public override bool HasCellMenu
        {
            get { return true; }
        }

        /// <summary>
        /// Throws on a null hat. With no Bands child both band lists stay empty. When Bands exists,
        /// its Band entries become Hatband cells, and the five-cell subset needs at least eight of
        /// them or the indexing below throws.
        /// </summary>
        public Hat(ControlHat hat) : base()
        {
            if (hat == null) throw new ArgumentNullException("hat");
            m_header = new Header(hat);
            m_header.ParentCell = this;

            Bands bands = hat.FindChild(Bands.StaticTag) as Bands;
            if (bands != null)
            {
                foreach (Base tagBase1 in bands)
                {
                    Band band = tagBase1 as Band;
                    if (band != null)
                    {
                        Hatband hatband = new Hatband(hat, band);
                        hatband.ParentCell = this;
                        m_9BandCells.Add(hatband);
                    }
                }

                m_5BandCells.Add(m_9BandCells[0]);
                m_5BandCells.Add(m_9BandCells[1]);
                m_5BandCells.Add(m_9BandCells[3]);
                m_5BandCells.Add(m_9BandCells[5]);
                m_5BandCells.Add(m_9BandCells[7]);
            }
        }

        /// <summary>
        /// Only the nine-cell list is walked because the five-cell list holds the same cells, so
        /// each band cell gets its references once before the base class sets its own.
        /// </summary>
        public override void SetReferences(Profile profile, ControlList controlList, CommandList commandList, ShiftList shiftList, Shift shift, BaseHid templateHid, ControlProgrammable thisControl, Notifications notify)
        {
            foreach (var cell in m_9BandCells)
            {
                cell.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, thisControl, notify);
            }
            base.SetReferences(profile, controlList, commandList, shiftList, shift, templateHid, thisControl, notify);
        }

        protected override ICell HeaderCell
        {
            get { return m_header; }
        }

        /// <summary>
        /// A new read-only wrapper over the chosen list is built on each read. Band children show
        /// only when the programming control's role is bands, for example way 5 yields the
        /// five-cell list.
        /// </summary>
        public override ReadOnlyCollection<ICell> ChildCells
        {
            get
            {
                ControlProgrammable programming = CellControl.RoleProgramming;
                if (programming != null && PersistRole.EnumRoleType.RoleBands == programming.RoleType)
                {
                    if (9 == m_header.Way)
                    {
                        return new ReadOnlyCollection<ICell>(m_9BandCells);
                    }
                    else if (5 == m_header.Way)
                    {
                        return new ReadOnlyCollection<ICell>(m_5BandCells);
                    }
                }
                return new ReadOnlyCollection<ICell>(m_emptyList);
            }
        }

        internal void SetExternalHeightReference(Grid grid)
        {
            m_grid = grid;
        }

        /// <summary>
        /// Takes the larger of the base height and the grid's height for this group's Index. For
        /// example, a base height of 2 with a grid value of 4 gives 4.
        /// </summary>
        public override int NCellUnitsHigh
        {
            get
            {
                var my = base.NCellUnitsHigh;
                if (m_grid != null)
                {
                    var grid = m_grid.AxisNCellUnitsHigh(Index);
                    if (grid > my) return grid;
                }
                return my;
            }
        }

        /// <summary>
        /// Height from the way count alone: 1 unless the programming control (or this control when
        /// there is none) has the bands role, in which case Way + 1, so way 9 gives 10 and way 5
        /// gives 6.
        /// </summary>
        public int NCellUnitsHigh2
        {
            get
            {
                var result = 1;
                var controlProgramming = CellControl.RoleProgramming ?? CellControl;
                if (PersistRole.EnumRoleType.RoleBands == controlProgramming.RoleType)
                {
                    result = (int)m_header.Way + 1;
                }
                return result;
            }
        }
    }
}
