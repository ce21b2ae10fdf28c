/*
 * Shows and edits the command assigned to one position (band) of a hat control. The band's Value
 * selects the position icon and is matched against the control's current value to highlight the
 * pressed position. Hit testing splits the cell into menu-button, description and data regions,
 * and the region token it reports decides what Clicked does. In fallback role, Clicked and the
 * menu work on the band with the same Value in the role's programming, found by GetFallbackBand.
 * Painting reads the role from the hat, while hit testing and clicks read it from CellControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Zalvazo.ProfileControl;

namespace Zalvazo.ViewData
{

    public sealed class Hatband : CellBase
    {
        /// <summary>
        /// This is the hat whose RoleType decides what PaintHot and HotTrack draw.
        /// </summary>
        private ControlHat m_hat;

        public Hatband(ControlHat hat, Band band)
        {
            m_hat = hat;
            BandData = band;
        }

        #region Protected Properties
        protected override Brush CellBackground
        {
            get { return BrilaDex.UIColors.CellBackground; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Regions are tried from the most specific to the whole cell, and the first hit wins. In
        /// fallback role, the description and data regions use an arrow cursor instead of the
        /// I-beam and hand.
        /// </summary>
        public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
        {
            // Menu button rectangle
            if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rectangle), this, rectangle, (int)CellRegion.MenuButton, Cursors.Arrow))
            {
                return true;
            }

            // Assignment description
            if (hitTestCells.HitTestRectangle(AssignmentDescriptionRectangle(rectangle), this, rectangle, (int)CellRegion.Name, (CellControl.RoleType != PersistRole.EnumRoleType.RoleFallback ? Cursors.IBeam : Cursors.Arrow)))
            {
                return true;
            }

            // Data
            if (hitTestCells.HitTestRectangle(AssignmentDataRectangle(rectangle), this, rectangle, (int)CellRegion.CommandData, (CellControl.RoleType != PersistRole.EnumRoleType.RoleFallback ? Cursors.Hand : Cursors.Arrow)))
            {
                return true;
            }

            // group
            if ((CellControl.RoleType == PersistRole.EnumRoleType.RoleUnprogrammed) || AssignedCommand(BandData.Value) == null)
            {
                if (hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.All, Cursors.Arrow))
                {
                    return true;
                }
            }

            // Rest of the cell not hit tested above
            return hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.All, Cursors.Arrow);
        }


        /// <summary>
        /// A right-click anywhere opens the command menu, and other buttons apart from the left are
        /// ignored. A left-click first finds the command, then acts by region. The Name region
        /// edits the command's name when one exists, and otherwise edits the command itself. The
        /// All and CommandData regions always edit the command.
        /// </summary>
        public override void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
        {
            Parent = parent;
            var region = (CellRegion)token;
            var band = BandData;

            if (MouseButtons.Right == e.Button)
            {
                DisplayCommandMenu(parent, positionX, positionY, cellRectangle);
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            
            Command command = null;
            // In bands role, the command comes from this band's own assignment. In fallback role,
            // it comes from the matching fallback band's assigned GUID, and an empty GUID leaves
            // the command null. Any other role ends the click here.
            if (CellControl.RoleType == PersistRole.EnumRoleType.RoleBands)
            {
                // get the current band and assigned command
                command = AssignedCommand(BandData.Value);
            }
            else if (CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback)
            {
                // get the fallback band and assigned command
                band = GetFallbackBand();
                // GetFallbackBand returns null when the band is not found; then only the menu
                // button responds.
                if (band == null)
                {
                    if (region == CellRegion.MenuButton)
                    {
                        DisplayCommandMenu(parent, positionX, positionY, cellRectangle);
                    }
                    return;
                }
                var guid = AssignedGuid(band.Value);
                if (guid != Guid.Empty)
                {
                    command = ProfileOperations.FindCommand(guid);
                }
            }
            else
            {
                return;   // no expected fall through...
            }
            
            // When the command is not a CommandAction, action is null and EditCommand receives
            // null along with the band.
            var action = command as CommandAction;

            switch (region)
            {
                case CellRegion.MenuButton:
                    DisplayCommandMenu(parent, positionX, positionY, cellRectangle);
                    break;

                case CellRegion.Name:
                    if (command != null)
                    {
                        EditCommand(action, cellRectangle, band, EditFlags.Name);
                        break;
                    }
                    EditCommand(action, cellRectangle, band, EditFlags.Command);
                    break;
                
                case CellRegion.All:
                case CellRegion.CommandData:
                    EditCommand(action, cellRectangle, band, EditFlags.Command);
                    break;
            }
        }

        /// <summary>
        /// Looks through the Bands child of the role programming and returns the first band whose
        /// Value equals this band's Value. It returns null outside fallback role, when there is no
        /// role programming, or when no band matches.
        /// </summary>
        private Band GetFallbackBand()
        {
            Band fallbackBand = null;
            if (CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback)
            {
                ControlProgrammable fallback = CellControl.RoleProgramming;
                if (fallback != null)
                {
                    foreach (Band band in fallback.FindChild(Bands.StaticTag) as Bands)
                    {
                        if (band.Value == BandData.Value)
                        {
                            fallbackBand = band;
                            break;
                        }
                    }
                }
            }
            return fallbackBand;
        }

        /// <summary>
        /// Repaints only the parts affected by the hovered region. The description is repainted for
        /// the Name region. The data is repainted for CommandData, and also whenever hot is false,
        /// so that leaving the cell redraws it. The menu button is drawn only in bands role.
        /// Nothing is drawn when StartPaint returns false.
        /// </summary>
        public override void HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
        {
            base.HotTrack(graphics, rectangle, token, hot);

            var paintRect = new GraphicsPage(graphics, rectangle);

            if (!paintRect.StartPaint())
            {
                return;
            }

            var region = (CellRegion) token;

            // This hatband allows programming if we are programming. Otherwise it doesn't.
            var role = m_hat.RoleType;
            Guid assignedGuid = AssignedGuid(BandData.Value);

            Command assignedCommand = ProfileOperations.FindCommand(assignedGuid);
            
            if (region == CellRegion.Name)
            {
                PaintBandAssignment(paintRect.graphics, AssignmentDescriptionRectangle(paintRect.rectangle), role, assignedGuid, assignedCommand);
            }

          
            if ((region == CellRegion.CommandData) || !hot)
            {
                PaintAssignmentData(paintRect.graphics, AssignmentDataRectangle(paintRect.rectangle), assignedCommand, hot);
            }

            if (role == PersistRole.EnumRoleType.RoleBands)
            {
                DrawMenuButton(paintRect.graphics, MenuButtonRectangle(paintRect.rectangle), CellBackground, hot && (region == CellRegion.MenuButton), hot);
            }

            paintRect.FinishPaint();
        }

        /// <summary>
        /// In bands role with no command assigned, the menu may offer to set a macro. In fallback
        /// role, a second standard section is added for the matching fallback band, which may be
        /// null if none matches. The menu opens 10 pixels left of the click point.
        /// </summary>
        private void DisplayCommandMenu(Control parent, int x, int y, Rectangle rect)
        {
            Parent = parent;

            var menu = new Zalvazo.Menu.ColouredMenuStrip();

            var assignedGuid = BandData.Command;
            bool canSetMacroTo = PersistRole.EnumRoleType.RoleBands == CellControl.RoleType && Guid.Empty == assignedGuid;

            // programming menu
            var menuItemArgs = new MenuItemEventArgs(BandData, rect);
            menu = GetStandardMenu(menu, assignedGuid, menuItemArgs, canSetMacroTo, BandData);

            // fallback menu
            if (CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback)
            {
                var fallbackBand = GetFallbackBand();
                menuItemArgs = new MenuItemEventArgs(fallbackBand, rect);
                menu = GetStandardMenu(menu, assignedGuid, menuItemArgs, canSetMacroTo, fallbackBand);
            }

            if (menu != null)
            {
                x = x + -10;
                menu.Show(parent, x, y);
                menu.Focus();
                menu.AutoClose = true;
            }
        }

        /// <summary>
        /// A cell in fallback role is switched to bands role before the base assignment runs.
        /// </summary>
        void OnAssignCommandClick(object sender, EventArgs e)
        {
            if (CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback)
            {
                CellControl.RoleType = PersistRole.EnumRoleType.RoleBands;
            }

            base.OnAssignCommandClick(sender, e);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// After painting the description and data, the whole cell is overlaid with the highlight
        /// brush only when it is highlighted and the HID control's current value equals this band's
        /// Value. For example, with the hat at value 3, only the band with Value 3 is overlaid.
        /// </summary>
        protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
        {
            bool showHighlight = false;
            
            base.PaintHot(graphics, rectangle, hot, hotButton);

            // This hatband allows programming if we are programming. Otherwise it doesn't.
            var role = m_hat.RoleType;
            Guid assignedGuid = AssignedGuid(BandData.Value);
            Command assignedCommand = ProfileOperations.FindCommand(assignedGuid);
      
            PaintBandAssignment(graphics, AssignmentDescriptionRectangle(rectangle), role, assignedGuid, assignedCommand);
            PaintAssignmentData(graphics, AssignmentDataRectangle(rectangle), assignedCommand, hot);
            

            if (Highlighted && (HidControl != null) && (BandData.Value == HidControl.Value))
            {
                showHighlight = true;
            }


            // Do we highlight currently pressed hat positions?
            if (showHighlight)
            {
                graphics.FillRectangle(BrilaDex.UIColors.BandHighlight, rectangle);
            }
        }


        /// <summary>
        /// Lays the row out from left to right: the template name, then a 12-pixel slot for the
        /// position icon, then " = name" when a command GUID is assigned in fallback or bands role.
        /// For example, a 40-pixel name in a rectangle at X = 10 with width 200 puts the icon at X
        /// = 50 and the command text at X = 62 with width 148.
        /// </summary>
        void PaintBandAssignment(Graphics graphics, Rectangle rectangle, PersistRole.EnumRoleType role, Guid assignedGuid, Command assignedCommand)
        {
            // Get the name
            string band = TemplateName;

            // Fill
            FillRectangle(graphics, rectangle);

            // And display it
            DrawString(graphics, rectangle, band);
            int textWidth = TextRenderer.MeasureText(band, SystemFonts.DefaultFont).Width;
            rectangle.Offset(textWidth, 0);
            rectangle.Width -= textWidth;

            // show the position icon
            DrawPositionIcon(graphics, rectangle);
            rectangle.Offset(12, 0);
            rectangle.Width -= 12;

            // Should we paint the command name?
            switch (role)
            {
                case PersistRole.EnumRoleType.RoleFallback:
                    if (Guid.Empty != assignedGuid)
                    {
                        DrawCommandName(graphics, rectangle, assignedCommand);
                    }
                    break;

                case PersistRole.EnumRoleType.RoleBands:
                    if (Guid.Empty != assignedGuid)
                    {
                        DrawCommandName(graphics, rectangle, assignedCommand);
                    }
                    break;

                default:
                    // no other roles to handle...
                    break;
            }
        }


        /// <summary>
        /// Action commands are drawn with the clip narrowed to the data rectangle so that their
        /// drawing stays inside it. The saved clip is put back in the finally block. If creating
        /// the Region fails, the clip was never changed, so nothing is restored. Any other command,
        /// or none, just gets the background fill.
        /// </summary>
        void PaintAssignmentData(Graphics graphics, Rectangle rectangle, Command assignment, bool hot)
        {
            hot.ToString();

            var action = assignment as CommandAction;
            if (action != null)
            {
                Region clipSaved = graphics.Clip;
                Region clipRegion = null;
                try
                {
                    clipRegion = new Region(rectangle);
                    graphics.Clip = clipRegion;
                    AldeRia.ActionCommandEditor.DrawData(graphics, rectangle, rectangle.Height, action, CellBackground);
                    
                }
                finally
                {
                    if (clipRegion != null)
                    {
                        graphics.Clip = clipSaved;
                        clipRegion.Dispose();
                    }
                }
            }
            else
            {
                graphics.FillRectangle(CellBackground, rectangle);
            }

            // Blend the control's rectangle if required
            if (!hot)
            {
                graphics.FillRectangle(ControlRoleFallback ? BrilaDex.UIColors.WindowBlendBrush : BrilaDex.UIColors.WindowBlendBrushLess, rectangle);
            }

            // Any custom blending required?
            if (!hot)
            {
                graphics.FillRectangle(BrilaDex.UIColors.WindowBlendBrushLess, rectangle);
            }
        }

        private void DrawPositionIcon(Graphics graphics, Rectangle rectangle)
        {
            rectangle.Width = PosIcon.Width;
            rectangle.Height = PosIcon.Height;

            graphics.DrawIconUnstretched(PosIcon, rectangle);
        }

        /// <summary>
        /// Without a command or name, only " = " is drawn.
        /// </summary>
        private static void DrawCommandName(Graphics graphics, Rectangle rectangle, Command command)
        {
            var value = " = ";

            if ((command != null) && (!String.IsNullOrEmpty(command.Name)))
            {
                value = value + command.Name;
            }

            DrawString(graphics, rectangle, value);
        }
        #endregion

        /// <summary>
        /// Value 0 is the centre. Values 1 to 8 run N, NE, E, SE, S, SW, W, NW, and any other value
        /// shows the centre icon.
        /// </summary>
        private Icon PosIcon
        {
            get
            {
                switch (BandData.Value)
                {
                    case 0:
                        return PositionCenterIcon;
                    case 1:
                        return PositionNIcon;
                    case 2:
                        return PositionNEIcon;
                    case 3:
                        return PositionEIcon;
                    case 4:
                        return PositionSEIcon;
                    case 5:
                        return PositionSIcon;
                    case 6:
                        return PositionSWIcon;
                    case 7:
                        return PositionWIcon;
                    case 8:
                        return PositionNWIcon;
                    default:
                        return PositionCenterIcon;
                }
            }
        }
    }
}
