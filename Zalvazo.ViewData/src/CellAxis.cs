/*
 * Paints and edits one axis control's cell in the profile grid, choosing its layout from the role
 * of the assigned control: that is RoleProgramming when it is set, otherwise the cell's own
 * control. A header row shows the template name, the role and, for mouse and directional roles, a
 * sensitivity slider. Below it sit either a bands strip or separate up and down rows. HitTest
 * turns the cursor position into a CellRegion token and stores the band under the cursor in
 * BandData; HotTrack and Clicked then read that token and BandData to repaint or to open menus,
 * sliders and in-place editors. The role menu handlers create default Bands or Directional data,
 * change the role and broadcast a scroll request.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Pr0fileEditorForms;
using Zalvazo.Menu;
using Zalvazo.ProfileControl;
using AldeRia;
using NorvaDor;
using SD = BraveRia.Schema.SD;
using BraveRia.Schema.SD;
using BrilaDex;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

// ReSharper disable LocalizableElement
namespace Zalvazo.ViewData
{
    // ********************************************************************************
    public sealed class CellAxis : CellBase
    {
        // ********************************************************************************
        private enum CellRegion
        {
            // ReSharper disable UnusedMember.Local
            All = 0,
            MenuButton,     // The Menu button
            Name,           // The name of the axis
            /// <summary>
            /// Value 3 is skipped because this member is Name + 2. Tokens travel as plain ints
            /// through HitTestRectangle and come back into Clicked and HotTrack, so changing any
            /// value changes what those methods do.
            /// </summary>
            UpMenuButton = (Name + 2), // 4 The first row's menu button
            UpName,         // 5 The first row's name
            UpData,         // 6 The first row's data
            DownMenuButton, // 7 The second row's menu button
            DownName,       // 8 The second row's name
            DownData,       // 9 The second row's data
            EditBandsButton = 10, // 10 For display only mode this is the edit bands button
            Data,           // 11 The bands area
            BandMenuButton = 12, // 12 The band menu button
            Data1 = 13
            // ReSharper restore UnusedMember.Local
        }

        /// <summary>
        /// The band matched by the live HID value on the last DrawBands call. A JustBands repaint
        /// compares against it and skips drawing when the matched band has not changed.
        /// </summary>
        private SD.Band m_lastBand = null;
        /// <summary>
        /// The band under the cursor on the previous HitTest. When the cursor moves into a
        /// different band, HitTest reports the Name token instead of Data.
        /// </summary>
        private SD.Band m_lastHitTestBand = null;
        /// <summary>
        /// Handlers are bound once in the constructor and reused each time DisplayAxisMenu builds a
        /// menu; m_editBandsClicked is also invoked directly by Clicked.
        /// </summary>
        private readonly EventHandler m_bandsClicked;
        private readonly EventHandler m_directionalClick;
        private readonly EventHandler m_mouseY;
        private readonly EventHandler m_mouseX;
        private readonly EventHandler m_editBandsClicked;


        /// <summary>
        /// Optional grid set through SetExternalHeightReference. While it is null, the cell's
        /// height depends only on its own role.
        /// </summary>
        private Grid m_grid = null;


        public CellAxis()
        {
            m_mouseX = Event_MouseX_Click;
            m_mouseY = Event_MouseY_Click;
            m_bandsClicked = Event_Bands_Click;
            m_directionalClick = Event_Directional_Click;
            m_editBandsClicked = EditBands_Click;
        }

        /// <summary>
        /// The header brush is used for the whole cell background, the tick strips and the sliders,
        /// not only the header row.
        /// </summary>
        protected override Brush CellBackground
        {
            get { return UIColors.CellHeader; }
        }

        /// <summary>
        /// The first call only sets Highlighted and does a full Paint. Later calls repaint just the
        /// bands with JustBands set, so DrawBands can return without drawing when the band under
        /// the live HID value is unchanged.
        /// </summary>
        public override void PaintHighlighted(Graphics graphics, Rectangle rectangle)
        {
            base.PaintHighlighted(graphics, rectangle);
            if (Highlighted == false)
            {
                Highlighted = true;
                Paint(graphics, rectangle);
            }
            else
            {
                // Prefers RoleProgramming and otherwise uses the cell's own control, so a fallback
                // cell is highlighted according to the role of the control it takes its
                // programming from.
                SD.ControlProgrammable assignedControl = CellControl.RoleProgramming ?? CellControl as SD.ControlProgrammable;
                if (SD.PersistRole.EnumRoleType.RoleBands == assignedControl.RoleType)
                {
                    DrawBands(graphics, rectangle, assignedControl, (int)CellRegion.All, false, true);
                }
            }
        }

        /// <summary>
        /// Takes the larger of this cell's own unit count and the count the linked grid reports for
        /// this axis index. For example, a value of 4 from the grid raises a plain one-unit axis to
        /// 4 units.
        /// </summary>
        public override int NCellUnitsHigh
        {
            get
            {
                int height = NCellUnitsHigh2;
                if (null != m_grid)
                {
                    int gridHieght = m_grid.AxisNCellUnitsHigh(Index);
                    if (gridHieght > height)
                    {
                        height = gridHieght;
                    }
                }
                return height;
            }
        }

        /// <summary>
        /// Unit count from the assigned control's role alone: 4 for bands (a header plus three
        /// units of bands), 3 for directional (a header plus the up and down rows), and 1 for every
        /// other role.
        /// </summary>
        public int NCellUnitsHigh2
        {
            get
            {
                int height = 1;
                SD.ControlProgrammable assignedControl = CellControl.RoleProgramming ?? CellControl as SD.ControlProgrammable;
                if (SD.PersistRole.EnumRoleType.RoleBands == assignedControl.RoleType)
                {
                    height = 4;
                }
                else if (SD.PersistRole.EnumRoleType.RoleDirectional == assignedControl.RoleType)
                {
                    height = 3;
                }
                return height;
            }
        }

        /// <summary>
        /// The base is always called with hot and hotButton false. The header is drawn first, then
        /// the role-specific body below it, so the body's outlines and tick strips are painted over
        /// the header's area.
        /// </summary>
        protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
        {
            base.PaintHot(graphics, rectangle, false, false);
            // Paints over the cell's full height minus one pixel, whatever height the caller
            // passed in.
            rectangle.Height = Height - 1;
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            DrawHeader(graphics, HeaderRectangle(rectangle), (int) CellRegion.All, false);
            assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;
            switch (assignedControl.RoleType)
            {
                case SD.PersistRole.EnumRoleType.RoleBands:
                    DrawBands(graphics, rectangle, assignedControl, (int)CellRegion.All, false);
                    break;
                case SD.PersistRole.EnumRoleType.RoleDirectional:
                    DrawDirections(graphics, rectangle, assignedControl, (int)CellRegion.All, false);
                    break;
            }
            // The bands role is skipped here because DrawBands applies its own highlight to the
            // header row and the tick strip.
            if (SD.PersistRole.EnumRoleType.RoleBands != assignedControl.RoleType && Highlighted)
            {
                HighlightRectangle(graphics, rectangle);
            }
            // The fallback icon is drawn last so it stays on top of the body drawn above.
            if (IsFallingBack(CellControl.RoleType))
            {
                DrawFallbackIcon(graphics, rectangle);
            }
        }

        /// <summary>
        /// Checks sub-rectangles from the most specific to the broadest and returns at the first
        /// one HitTestRectangle accepts. The menu buttons therefore take precedence over the names
        /// and data areas, and the whole cell with token All is the last resort.
        /// </summary>
        public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
        {
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            // Cleared on every test so HotTrack and DisplayBandMenu never act on a band left over
            // from a previous cursor position.
            BandData = null;
            assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;
            if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rectangle), this, rectangle, (int)CellRegion.MenuButton, Cursors.Arrow))
            {
                return true;
            }
            switch (assignedControl.RoleType)
            {
                case SD.PersistRole.EnumRoleType.RoleMouseX:
                case SD.PersistRole.EnumRoleType.RoleMouseY:
                    if (hitTestCells.HitTestRectangle(MouseSliderRectangle(rectangle), this, rectangle, (int)CellRegion.Name, Cursors.Hand))
                    {
                        return true;
                    }
                    break;
                // For bands, the band under the cursor is found first so its menu button can be
                // tested before the wider bands area.
                case SD.PersistRole.EnumRoleType.RoleBands:
                    SD.Bands assignedBands = BandsData;
                    SD.ControlAxis axis = assignedControl as SD.ControlAxis;
                    int token = (int)CellRegion.Data;
                    // In fallback, the bands come from the programming control and not from
                    // BandsData.
                    if ((CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback) && (assignedControl != null))
                    {
                        assignedBands = assignedControl.FindChild(SD.Bands.StaticTag) as SD.Bands;
                    }
                    // Picks the band from the cursor's Y within the bands area, using the axis
                    // orientation to decide which end of the strip holds the low values.
                    BandData = BandedEditor.BandFromY(BandsRectangle(rectangle), assignedBands, hitTestCells.CursorPosition.Y, axis.Orientation);
                    if (BandData != null)
                    {
                        Rectangle workingRectangle = GetRectangleForBand(BandsRectangle(rectangle), BandData, assignedBands);
                        if (hitTestCells.HitTestRectangle(MenuButtonRectangle(workingRectangle), this, rectangle, (int)CellRegion.BandMenuButton, Cursors.Arrow))
                        {
                            return true;
                        }
                        // Entering a different band yields Name, and staying in the same band
                        // yields Data. For the bands role HotTrack draws Name and Data the same
                        // way, but Clicked opens the band editor only for Data.
                        if (m_lastHitTestBand != BandData)
                        {
                            token = (int) CellRegion.Name;
                        }
                        m_lastHitTestBand = BandData;
                    }
                    if (hitTestCells.HitTestRectangle(BandsRectangle(rectangle), this, rectangle, token, Cursors.Hand))
                    {
                        return true;
                    }
                    // Fallback cells have no edit-bands button, so that area is not tested for
                    // them.
                    if (!IsFallingBack(CellControl.RoleType))
                    {
                        if (hitTestCells.HitTestRectangle(EditBandsButtonRectangle(rectangle), this, rectangle, (int)CellRegion.EditBandsButton, Cursors.Hand))
                        {
                            return true;
                        }
                    }
                    break;
                // The up row's menu button and name are tested before the header slider area, and
                // the row as a whole is tested after it; the down row follows in the same order.
                case SD.PersistRole.EnumRoleType.RoleDirectional:
                    if (hitTestCells.HitTestRectangle(MenuButtonRectangle(UpRectangle(rectangle)), this, rectangle, (int)CellRegion.UpMenuButton, Cursors.Arrow))
                    {
                        return true;
                    }
                    if (hitTestCells.HitTestRectangle(AssignmentDescriptionRectangle(UpRectangle(rectangle)), this, rectangle, (int)CellRegion.UpName, Cursors.IBeam))
                    {
                        return true;
                    }
                    // Uses the header's data area, where the sensitivity slider is painted. It
                    // reports the same Name token that Clicked uses for sliders, with an arrow
                    // cursor for fallback cells.
                    if (hitTestCells.HitTestRectangle(AssignmentDataRectangle(rectangle), this, rectangle, (int)CellRegion.Name, CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback ? Cursors.Arrow : Cursors.Hand))
                    {
                        return true;
                    }
                    if (hitTestCells.HitTestRectangle(UpRectangle(rectangle), this, rectangle, (int)CellRegion.UpData, Cursors.Hand))
                    {
                        return true;
                    }
                    if (hitTestCells.HitTestRectangle(MenuButtonRectangle(DownRectangle(rectangle)), this, rectangle, (int)CellRegion.DownMenuButton, Cursors.Arrow))
                    {
                        return true;
                    }
                    if (hitTestCells.HitTestRectangle(AssignmentDescriptionRectangle(DownRectangle(rectangle)), this, rectangle, (int)CellRegion.DownName, Cursors.IBeam))
                    {
                        return true;
                    }
                    if (hitTestCells.HitTestRectangle(DownRectangle(rectangle), this, rectangle, (int)CellRegion.DownData, Cursors.Hand))
                    {
                        return true;
                    }
                    break;
            }
            // Any point not claimed above still counts as a hit on the cell with token All.
            return hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.All, Cursors.Arrow);
        }

        /// <summary>
        /// A right click opens context menus. A left click opens a menu, a sensitivity slider or an
        /// in-place command editor, depending on the region token that HitTest produced.
        /// </summary>
        public override void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
        {
            // Stored so the menu handlers and editors invoked later can invalidate the control and
            // add child controls to it.
            Parent = parent;
            CellRegion region = (CellRegion) token;
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            if (MouseButtons.Right == e.Button)
            {
                switch (region)
                {
                    case CellRegion.All:
                    case CellRegion.MenuButton:
                        DisplayAxisMenu(parent, positionX, positionY, cellRectangle);
                        break;
                    case CellRegion.UpMenuButton:
                    case CellRegion.UpName:
                    case CellRegion.UpData:
                        DisplayDirectionMenu(parent, e.X, e.Y, UpRectangle(cellRectangle), true);
                        break;
                    case CellRegion.DownMenuButton:
                    case CellRegion.DownName:
                    case CellRegion.DownData:
                        DisplayDirectionMenu(parent, e.X, e.Y, DownRectangle(cellRectangle), false);
                        break;
                }
                // Data is not handled in the switch above; a right click on the bands area opens
                // the band menu for the clicked rectangle.
                if (token == (int) CellRegion.Data)
                {
                    DisplayBandMenu(parent, positionX, positionY, hitRectangle);
                }
            }
            else if (MouseButtons.Left == e.Button)
            {
                switch (region)
                {
                    case CellRegion.MenuButton:
                        DisplayAxisMenu(parent, positionX, positionY, cellRectangle);
                        break;
                    case CellRegion.Name:
                        // The Name token covers the header's data area, but a slider opens only
                        // when the click falls inside the slider part, which lies to the right of
                        // the "Sensitivity" label.
                        Rectangle sliderRectangle = MouseSliderRectangle(cellRectangle);
                        if (sliderRectangle.Contains(e.X, e.Y))
                        {
                            assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;
                            if ((SD.PersistRole.EnumRoleType.RoleMouseX == assignedControl.RoleType) ||
                                (SD.PersistRole.EnumRoleType.RoleMouseY == assignedControl.RoleType))
                            {
                                SD.SensitivityNode sensitivity = null;
                                if (SD.PersistRole.EnumRoleType.RoleMouseX == assignedControl.RoleType)
                                {
                                    sensitivity = assignedControl.FindChild(SD.MouseX.StaticTag) as SD.SensitivityNode;
                                }
                                else if (SD.PersistRole.EnumRoleType.RoleMouseY == assignedControl.RoleType)
                                {
                                    sensitivity = assignedControl.FindChild(SD.MouseY.StaticTag) as SD.SensitivityNode;
                                }
                                if (sensitivity != null)
                                {
                                    // Mouse axes use a range of 1 to 30. The directional slider
                                    // below uses 1 to 60, matching
                                    // PaintDirectionalSensitivitySlider.
                                    new AxisSensitivitySlider(parent, sliderRectangle, 1, 30, sensitivity, CellBackground).InplaceFinished += OnDataChanged;
                                }
                            }
                            else if (SD.PersistRole.EnumRoleType.RoleDirectional == assignedControl.RoleType)
                            {
                                SD.Directional directional = assignedControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
                                // In fallback, the Directional is taken from the programming
                                // control through GetFallbackDirectional, which replaces the
                                // lookup made just above.
                                if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
                                {
                                    directional = GetFallbackDirectional();
                                }
                                if (directional != null)
                                {
                                    new DirectionalSensitivitySlider(parent, sliderRectangle, 1, 60, directional, CellBackground).InplaceFinished += OnDataChanged;
                                }
                            }
                        }
                        break;
                    case CellRegion.UpMenuButton:
                    {
                        DisplayDirectionMenu(parent, e.X, e.Y, UpRectangle(cellRectangle), true);
                        break;
                    }
                    case CellRegion.UpName:
                        // Clicking an up name whose command already exists edits that command's
                        // name. When no command is assigned there is no name to edit, so the data
                        // editor opens instead.
                        if (!EditDirectionalCommandName(UpRectangle(cellRectangle), true))
                        {
                            EditDirectionalData(UpRectangle(cellRectangle), true);
                        }
                        break;
                    case CellRegion.UpData:
                        {
                            EditDirectionalData(UpRectangle(cellRectangle), true);
                        }
                        break;
                    case CellRegion.DownMenuButton:
                    {
                        DisplayDirectionMenu(parent, e.X, e.Y, DownRectangle(cellRectangle), false);
                        break;
                    }
                    case CellRegion.DownName:
                        if (!EditDirectionalCommandName(DownRectangle(cellRectangle), false))
                        {
                            EditDirectionalData(DownRectangle(cellRectangle), false);
                        }
                        break;
                    case CellRegion.DownData:
                        {
                            EditDirectionalData(DownRectangle(cellRectangle), false);
                        }
                        break;
                    case CellRegion.EditBandsButton:
                    {
                        // Calls the same handler the Edit Bands menu item uses. The new menu item
                        // only fills the sender argument, which EditBands_Click does not read.
                        var item = new ToolStripMenuItem();
                        m_editBandsClicked(item, new EventArgs());
                        break;
                    }
                    case CellRegion.BandMenuButton:
                        {
                            // Passes the whole bands area; DisplayBandMenu finds the band again
                            // from the click's Y coordinate.
                            Rectangle defaultRectangle = BandsRectangle(cellRectangle);
                            DisplayBandMenu(parent, positionX, positionY, defaultRectangle);
                        }
                        break;
                }
                if (token == (int) CellRegion.Data)
                {
                    SD.Bands assignedBands = BandsData;
                    // Here assignedControl is the raw RoleProgramming value, so fallback bands are
                    // used only when that value is set.
                    if ((CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback) && (assignedControl != null))
                    {
                        assignedBands = assignedControl.FindChild(SD.Bands.StaticTag) as SD.Bands;
                    }
                    if ((SD.PersistRole.EnumRoleType.RoleBands == CellControl.RoleType) ||
                        (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback))
                    {
                        // Orientation is read from the cell's own axis, while the bands may come
                        // from the programming control.
                        SD.ControlAxis axis = CellControl as SD.ControlAxis;
                        SD.Band workingBand = BandedEditor.BandFromY(hitRectangle, assignedBands, e.Y, axis.Orientation);
                        if (workingBand != null)
                        {
                            SD.CommandAction action = ProfileOperations.FindCommand(workingBand.Command) as SD.CommandAction;
                            Rectangle workingRectangle = GetEditRectangleForBand(hitRectangle, workingBand, assignedBands);
                            // Defaults to editing the command itself. If a command exists and the
                            // click lands in the top EditHeight pixels of the band's edit
                            // rectangle, the name is edited instead; for example, with Y 40 and an
                            // EditHeight of 16, clicks at Y 40 to 55 edit the name.
                            EditFlags flags = EditFlags.None;
                            flags = EditFlags.Command;
                            if ((action != null) && (e.Y < workingRectangle.Y + EditHeight))
                            {
                                flags = EditFlags.Name;
                            }
                            EditCommand(action, workingRectangle, workingBand, flags);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repaints only the parts affected by hovering over the given token. All drawing goes
        /// through gp.graphics and gp.rectangle between StartPaint and FinishPaint, and nothing is
        /// drawn when StartPaint returns false.
        /// </summary>
        public override void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
        {
            base.HotTrack(graphics, rectangle, token, hot);
            GraphicsPage gp = new GraphicsPage(graphics, rectangle);
            if (gp.StartPaint())
            {
                SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
                CellRegion region = (CellRegion) token;
                // The header's menu button is redrawn unless the token belongs to a directional
                // row or to a band; those paths draw their own menu buttons.
                bool drawMenuButton = true;
                rectangle.Height = Height - 1;
                assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;
                if (SD.PersistRole.EnumRoleType.RoleDirectional == assignedControl.RoleType)
                {
                    DrawDirections(gp.graphics, gp.rectangle, assignedControl, token, hot);
                    // The six up and down row tokens are handled by the row menu buttons that
                    // DrawDirections draws.
                    switch (region)
                    {
                        case CellRegion.UpMenuButton:
                        case CellRegion.UpName:
                        case CellRegion.UpData:
                        case CellRegion.DownMenuButton:
                        case CellRegion.DownName:
                        case CellRegion.DownData:
                            drawMenuButton = false;
                            break;
                    }
                }
                if (SD.PersistRole.EnumRoleType.RoleBands == assignedControl.RoleType)
                {
                    // Any of the three band tokens redraws the strip and then the menu button of
                    // the band stored in BandData by the last HitTest.
                    if ((region == CellRegion.Data) ||
                        (region == CellRegion.Name) ||
                        (region == CellRegion.BandMenuButton))
                    {
                        DrawBands(gp.graphics, gp.rectangle, assignedControl, token, hot);

                        SD.Bands assignedBands = BandsData;
                        if ((CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback) && (assignedControl != null))
                        {
                            assignedBands = assignedControl.FindChild(SD.Bands.StaticTag) as SD.Bands;
                        }
                        Rectangle bandsRectangle = BandsRectangle(gp.rectangle);
                        // When BandData is null, GetRectangleForBand returns the bands rectangle
                        // unchanged, so the menu button is placed relative to the whole strip.
                        Rectangle workingRectangle = GetRectangleForBand(bandsRectangle, BandData, assignedBands);
                        DrawMenuButton(gp.graphics, MenuButtonRectangle(workingRectangle), SystemBrushes.Window, (region == CellRegion.BandMenuButton), hot);

                        if (IsFallingBack(CellControl.RoleType))
                        {
                            DrawFallbackIcon(gp.graphics, gp.rectangle);
                        }
                        drawMenuButton = false;
                    }
                    else
                    {
                        // Away from the bands, the edit-bands button is painted while the cell is
                        // hot and covered with background when it is not.
                        if (!IsFallingBack(CellControl.RoleType))
                        {
                            if (hot)
                            {
                                PaintEditBandsButton(gp.graphics, EditBandsButtonRectangle(gp.rectangle), (region == CellRegion.EditBandsButton));
                            }
                            else
                            {
                                FillRectangle(gp.graphics, EditBandsButtonRectangle(gp.rectangle));
                            }
                        }
                    }
                }
                if (drawMenuButton)
                {
                    // The button is shown pressed only when the hovered token is MenuButton
                    // itself.
                    if (hot)
                    {
                        DrawMenuButton(gp.graphics, MenuButtonRectangle(gp.rectangle), CellBackground, (hot && (region == CellRegion.MenuButton)), hot);
                    }
                    else
                    {
                        DrawMenuButton(gp.graphics, MenuButtonRectangle(gp.rectangle), CellBackground, false, false);
                    }
                }
                gp.FinishPaint();
            }
        }

        /// <summary>
        /// Drops the header unit from the top, where one unit is the height less one pixel per
        /// unit, divided by the unit count. For example, a height of 84 with 4 units gives (84 - 4)
        /// / 4 = 20, so Y moves down 20 and the height becomes 64.
        /// </summary>
        private Rectangle BandsRectangle(Rectangle rectangle)
        {
            int cellHeight = (rectangle.Height - NCellUnitsHigh) / NCellUnitsHigh;
            rectangle.Y += cellHeight;
            rectangle.Height -= cellHeight;
            return rectangle;
        }

        /// <summary>
        /// Centres a button inside the header's data area. Its size is the text width plus
        /// EditHeight and 4 pixels, by EditHeight plus 4. For example, text 60 wide with EditHeight
        /// 16 gives 80 by 20; in a data area at X 100 that is 200 wide, the button starts at X 160.
        /// </summary>
        private Rectangle EditBandsButtonRectangle(Rectangle rectangle)
        {
            Size textSize = TextRenderer.MeasureText(Localize.EditBands, SystemFonts.DefaultFont);
            rectangle = AssignmentDataRectangle(rectangle);
            textSize = new Size(textSize.Width + EditHeight + 2 + 2, EditHeight + 2 + 2); // Add room for the icon; the 2s are for the border.
            rectangle = new Rectangle(new Point(rectangle.X + ((rectangle.Width - textSize.Width) / 2), rectangle.Y + ((rectangle.Height - textSize.Height) / 2)), textSize);
            return rectangle;
        }


        /// <summary>
        /// The up row starts one unit plus one pixel below the top and is exactly one unit high.
        /// Its right 6 pixels are left for the tick strip that DrawDirections fills.
        /// </summary>
        private static Rectangle UpRectangle(Rectangle rectangle)
        {
            int cellHeight = Grid.CellHeight;
            rectangle.Y += cellHeight+1; // The left and right border
            rectangle.Height = cellHeight;
            rectangle.Width -= 6; // for the tick
            return rectangle;
        }

        /// <summary>
        /// The down row's top is placed by halving the height that remains after one unit and 2
        /// pixels. For example, with a cell height of 62 and Grid.CellHeight 20, heightDelta is (62
        /// - 22) / 2 = 20 and Y moves by 42, just below an up row that covers offsets 21 to 40.
        /// </summary>
        private static Rectangle DownRectangle(Rectangle rectangle)
        {
            int cellHeight = Grid.CellHeight;
            int heightDelta = (rectangle.Height - ((cellHeight + 2) * 1)) / 2;
            rectangle.Y += cellHeight+1 + heightDelta + 1; // The left and right border
            rectangle.Height = cellHeight;
            rectangle.Width -= 6; // for the tick
            return rectangle;
        }

        /// <summary>
        /// Uses the same layout as PaintDirectionalSensitivitySlider (the header's data area minus
        /// the label width and 2 pixels), so the region that opens a slider matches the drawn
        /// directional slider.
        /// </summary>
        private Rectangle MouseSliderRectangle(Rectangle rectangle)
        {
            int width = TextRenderer.MeasureText(Localize.Sensitivity, SystemFonts.DefaultFont).Width;
            rectangle = AssignmentDataRectangle(rectangle);
            rectangle.X += width;
            rectangle.Width -= width + 2;
            return rectangle;
        }

        /// <summary>
        /// Fills the header, writes the assignment text and, for mouse and directional roles, draws
        /// the slider. The slider looks hot only when the token is Name and hot is set.
        /// </summary>
        private void DrawHeader(Graphics graphics, Rectangle rectangle, int token, bool hot)
        {
            CellRegion region = (CellRegion) token;
            graphics.FillRectangle(CellBackground, rectangle);
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;

            PaintAxisAssignment(graphics, rectangle, assignedControl);
            switch (assignedControl.RoleType)
            {
                case SD.PersistRole.EnumRoleType.RoleMouseX:
                case SD.PersistRole.EnumRoleType.RoleMouseY:
                    PaintMouseAxisSensitivitySlider(graphics, AssignmentDataRectangle(rectangle), assignedControl, ((CellRegion.Name == region) && hot));
                    break;
                case SD.PersistRole.EnumRoleType.RoleDirectional:
                    PaintDirectionalSensitivitySlider(graphics, AssignmentDataRectangle(rectangle), assignedControl, ((CellRegion.Name == region) && hot));
                    break;
            }
        }

        /// <summary>
        /// Roles not listed keep only the template name, with no " = " suffix. Neither fallback nor
        /// unprogrammed is listed.
        /// </summary>
        private void PaintAxisAssignment(Graphics graphics, Rectangle rectangle, SD.ControlProgrammable assignmentControl)
        {
            Rectangle textRectangle = AssignmentDescriptionRectangle(rectangle);
            FillRectangle(graphics, textRectangle);
            string assignmentString = TemplateName;
            if (assignmentControl != null)
            {
                switch (assignmentControl.RoleType)
                {
                    case SD.PersistRole.EnumRoleType.RoleBands:
                        assignmentString = assignmentString + " = " + Localize.Bands;
                        break;
                    case SD.PersistRole.EnumRoleType.RoleDirectional:
                        assignmentString = assignmentString + " = " + Localize.DirectionalAxis;
                        break;
                    case SD.PersistRole.EnumRoleType.RoleMouseX:
                        assignmentString = assignmentString + " = " + Localize.MouseX;
                        break;
                    case SD.PersistRole.EnumRoleType.RoleMouseY:
                        assignmentString = assignmentString + " = " + Localize.MouseY;
                        break;
                }
            }
            DrawString(graphics, textRectangle, assignmentString);
        }

        /// <summary>
        /// Draws nothing when the control has no Directional child. Sensitivity is cast to int for
        /// the 1 to 60 slider.
        /// </summary>
        private void PaintDirectionalSensitivitySlider(Graphics graphics, Rectangle rectangle, SD.ControlProgrammable assignmentControl, bool hot)
        {
            SD.Directional directional = assignmentControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
            if (directional != null)
            {
                DrawString(graphics, rectangle, Localize.Sensitivity);
                int width = TextRenderer.MeasureText(Localize.Sensitivity, SystemFonts.DefaultFont).Width;
                rectangle.X += width;
                rectangle.Width -= width + 2;
                DirectionalSensitivitySlider.Draw(graphics, rectangle, 1, 60, (int)directional.Sensitivity, hot, CellBackground);
            }
        }
        
        /// <summary>
        /// Draws the edit-bands button through the shared DrawButton helper, using the localized
        /// label.
        /// </summary>
        private static void PaintEditBandsButton(Graphics graphics, Rectangle rectangle, bool hot)
        {
            DrawButton(graphics, rectangle, Localize.EditBands, hot);
        }

        /// <summary>
        /// Overload used for full paints; it always draws the complete strip and the highlight.
        /// </summary>
        private void DrawBands(Graphics graphics, Rectangle rectangle, SD.ControlProgrammable assignmentControl, int token, bool hot)
        {
            DrawBands(graphics, rectangle, assignmentControl, token, hot, false);
        }


        /// <summary>
        /// When the control has no Bands child the method returns at once and draws nothing, not
        /// even the background. A control that is not an axis has its whole rectangle filled with
        /// the background instead. Drawing is clipped to the given rectangle, and the clip is
        /// cleared with ResetClip at the end.
        /// </summary>
        private void DrawBands(Graphics graphics, Rectangle rectangle, SD.ControlProgrammable assignmentControl, int token, bool hot, bool JustBands)
        {
            SD.ControlAxis axis = assignmentControl as SD.ControlAxis;
            SD.Bands assignBands = assignmentControl.FindChild(SD.Bands.StaticTag) as SD.Bands;
            bool recalculateHighlightedBand = true;
            if (assignBands == null)
            {
                return;
            }
            if (axis != null)
            {
                graphics.SetClip(rectangle);
                // The right 6 pixels are reserved for the tick strip painted after the bands.
                rectangle.Width -= 6;
                int hidValue = 0;
                SD.Band workingBand = assignBands.GetChild(0) as SD.Band;
                if (HidControl != null)
                {
                    // Converts the live HID value to a truncated percentage; for example, Value
                    // 128 with Max 255 gives 50.19, stored as 50.
                    hidValue = (int) ((float)HidControl.Value/(float)HidControl.Max*100);
                }
                // Picks the first band, in list order, whose Value is at least the percentage.
                // With bands 33, 67 and 100 and a value of 50 this is the 67 band. If no band
                // qualifies, the first child is kept.
                foreach (SD.Band checkBand in assignBands)
                {
                    if (hidValue <= checkBand.Value)
                    {
                        workingBand = checkBand;
                        break;
                    }
                }
                if (workingBand == m_lastBand)
                {
                    recalculateHighlightedBand = false;
                }
                // A JustBands call skips drawing when the matched band is the same as last time; a
                // full paint always draws.
                if (recalculateHighlightedBand || (!JustBands))
                {
                    // Only a highlighted cell with a HID control passes the live percentage to
                    // DrawData, along with this cell's own CellHeight instead of Grid.CellHeight.
                    if ((HidControl != null) && Highlighted)
                    {
                        BandedEditor.DrawData(graphics, rectangle, CellHeight, CellBackground, SystemColors.Control, CommandList, TemplateNodeControl, assignmentControl, assignBands, axis.Orientation, SystemBrushes.Window, SystemColors.Window, false, false, 6, hot, CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback, hidValue);
                    }
                    else
                    {
                        BandedEditor.DrawData(graphics, rectangle, Grid.CellHeight, CellBackground, SystemColors.Control, CommandList, TemplateNodeControl, assignmentControl, assignBands, axis.Orientation, SystemBrushes.Window, SystemColors.Window, false, false, 6, hot, CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback);
                    }
                    if (Highlighted && !JustBands)
                    {
                        // Highlights the header row, widened again by the 6 pixels of the tick
                        // strip.
                        HighlightRectangle(graphics, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width + 6, CellHeight));
                    }
                }
                // Updated even when drawing was skipped, so the next call compares against the
                // current band.
                m_lastBand = workingBand;
                // Moves to the 6-pixel tick strip at the right edge, below the header unit.
                rectangle.X += rectangle.Width;
                rectangle.Width = 6;
                rectangle.Y += CellHeight;
                rectangle.Height -= CellHeight;
                if (!JustBands)
                {
                    graphics.FillRectangle(CellBackground, rectangle);
                }
                if (Highlighted && (!JustBands))
                {
                    HighlightRectangle(graphics, rectangle);
                }
                graphics.ResetClip();
            }
            else
            {
                graphics.FillRectangle(CellBackground, rectangle);
            }
        }

        /// <summary>
        /// Draws the up and down rows in the same way: a frame line above, the background, the
        /// template name with an arrow icon and command name, the command data, and the row's menu
        /// button only when the token belongs to that row. A null control gives only a background
        /// fill; a missing Directional child draws nothing.
        /// </summary>
        private void DrawDirections(Graphics graphics, Rectangle rectangle, SD.ControlProgrammable assignmentControl, int token, bool hot)
        {
            if (assignmentControl != null)
            {
                SD.Directional directional = assignmentControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
                CellRegion region = (CellRegion) token;
                if (directional != null)
                {
                    using (Pen p = new Pen(SystemBrushes.WindowFrame))
                    {
                        Rectangle workingRectangle = UpRectangle(rectangle);
                        graphics.DrawLine(p, workingRectangle.Left, workingRectangle.Top - 1, workingRectangle.Right, workingRectangle.Top - 1);
                        graphics.FillRectangle(UIColors.CellBackground, workingRectangle);
                        DrawDirectionAssignment(graphics, AssignmentDescriptionRectangle(workingRectangle), directional.Up, IncrementIcon);
                        DrawDirectionData(graphics, AssignmentDataRectangle(workingRectangle), directional.Up, ((region == CellRegion.UpData) && hot));
                        if ((region == CellRegion.UpMenuButton) || (region == CellRegion.UpName) || (region == CellRegion.UpData))
                        {
                            DrawMenuButton(graphics, MenuButtonRectangle(workingRectangle), UIColors.CellBackground, (hot && ((int) CellRegion.UpMenuButton == token)), hot);
                        }
                        // The tick strip to the right of the row is filled one pixel higher so it
                        // also covers the frame line drawn above the row.
                        workingRectangle.X += workingRectangle.Width;
                        workingRectangle.Width = 6;
                        workingRectangle.Height += 1;
                        workingRectangle.Y -= 1;
                        graphics.FillRectangle(CellBackground, workingRectangle);
                        workingRectangle = DownRectangle(rectangle);
                        graphics.DrawLine(p, workingRectangle.Left, workingRectangle.Top - 1, workingRectangle.Right, workingRectangle.Top - 1);

                        graphics.FillRectangle(UIColors.CellBackground, workingRectangle);
                        DrawDirectionAssignment(graphics, AssignmentDescriptionRectangle(workingRectangle), directional.Down, DecrementIcon);
                        DrawDirectionData(graphics, AssignmentDataRectangle(workingRectangle), directional.Down, ((region == CellRegion.DownData) && hot));
                        if ((region == CellRegion.DownMenuButton) || (region == CellRegion.DownName) || (region == CellRegion.DownData))
                        {
                            DrawMenuButton(graphics, MenuButtonRectangle(workingRectangle), UIColors.CellBackground, (hot && (region == CellRegion.DownMenuButton)), hot);
                        }
                        workingRectangle.X += workingRectangle.Width;
                        workingRectangle.Width = 6;
                        workingRectangle.Height += 1;
                        workingRectangle.Y -= 1;
                        graphics.FillRectangle(CellBackground, workingRectangle);
                    }
                    // The fallback icon is placed against the full cell height, not against the
                    // last row.
                    rectangle.Height = Height - 1;
                    if (IsFallingBack(CellControl.RoleType))
                    {
                        DrawFallbackIcon(graphics, rectangle);
                    }
                }
            }
            else
            {
                graphics.FillRectangle(CellBackground, rectangle);
            }
        }

        /// <summary>
        /// The clip is set one pixel narrower than the area while the command is drawn at full
        /// width, so the rightmost column is clipped. The previous clip is restored in finally, but
        /// only if the new region was created. When the row is not hot, two translucent overlays
        /// are applied even if no command was found.
        /// </summary>
        private void DrawDirectionData(Graphics graphics, Rectangle rectangle, Guid guid, bool hot)
        {
            SD.CommandAction commandAction = ProfileOperations.FindCommand(guid) as SD.CommandAction;
            if (commandAction != null)
            {
                Region oldRegion = graphics.Clip;
                rectangle.Width = rectangle.Width - 1;
                Region insideRegion = null;
                try
                {
                    insideRegion = new Region(rectangle);
                    graphics.Clip = insideRegion;
                    rectangle.Width = rectangle.Width + 1;
                    ActionCommandEditor.DrawData(graphics, rectangle, rectangle.Height, commandAction, SystemBrushes.Window);
                }
                finally
                {
                    if (insideRegion != null)
                    {
                        graphics.Clip = oldRegion;
                        insideRegion.Dispose();
                    }
                }
            }
            if (!hot)
            {
                // The first overlay's brush depends on ControlRoleFallback; the second always uses
                // WindowBlendBrushLess.
                graphics.FillRectangle(ControlRoleFallback ? UIColors.WindowBlendBrush : UIColors.WindowBlendBrushLess, rectangle);
            }
            if (!hot)
            {
                graphics.FillRectangle(UIColors.WindowBlendBrushLess, rectangle);
            }
        }

        /// <summary>
        /// Writes the template name, then a 16 by 16 icon right after the text, then moves on 12
        /// pixels and adds " = command name" when a command GUID is set.
        /// </summary>
        private void DrawDirectionAssignment(Graphics graphics, Rectangle rectangle, Guid guid, Icon posIcon)
        {
            graphics.FillRectangle(UIColors.CellBackground, rectangle);
            string directionName = TemplateName;
            DrawString(graphics, rectangle, directionName);

            int width = TextRenderer.MeasureText(directionName, SystemFonts.DefaultFont).Width;
            rectangle.Offset(width, 0);
            rectangle.Width -= width;

            DrawPositionIcon(graphics, rectangle, posIcon);
            rectangle.Offset(12, 0);
            rectangle.Width -= 12;

            if (Guid.Empty != guid)
            {
                DrawCommandName(graphics, rectangle, guid);
            }
        }

        /// <summary>
        /// Draws nothing when there is no command list or the GUID matches no command. A command
        /// with an empty name shows just " = ".
        /// </summary>
        private void DrawCommandName(Graphics graphics, Rectangle rectangle, Guid guid)
        {
            if (CommandList != null)
            {
                SD.Command command = ProfileOperations.FindCommand(guid);
                if (command != null)
                {
                    string buffer = " = ";
                    if ((command != null) && (String.IsNullOrEmpty(command.Name) == false))
                    {
                        buffer += command.Name;
                    }
                    DrawString(graphics, rectangle, buffer);
                }
            }
        }

        /// <summary>
        /// The icon is drawn at the rectangle's top-left corner at its own size; it is not scaled
        /// to the row.
        /// </summary>
        private static void DrawPositionIcon(Graphics graphics, Rectangle rectangle, Icon posIcon)
        {
            rectangle.Width = 16;
            rectangle.Height = 16;
            graphics.DrawIconUnstretched(posIcon, rectangle);
        }

        /// <summary>
        /// Builds the role menu. The current role's item is checked and gets no handler, so
        /// choosing it does nothing. Fallback is disabled when it would clash with a mouse axis,
        /// and Mouse X or Mouse Y is disabled when another control already holds it. Edit Bands is
        /// appended after a separator only for the bands role.
        /// </summary>
        private void DisplayAxisMenu(Control parent, int positionX, int positionY, Rectangle rect)
        {
            Parent = parent;
            // The menu opens 10 pixels to the left of the click.
            positionX -= 10;
            bool isUnassigned = SD.PersistRole.EnumRoleType.RoleUnprogrammed == CellControl.RoleType;
            bool isFallback =  SD.PersistRole.EnumRoleType.RoleFallback == CellControl.RoleType;
            bool isBands = SD.PersistRole.EnumRoleType.RoleBands == CellControl.RoleType;
            bool isMouseX = SD.PersistRole.EnumRoleType.RoleMouseX == CellControl.RoleType;
            bool isMouseY = SD.PersistRole.EnumRoleType.RoleMouseY == CellControl.RoleType;
            ColouredMenuStrip menu = new ColouredMenuStrip();
            ToolStripMenuItem unprogrammedMenuItem = new ToolStripMenuItem();
            unprogrammedMenuItem.Text = Localize.Unprogrammed;
            if (isUnassigned)
            {
                unprogrammedMenuItem.CheckState = CheckState.Checked;
            }
            else
            {
                unprogrammedMenuItem.Click += OnMenuItemUnprogrammedClick;
            }
            ToolStripMenuItem fallbackMenuItem = new ToolStripMenuItem();
            fallbackMenuItem.Text = Localize.Fallback;
            if (isFallback)
            {
                fallbackMenuItem.CheckState = CheckState.Checked;
            }
            else
            {
                if (RoleFallbackWouldClashWithMiceAxis(CellControl))
                {
                    fallbackMenuItem.Enabled = false;
                }
                else
                {
                    fallbackMenuItem.Click += OnMenuItemFallbackClick;
                }
            }
            ToolStripMenuItem bandsMenuItem = new ToolStripMenuItem();
            bandsMenuItem.Text = Localize.Bands;
            if (isBands)
            {
                bandsMenuItem.CheckState = CheckState.Checked;
            }
            else
            {
                bandsMenuItem.Click += m_bandsClicked;
                Rectangle tempRect = rect;
                SD.PersistRole.EnumRoleType role = CellControl.RoleType;
                // Height is read while the role is temporarily Bands, and the role is restored
                // before the menu is shown. The resulting rectangle travels to the handler in the
                // item's Tag.
                CellControl.RoleType = SD.PersistRole.EnumRoleType.RoleBands; // To get the right rectangle.
                if (rect.Height <= Height)
                {
                    tempRect.Height = Height;
                }
                CellControl.RoleType = role;
                bandsMenuItem.Tag = tempRect;
            }
            ToolStripMenuItem directionalMenuItem = new ToolStripMenuItem();
            directionalMenuItem.Text = Localize.DirectionalAxis;
            if (SD.PersistRole.EnumRoleType.RoleDirectional == CellControl.RoleType)
            {
                directionalMenuItem.CheckState = CheckState.Checked;
            }
            else
            {
                directionalMenuItem.Click += m_directionalClick;
            }
            ToolStripMenuItem mouseXMenuItem = new ToolStripMenuItem();
            mouseXMenuItem.Text = Localize.MouseX;
            if (isMouseX)
            {
                mouseXMenuItem.CheckState = CheckState.Checked;
            }
            else if (MouseXTaken)
            {
                mouseXMenuItem.Enabled = false;
            }
            else
            {
                mouseXMenuItem.Click += m_mouseX;
            }
            ToolStripMenuItem mouseYMenuItem = new ToolStripMenuItem();
            mouseYMenuItem.Text = Localize.MouseY;
            if (isMouseY)
            {
                mouseYMenuItem.CheckState = CheckState.Checked;
            }
            else if (MouseYTaken)
            {
                mouseYMenuItem.Enabled = false;
            }
            else
            {
                mouseYMenuItem.Click += m_mouseY;
            }
            menu.Items.AddRange(new ToolStripItem[] { unprogrammedMenuItem, fallbackMenuItem, bandsMenuItem, directionalMenuItem, mouseXMenuItem, mouseYMenuItem });
            if (isBands)
            {
                ToolStripMenuItem editBands = new ToolStripMenuItem();
                editBands.Text = Localize.EditBands;
                editBands.Click += m_editBandsClicked;
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(editBands);
            }
            menu.Show(parent, positionX, positionY);
        }

        /// <summary>
        /// A one-unit-high box inside the band's area, moved down 2 pixels and kept at least 2
        /// pixels below the top of the hit rectangle, where the in-place command editor is placed.
        /// </summary>
        private Rectangle GetEditRectangleForBand(Rectangle hitRectangle, SD.Band workingBand, SD.Bands workingBands)
        {
            Rectangle rectangle = GetRectangleForBand(hitRectangle, workingBand, workingBands);
            rectangle.Height = CellHeight;
            rectangle.Y += 2;
            if (rectangle.Top < hitRectangle.Top + 2)
            {
                rectangle.Y = hitRectangle.Top + 2;
            }
            return rectangle;
        }

        /// <summary>
        /// Maps a band's percentage range onto pixels. The band spans from the previous band's
        /// Value up to its own, over (units - 1) * (CellHeight + 1) pixels. For example, 4 units of
        /// 20 give 63 pixels; the 67 band after 33 is ceil(63 * 34 / 100) = 22 high. If either
        /// argument is null, the hit rectangle is returned unchanged, with its width not reduced.
        /// </summary>
        private Rectangle GetRectangleForBand(Rectangle hitRectangle, SD.Band workingBand, SD.Bands workingBands)
        {
            uint previousValue = 0;
            uint workingValue = 0;
            Rectangle rectangle = hitRectangle;
            SD.ControlAxis axis = CellControl as SD.ControlAxis;
            int cellHeight = ((NCellUnitsHigh - 1) * (CellHeight + 1));
            if ((workingBand != null) && (workingBands != null))
            {
                foreach (SD.Band band in workingBands)
                {
                    if (workingBand == band)
                    {
                        workingValue = band.Value;
                        break;
                    }
                    previousValue = band.Value;
                }
                rectangle.Width -= 6;
                rectangle.Height = (int) Math.Ceiling(cellHeight*(double)(workingValue - previousValue)/100F);
                // Vertical axes put low values at the bottom, so the top is measured down from the
                // end: 63 - ceil(42.21) = 20. The other orientation starts at the previous value:
                // ceil(20.79) = 21.
                if (axis.Orientation == SD.ControlAxis.EnumAxisOrientation.InVertical)
                {
                    rectangle.Y += cellHeight - ((int)Math.Ceiling(cellHeight * (double)workingValue /100F));
                }
                else
                {
                    rectangle.Y += ((int)Math.Ceiling(cellHeight * (double)previousValue / 100F));
                }
            }
            return rectangle;
        }

        /// <summary>
        /// In fallback, the band is found in the programming control's bands and the menu arguments
        /// carry that list. Otherwise BandData is reset from the click's Y. In both cases
        /// actionGuid is taken from BandData.
        /// </summary>
        private void DisplayBandMenu(Control parent, int x, int y, Rectangle hitRectangle)
        {
            Parent = parent;
            SD.Bands bands = BandsData;
            SD.Bands fallbackBands = null;
            SD.Band fallbackBand = null;
            SD.ControlAxis axis = CellControl as SD.ControlAxis;
            ColouredMenuStrip menu = null;
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            Rectangle rectangle = Rectangle.Empty;
            if (axis.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                if (assignedControl != null)
                {
                    fallbackBands = assignedControl.FindChild(SD.Bands.StaticTag) as SD.Bands;
                    fallbackBand = BandedEditor.BandFromY(hitRectangle, fallbackBands, y, axis.Orientation);
                    rectangle = GetEditRectangleForBand(hitRectangle, fallbackBand, fallbackBands);
                }
            }
            else
            {
                BandData = BandedEditor.BandFromY(hitRectangle, bands, y, axis.Orientation);
                rectangle = GetEditRectangleForBand(hitRectangle, BandData, bands);
            }
            Guid actionGuid = BandData == null ? Guid.Empty : BandData.Command;
            // ignoreCheck is set only for a bands-role cell whose band has no command.
            bool ignoreCheck = ((SD.PersistRole.EnumRoleType.RoleBands == CellControl.RoleType) && (Guid.Empty == actionGuid));
            MenuItemEventArgs eventArgs = fallbackBands == null ? new MenuItemEventArgs(BandData, rectangle) : new MenuItemEventArgs(fallbackBands, fallbackBand, rectangle);
            if (fallbackBands == null)
            {
                menu = GetStandardMenu(menu, actionGuid, eventArgs, ignoreCheck, BandData);
            }
            else
            {
                menu = GetStandardMenu(menu, actionGuid, eventArgs, ignoreCheck, fallbackBand, fallbackBands);
            }
            if (menu != null)
            {
                menu.Show(parent, x, y);
            }
        }

        /// <summary>
        /// Reads the Directional from the cell's control, or in fallback from the programming
        /// control. When none exists, a node is created under the cell's control. The menu is built
        /// for the up or down command depending on increment.
        /// </summary>
        private void DisplayDirectionMenu(Control parent, int x, int y, Rectangle cellRectangle, bool increment)
        {
            Parent = parent;
            SD.Directional directional = CellControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
            if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                directional =  CellControl.RoleProgramming.FindChild(SD.Directional.StaticTag) as SD.Directional;
            }
            Direction direction = increment ? Direction.Up : Direction.Down;
            if (directional == null)
            {
                directional = SD.Directional.CreateNode(CellControl);
            }
            Guid actionGuid;
            if (increment)
            {
                actionGuid = directional.Up;
            }
            else
            {
                actionGuid = directional.Down;
            }
            // ignoreCheck is set when that direction has no command yet.
            bool ignoreCheck = Guid.Empty == actionGuid;
            MenuItemEventArgs eventArgs = new MenuItemEventArgs(directional, direction, cellRectangle);
            ColouredMenuStrip menu = null;
            if (increment)
            {
                menu = GetStandardMenu(menu, actionGuid, eventArgs, ignoreCheck, directional, Direction.Up);
            }
            else
            {
                menu = GetStandardMenu(menu, actionGuid, eventArgs, ignoreCheck, directional, Direction.Down);
            }
            if (menu != null)
            {
                menu.Show(parent, x, y);
            }
        }

        /// <summary>
        /// In fallback, the cell's own role is first switched to the role of RoleFallbackEndPoint,
        /// and then the base assignment runs.
        /// </summary>
        private new void OnAssignCommandClick(Object sender, EventArgs e)
        {
            if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                CellControl.RoleType = CellControl.RoleFallbackEndPoint.RoleType;
            }
            base.OnAssignCommandClick(sender, e);
        }

        /// <summary>
        /// Reuses existing bands or creates three saved bands with values 33, 67 and 100. It then
        /// sets the bands role, reports the change, and repaints the Parent stored by Clicked or
        /// DisplayAxisMenu.
        /// </summary>
        private void Event_Bands_Click(object sender, EventArgs e)
        {
            SD.Bands bands = BandsData;
            if (bands == null)
            {
                bands = SD.Bands.CreateNode(CellControl);
                bands.Save = true;

                SD.Band band = SD.Band.CreateNode(bands);
                band.Value = 33;
                band.Save = true;
                
                band = SD.Band.CreateNode(bands);
                band.Value = 67;
                band.Save = true;

                band = SD.Band.CreateNode(bands);
                band.Value = 100;
                band.Save = true;
            }

            CellControl.RoleType = SD.PersistRole.EnumRoleType.RoleBands;
            Notifications.CallDataChanged(CellControl);
            Parent.Invalidate();
            ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
        }

        /// <summary>
        /// A newly created Directional starts with sensitivity 29 and is marked for saving before
        /// the role changes.
        /// </summary>
        private void Event_Directional_Click(object sender, EventArgs e)
        {
            SD.Directional directional = CellControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
            if (directional == null)
            {
                directional = SD.Directional.CreateNode(CellControl);
                directional.Sensitivity = 29;
                directional.Save = true;
            }

            CellControl.RoleType = SD.PersistRole.EnumRoleType.RoleDirectional;
            Notifications.CallDataChanged(CellControl);
            Parent.Invalidate();
            ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
        }

        /// <summary>
        /// The role change and any data it needs are handled by ProfileOperations.SetControlRole;
        /// this handler only repaints and broadcasts the scroll request.
        /// </summary>
        private void Event_MouseY_Click(object sender, EventArgs e)
        {
            ProfileOperations.SetControlRole(CellControl, SD.PersistRole.EnumRoleType.RoleMouseY);
            Parent.Invalidate();
            ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
        }

        private void Event_MouseX_Click(object sender, EventArgs e)
        {
            ProfileOperations.SetControlRole(CellControl, SD.PersistRole.EnumRoleType.RoleMouseX);
            Parent.Invalidate();
            ICellCallback.Broadcast(new ICellCallbackArgs(CallbackMessage.ScrollToControl, this));
        }

        /// <summary>
        /// Opens an in-place band editor over the control's rectangle, one pixel smaller in each
        /// direction. The editor gets a clone of the bands, so the stored bands change only through
        /// the editor's own handling. Any open in-place editor is closed before this one is
        /// registered, and the editor stays hidden until it is fully set up.
        /// </summary>
        private void EditBands_Click(object sender, EventArgs e)
        {
            Rectangle rectangle = new Rectangle(ControlRectangle.X, ControlRectangle.Y, ControlRectangle.Width - 1, ControlRectangle.Height - 1);
            SD.ControlAxis axis = CellControl as SD.ControlAxis;
            InplaceBandEditor editor = new InplaceBandEditor(Notifications);
            
            if (axis != null)
            {
                editor.Orientation = axis.Orientation;
            }
            SD.Bands bands = BandsData;
            if (bands != null)
            {
                editor.Bands = bands.Clone(null) as SD.Bands;
            }
            editor.EditedControl = CellControl;
            InplaceEditManager.Instance.Close(false);
            InplaceEditManager.Instance.Register(editor);
            editor.Visible = false;
            Parent.Controls.Add(editor);
            editor.LeftTicks = false;
            editor.TickWidth = 6;
            editor.TemplateControl = TemplateNodeControl;
            editor.CellHeight = Grid.CellHeight;
            editor.BackColor = UIColors.CellHeaderColor;
            editor.Location = rectangle.Location;
            editor.Size = rectangle.Size;
            editor.Commandlist = CommandList;
            editor.Visible = true;
        }

        /// <summary>
        /// Opens a name edit for the up or down command and returns true only when that command
        /// exists. A false result tells Clicked to open the data editor instead.
        /// </summary>
        private bool EditDirectionalCommandName(Rectangle hitRectangle, bool up)
        {
            int width = hitRectangle.Width;
            SD.ControlProgrammable assignedControl = CellControl.RoleProgramming;
            assignedControl = assignedControl ?? CellControl as SD.ControlProgrammable;
            SD.Directional directional = assignedControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
            if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                directional = GetFallbackDirectional();
            }
            if ((directional != null) && (CommandList != null))
            {
                SD.Command command = ProfileOperations.FindCommand(up ? directional.Up : directional.Down);
                if (command != null)
                {
                    hitRectangle.Width = width;
                    EditCommand(command as SD.CommandAction, hitRectangle, directional, up ? Direction.Up : Direction.Down, EditFlags.Name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the command editor for one direction. A missing Directional is created with
        /// sensitivity 29 but is not marked for saving here. The command is null when no command
        /// list is loaded or no GUID is set for that direction.
        /// </summary>
        private void EditDirectionalData(Rectangle hitRectangle, bool up)
        {
            int width = hitRectangle.Width;
            SD.Directional directional = CellControl.FindChild(SD.Directional.StaticTag) as SD.Directional;
            if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                directional = GetFallbackDirectional();
            }
            if (directional == null)
            {
                directional = SD.Directional.CreateNode(CellControl);
                directional.Sensitivity = 29;
            }
            SD.Command command = null;
            if (CommandList != null)
            {
                Guid actionGuid;
                if (up)
                {
                    actionGuid = directional.Up;
                }
                else
                {
                    actionGuid = directional.Down;
                }
                if (actionGuid != Guid.Empty)
                {
                    command = ProfileOperations.FindCommand(actionGuid);
                }
            }
            hitRectangle.Width = width;
            SD.CommandAction action = command as SD.CommandAction;
            EditCommand(action, hitRectangle, directional, up ? Direction.Up : Direction.Down, EditFlags.Command);
        }

        /// <summary>
        /// Returns null unless the cell is in fallback; otherwise returns the programming control's
        /// Directional, which may itself be null.
        /// </summary>
        private SD.Directional GetFallbackDirectional()
        {
            SD.Directional directional = null;
            if (CellControl.RoleType == SD.PersistRole.EnumRoleType.RoleFallback)
            {
                directional = CellControl.RoleProgramming.FindChild(SD.Directional.StaticTag) as SD.Directional;
            }
            return directional;
        }

        /// <summary>
        /// Once set, NCellUnitsHigh also considers the grid's axis height for this index.
        /// </summary>
        internal void SetExternalHeightReference(Grid grid)
        {
            m_grid = grid;
        }
    }
}
