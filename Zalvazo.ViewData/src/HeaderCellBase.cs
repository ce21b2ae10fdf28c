/*
 * Draws and handles the header cell of one shift-state column. The cell stacks, from top to
 * bottom, the shift name with a delete button, a fallback shift selector, the shift command and
 * the selection set. The layout helpers derive each row from the cell rectangle and the
 * AllowDelete and ShowShiftName flags. HitTest, Clicked and most Draw methods share these helpers,
 * so the drawn areas and the clickable areas line up. HitTest turns a pointer position into a
 * CellRegion token, and Clicked turns that token into an in-place editor, a dialog or a context
 * menu. Clicked and DisplayCommandMenu store the host control in Parent, which the menu click
 * handlers later use to host editors and dialogs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms; 
using BraveRia;
using BraveRia.Schema.SD;
using BrilaDex;
using NorvaDor;
using AldeRia;
using PInvoke;
using PInvoke.ScrollApi;
using Zalvazo.Menu;
using Zalvazo.ProfileControl;
using Pr0fileEditorForms;
using Zalvazo.DeviceSeeds;
using Zalvazo.MessageBox;


namespace Zalvazo.ViewData
{
    //===========================================================================================
    /// <summary>
    /// Abstract class to implement most of the functionality of the header cell for a shift state
    /// </summary>
    //-------------------------------------------------------------------------------------------
    public abstract class HeaderCellBase : CellBase
    {
        private bool allowDelete = true;        // Whether or not the Delete button hot spot is enabled
        private bool showShiftName = true;      // Whether or not the shift state name is enabled


        /// <summary>
        /// Each menu handler is created once in the constructor, so every context menu built by
        /// DisplayCommandMenu attaches these same delegate instances rather than new ones.
        /// </summary>
        private EventHandler m_unprogrammed_Click;
        private EventHandler m_fallback_Click;
        private EventHandler m_newKeyPresses_Click;
        private EventHandler m_newMacro_Click;
        private EventHandler m_newAdvancedCommand_Click;
        private EventHandler m_assignCommand_Click;

        //===========================================================================================
        /// <summary>
        /// Allow or not to delete a shift state
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return allowDelete;
            }
            set
            {
                // The layout helpers read this flag as well as HitTest and drawing: when both it
                // and ShowShiftName are false, the fallback, command and selection rows all move
                // up by EditHeight.
                allowDelete = value;
            }
        }

        //===========================================================================================
        /// <summary>
        /// Whether or not the shift state name is displayed
        /// </summary>
        public bool ShowShiftName
        {
            get
            {
                return showShiftName;
            }
            set
            {
                // Clicked and DrawShiftName check this flag before touching the name row, and it
                // is part of the row-collapse test in the layout helpers.
                showShiftName = value;
            }
        }

        //===========================================================================================
        /// <summary>
        /// How much space the row grab from the right
        /// </summary>
        protected virtual int GrabGap
        {
            get
            {
                // Subclasses override this to take space from the right of the name row;
                // NameRectangle, the in-place name editor width and DrawShiftName all subtract it.
                return 0;
            }
        }

        //===========================================================================================
        /// <summary>
        /// The cursor to use when the mousepointer is over the cell but not over interactive regions
        /// </summary>
        protected virtual Cursor DefaultCursor
        {
            get
            {
                // HitTest reports this cursor for the None region, the part of the cell not
                // covered by any interactive row.
                return Cursors.Arrow;
            }
        }

        //===========================================================================================
        /// <summary>
        /// Default constructor
        /// </summary>
        protected HeaderCellBase()
        {
            // Binds each private click handler once; DisplayCommandMenu and AddCommandsFrom attach
            // these fields to menu items.
            m_unprogrammed_Click = new EventHandler(Unprogrammed_Click);
            m_fallback_Click = new EventHandler(Fallback_Click);
            m_newKeyPresses_Click = new EventHandler(NewKeyPresses_Click);
            m_newMacro_Click = new EventHandler(NewMacro_Click);
            m_newAdvancedCommand_Click = new EventHandler(NewAdvancedCommand_Click);
            m_assignCommand_Click = new EventHandler(AssignCommand_Click);
        }

        //===========================================================================================
        /// <summary>
        /// The cell's brush
        /// </summary>
        protected override Brush CellBackground
        {
            get
            {
                // Background brush the CellBase drawing uses for this header cell.
                return UIColors.ShiftButton;
            }
        }

        //===========================================================================================
        /// <summary>
        /// Manage any interactivity within a cell. A cell may be up to (but not necessarily) a
        /// composition of the DrawString(), DrawIcon(), DrawButton(), DrawSelectionSet() and
        /// HitTest() functions.
        /// Each class calling HitTestRectangle() must implement Clicked().
        /// The derived class implementation of HitTest() may implement interactivity on part or
        /// whole of the cell itself or refine the interactivity it delegates to the nested cell.
        /// </summary>
        /// <param name="rectangle">
        /// The cell's rectangle
        /// </param>
        /// <param name="hitTestCells">
        /// The interface to the mechanism handling a hit on the cell
        /// </param>
        /// <returns>
        /// true implies that a hit or part thereof was identifed and done, false signifies no
        /// success in identifying a hit
        /// </returns>
        public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
        {
            // Shift State name
            if(showShiftName && hitTestCells.HitTestRectangle(NameRectangle(rectangle, GrabGap), this, rectangle, (int)CellRegion.ShiftName, Cursors.IBeam))
            {
                // Regions are tested in a fixed order and the first match wins, so an earlier
                // region takes precedence where rectangles overlap.
                return true;
            }

            // Delete
            if(AllowDelete && hitTestCells.HitTestRectangle(ShiftDeleteButtonRectangle(rectangle), this, rectangle, (int)CellRegion.DeleteButton, Cursors.Arrow))
            {
                // The delete button is only hit-testable while AllowDelete is set, matching
                // DrawShiftDeleteButton, which draws nothing otherwise.
                return true;
            }

            // Fallback
            if(hitTestCells.HitTestRectangle(FallbackRectangle(rectangle), this, rectangle, (int)CellRegion.Fallback, Cursors.Arrow))
            {
                // The fallback row is always tested; its position depends on the row-collapse rule
                // in FallbackRectangle.
                return true;
            }

            // Menu button
            Rectangle rShiftCommand = ShiftCommandRectangle(rectangle);
            // The menu button is derived from the shift command rectangle and tested before it, so
            // a hit on the button yields MenuButton rather than ShiftCommand.
            if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rShiftCommand), this, rectangle, (int)CellRegion.MenuButton, Cursors.Hand))
            {
                return true;
            }

            // Shift Command
            if(hitTestCells.HitTestRectangle(rShiftCommand, this, rectangle, (int)CellRegion.ShiftCommand, Cursors.Hand))
            {
                // The rest of the command row opens the editor on left click or the command menu
                // on right click in Clicked.
                return true;
            }

            // Selection Set
            if(hitTestCells.HitTestRectangle(SelectionSetRectangle(rectangle), this, rectangle, (int)CellRegion.SelectionSet, Cursors.Hand))
            {
                // The selection set row sits below the command row.
                return true;
            }

            // The whole cell is tested last under the None region, with DefaultCursor, for points
            // outside every interactive row.
            return hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.None, DefaultCursor);
        }

        //===========================================================================================
        /// <summary>
        /// Something that has been worked out given the previous call to HitTest() has been clicked
        /// </summary>
        /// <param name="positionX">
        /// The x position of the top left hand corner of the cell
        /// </param>
        /// <param name="positionY">
        /// The y position of the top left hand corner of the cell
        /// </param>
        /// <param name="cellRectangle">
        /// The cell's rectangle
        /// </param>
        /// <param name="hitRectangle">
        /// The rectangle of the nested cell clicked on
        /// </param>
        /// <param name="parent">
        /// The parent window
        /// </param>
        /// <param name="e">
        /// The mouse event args
        /// </param>
        /// <param name="token">
        /// An integer from HitTest() depending on what region of that cell was clicked.
        /// </param>
        public override void Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
        {
            // Stored so that the menu handlers and dialogs raised later, after this call returns,
            // have a host control.
            Parent = parent;
            // The token is the CellRegion value HitTest passed as an int, cast back to the enum.
            CellRegion Mode = (CellRegion)token;
            // The horizontal scroll offset of the grandparent window is added to every X
            // coordinate below. This keeps controls placed in the scrolled parent aligned with the
            // cell; it requires parent to have its own Parent.
            int positionDelta = ScrollApiClass.HScrollPos(parent.Parent.Handle);

            // Shift name
            if(Mode == CellRegion.ShiftName && showShiftName && ShiftState != null)
            {
                // Only one in-place editor is meant to be open at a time, so any registered one is
                // closed before a new one is created.
                InplaceEditManager.Instance.Close(false);
                InplaceEditShiftName inplace = new InplaceEditShiftName(Notifications);
                // The editor is hidden while it is added and sized, then shown once it is fully
                // positioned.
                inplace.Visible = false;
                parent.Controls.Add(inplace);

                inplace.Shift = ShiftState;            
                // The X is the cell X plus the 2 px inset, the scroll offset and 3 px of padding;
                // for example, a cell at X 100 scrolled by 40 gives 145.
                inplace.Location = new Point(cellRectangle.X + 2 + positionDelta + 3, cellRectangle.Y + 2 + 2);
                // The editor width becomes cell width − 3 − 4 − GrabGap; a 120 px cell with
                // GrabGap 0 gives 113 px, matching the width DrawShiftName fills.
                inplace.Width = cellRectangle.Width - 3;      // even width
				inplace.Width -= 4 + GrabGap;		// get rid of right gap
                inplace.BorderStyle = BorderStyle.None;

                InplaceEditManager.Instance.Register(inplace);
                inplace.Visible = true;
                inplace.SelectAll();
                inplace.Focus();
                // Capturing the mouse lets the editor see the click that dismisses it, even
                // outside its bounds.
                inplace.Capture = true;
            }

            // Delete
            if(AllowDelete && Mode == CellRegion.DeleteButton)
            {
                // A deletion that would create a mouse-axis clash is refused with a message;
                // otherwise the user must confirm before the shift is removed.
                if(DeletingShiftStateWouldMouseClash(ShiftState))
                {
                    RtlAwareMessageBox.Show(null, 
                        Localize.MouseAxisViolationDeletingShiftstate,
                        "",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    AskDeleteShift shiftDeletion = new AskDeleteShift();
                    if(DialogResult.Yes == shiftDeletion.ShowDialog(Parent))    // ask the question
                    {
                        // DeleteShift removes the shift from ShiftList and raises the delete
                        // notification; the data-changed call follows it.
                        DeleteShift();
                        Notifications.CallDataChanged(ShiftState);
                    }
                }
            }

            // Fallback
            if(Mode == CellRegion.Fallback)
            {
                // The fallback selector is a drop-down list editor laid over the fallback row.
                InplaceEditManager.Instance.Close(false);
                InplaceEditFallbackList inplace = new InplaceEditFallbackList(ShiftState, ShiftList, Notifications);
                parent.Controls.Add(inplace);

                inplace.Visible = false;
                Rectangle resultRectangle = FallbackRectangle(cellRectangle);
                inplace.Location = new Point(resultRectangle.Left + positionDelta, resultRectangle.Top);
                // The width is the cell width less 4, the same 2 px on each side that
                // FallbackRectangle removes with Inflate(-2, 0).
                inplace.Width = cellRectangle.Width - 2 - 2;
                inplace.Height = EditHeight;
                InplaceEditManager.Instance.Register(inplace);

                inplace.Visible = true;
                inplace.Focus();
                inplace.Capture = true;
                // The list is opened at once, so a single click on the row shows the choices.
                inplace.DroppedDown = true;
            }

            // Menu button 
            if (Mode == CellRegion.MenuButton)
            {
                // The menu appears at the click point, shifted by the scroll offset like the
                // editors.
                DisplayCommandMenu(parent, positionX + positionDelta, positionY, cellRectangle);
            }

            // Shift Command
            if (Mode == CellRegion.ShiftCommand && ShiftState != null)
            {
                // A right click on the command row opens the same command menu as the menu button;
                // a left click edits the command.
                if(MouseButtons.Right == e.Button)
                {
                    DisplayCommandMenu(parent, positionX + positionDelta, positionY, cellRectangle);
                }
                else
                {
                    // grab current
                    CommandAction current = null;
                    // The assigned command is found through the shift's own ShiftCommand child. It
                    // stays null when the shift has no child or the Guid matches no CommandAction.
                    ShiftCommand shiftCommand = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
                    if(shiftCommand != null)
                        current = ProfileOperations.FindCommand(shiftCommand.Command) as CommandAction;

                    // try seed commands
                    if(IsSeedCommand(current))
                    {
                        // A seed command is first passed to ProcessSeedCommand; when this returns
                        // the same Guid, nothing is edited and the method returns.
                        CommandAction seed = ProcessSeedCommand(current);
                        if (seed.Guid == current.Guid)
                            return; // no change

                        current = seed;
                    }

                    // if we're modifying
                    bool modifying = current != null;
                    // naming is true only for an existing command that already has a name. It
                    // later sets NameFocus, so an unnamed command opens with the name field
                    // focused.
                    bool naming = modifying && !string.IsNullOrEmpty(current.Name);

                    // create a copy of the source or a fresh command
                    CommandAction copy = (modifying ? current.Clone(null) : CommandAction.CreateNode(null)) as CommandAction;

                    if (copy != null)
                    {
                        // Launch the inplace command editor or the dialog
                        if (modifying)
                        {
                            // Simple commands are edited in place over ShiftCommandEditRectangle,
                            // which reaches up over the name and fallback rows; other commands go
                            // to the full dialog.
                            if(Zalvazo.ProfileControl.CommandOperations.IsSimpleCommand(copy))
                            {
                                // The inline editor gets both the original command and, below, the
                                // copy as its working Command.
                                InplaceEditSimpleShiftCommand inplace = new InplaceEditSimpleShiftCommand(CommandList, current, ShiftState, Notifications);
                                InplaceEditManager.Instance.Close(false);
                                InplaceEditManager.Instance.Register(inplace);
                                Rectangle editRectangle = ShiftCommandEditRectangle(cellRectangle);
                                parent.Controls.Add(inplace);
                                inplace.Visible = false;
                                inplace.Location = new Point(editRectangle.Left + positionDelta, editRectangle.Top);
                                inplace.Width = editRectangle.Width;
                                inplace.Height = editRectangle.Height;
                                inplace.Command = copy;
                                inplace.ShowName = true;
                                inplace.NamePadding = new Padding(2);
                                // The name field is EditHeight plus 2 px tall, inside a 2 px
                                // padding.
                                inplace.NameHeight = 2+EditHeight;
                                inplace.Visible = true;
                                inplace.Select();
                                // The editor must be visible and selected before focus is decided;
                                // NameFocus picks between the name field and the command data.
                                inplace.NameFocus = !naming;
                                inplace.Focus();
                            }
                            else
                            {
                                // launch the dialog
                                ActionCommandDialog dialog = new ActionCommandDialog();
                                string oriName = String.Empty;
                                if(current != null)
                                    oriName = current.Name;
                                // This dialog is given the current command itself, not the copy.
                                dialog.Command = current;
                                if(dialog.ShowDialog(parent) == DialogResult.OK)
                                {
                                    if((current != null) &&!string.IsNullOrEmpty(current.Name))
                                    {
                                        // If the dialog cleared the name of a named command, the
                                        // previous name is put back.
                                        if(string.IsNullOrEmpty(dialog.Command.Name))
                                            dialog.Command.Name = current.Name;
                                    }
                                    current = dialog.Command;
                                    
                                    if((!string.IsNullOrEmpty(oriName) && string.IsNullOrEmpty(dialog.Command.Name)))
                                        dialog.Command.Name = oriName;
                                    
                                    // A command still unnamed gets a generated name from
                                    // NextNewCommandName, so every command stored in CommandList
                                    // has a name.
                                    if(string.IsNullOrEmpty(current.Name))
                                        current.Name = NextNewCommandName(CommandList);
                                    
                                    // The command is attached to CommandList and its Guid assigned
                                    // to the shift. Notifications then go out for the command, the
                                    // shift and the list, in that order.
                                    current.Parent = CommandList;
                                    if(ShiftState != null)
                                    {
                                        ShiftState.AssignShiftCommand(current.Guid);
                                    }

                                    Notifications.CallDataChanged(current);
                                    Notifications.CallDataChanged(ShiftState);
                                    Notifications.CallDataChanged(CommandList);
                                }
                            }
                        }
                        else
                        {

                            // launch the dialog
                            ActionCommandDialog dialog = new ActionCommandDialog(NextNewCommandName(CommandList));
                            // With no existing command, the dialog starts from the fresh node and
                            // is given a generated default name.
                            dialog.Command = copy;
                            string oriName = string.Empty;
                            if(current != null)
                            {
                                oriName = current.Name;
                            }
                            if(dialog.ShowDialog(parent) == DialogResult.OK)
                            {
                                current = dialog.Command;
                                
                                if(!string.IsNullOrEmpty(oriName) && string.IsNullOrEmpty(dialog.Command.Name))
                                    dialog.Command.Name = oriName;
                                    
                                // The result gets the same naming and attachment steps as the
                                // modifying branch.
                                if(string.IsNullOrEmpty(current.Name))
                                    current.Name = NextNewCommandName(CommandList);

                                current.Parent = CommandList;
                                if(ShiftState != null)
                                {
                                    ShiftState.AssignShiftCommand(current.Guid);
                                }

                                Notifications.CallDataChanged(current);
                                Notifications.CallDataChanged(ShiftState);
                                Notifications.CallDataChanged(CommandList);
                            }
                        }
                    }
                }
            }

            // Selection Set
            if(Mode == CellRegion.SelectionSet && ShiftState != null)
            {
                // The selection set is edited on a clone, or on a new node marked for saving, so
                // the shift's attached set stays untouched until SelectionSetCallback accepts the
                // result.
                SelectionSet shiftSelectionSet = ShiftState.FindChild(SelectionSet.StaticTag) as SelectionSet;
                if(shiftSelectionSet == null)
                {
                    shiftSelectionSet = SelectionSet.CreateNode(null);
                    shiftSelectionSet.Save = true;
                }
                else
                {
                    shiftSelectionSet = shiftSelectionSet.Clone(null) as SelectionSet;
                }

                // The editor menu opens at the screen cursor and reports its result through
                // SelectionSetCallback.
                SelectionSetEditor.ShowMenu(Cursor.Position, shiftSelectionSet, ControlList, new EventHandler(SelectionSetCallback));
            }
        }

        #region Utilities

        #region Drawing

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the column header displaying the shift name
        /// </summary>
        /// <param name="rectangle">
        /// The cell rectangle
        /// </param>
        /// <param name="rightTrim">
        /// How much to trim off the right
        /// </param>
        /// <returns>
        /// The rectangle
        /// </returns>
        protected static Rectangle NameRectangle(Rectangle rectangle, int rightTrim)
        {
            // For a cell (0, 0, 100, 60) and rightTrim 5, Inflate gives (2, 2, 96, 56), trimming
            // gives width 91, and the height becomes EditHeight.
            rectangle.Inflate(-2, -2);
            rectangle.Width -= rightTrim;
            rectangle.Height = CellBase.EditHeight;
            return rectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the delete button. Caution code assumes if it's there it's at
        /// the extreme right
        /// </summary>
        /// <param name="rectangle">
        /// The cell rectangle
        /// </param>
        /// <returns>
        /// The rectangle
        /// </returns>
        protected static Rectangle DeleteButtonRectangle(Rectangle rectangle)
        {
            // The button is EditHeight − 2 high, 3 px down from the top, and starts EditHeight px
            // left of the right edge with width EditHeight − 3.
            rectangle.Y += 3;
            rectangle.Height = EditHeight - 2;
            rectangle.X = rectangle.Right - EditHeight;
            rectangle.Width = EditHeight - 2 - 1;
            return rectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the column header displaying the fall back shift state
        /// </summary>
        /// <param name="rectangle">
        /// The rectangle of the cell
        /// </param>
        /// <returns>
        /// The fall back rectangle
        /// </returns>
        protected Rectangle FallbackRectangle(Rectangle rectangle)
        {
            // The fallback row sits 2 px below the name row. With EditHeight 20 and the cell at Y
            // 0, it spans Y 24–44 across the cell width less 2 px per side.
            rectangle.Inflate(-2, 0);
            rectangle.Height = CellBase.EditHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.EditHeight;
            rectangle.Y += 2;
            if (!AllowDelete && !ShowShiftName)
            {
                // With no name and no delete button the name row is not shown, so this row moves
                // up into its space; in the example, Y becomes 4.
                rectangle.Y -= CellBase.EditHeight;
            }
            return rectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the column header displaying the shift state shift function
        /// </summary>
        /// <param name="rectangle">
        /// The rectangle of the cell
        /// </param>
        /// <returns>
        /// The shift function rectangle
        /// </returns>
        protected Rectangle ShiftCommandRectangle(Rectangle rectangle)
        {
            // The command row is DataHeight tall at top + 2E + 6, where E is EditHeight; with E 20
            // that is Y 46, or Y 26 when the name row collapses.
            rectangle.Height = CellBase.DataHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.EditHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.EditHeight;
            rectangle.Y += 2;
            if (!AllowDelete && !ShowShiftName)
            {
                rectangle.Y -= CellBase.EditHeight;
            }
            return rectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the column header displaying the shift state shift function
        /// </summary>
        /// <param name="rectangle">
        /// The rectangle of the cell
        /// </param>
        /// <returns>
        /// The shift function rectangle
        /// </returns>
        protected Rectangle ShiftCommandEditRectangle(Rectangle rectangle)
        {
            Rectangle rectangleEditRectangle = ShiftCommandRectangle(rectangle);
            // The edit area grows upward by two rows of EditHeight + 2. Its top therefore always
            // lands at cell Y + 2, whether or not the rows collapsed (e.g. 46 − 44 = 2, or 26 − 44
            // + 20 = 2). Its height is DataHeight + 2·EditHeight + 4.
            int editHeight = (EditHeight + 2) * 2;
            rectangleEditRectangle.Y -= editHeight;
            rectangleEditRectangle.Height += editHeight;

            if (!AllowDelete && !ShowShiftName)
            {
                rectangleEditRectangle.Y += CellBase.EditHeight;
            }
            return rectangleEditRectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the column header displaying the shift state selection set
        /// </summary>
        /// <param name="rectangle">
        /// The rectangle of the cell
        /// </param>
        /// <returns>
        /// The selection set rectangle
        /// </returns>
        protected Rectangle SelectionSetRectangle(Rectangle rectangle)
        {
            // The selection set row lies below the command row, at top + 2E + DataHeight + 8; with
            // E 20 and DataHeight 40 that is Y 88.
            rectangle.Height = CellBase.DataHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.EditHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.EditHeight;
            rectangle.Y += 2;
            rectangle.Y += CellBase.DataHeight;
            rectangle.Y += 2;
            if (!AllowDelete && !ShowShiftName)
            {
                rectangle.Y -= CellBase.EditHeight;
            }
            return rectangle;
        }

        /// <summary>
        /// Builds and shows the shift command context menu. It offers Unprogrammed and Fallback, an
        /// optional Default Commands submenu from the current seed, the new-command actions, Delete
        /// Unused, and then the profile's commands sorted by name. The item for the command now in
        /// effect is checked.
        /// </summary>
        protected void DisplayCommandMenu(Control parent, int positionX, int positionY, Rectangle rect)
        {
            // Parent is stored again because the menu handlers run after this method returns and
            // use it to host their editors and dialogs.
            Parent = parent;

            // The new-key and new-macro items carry this rectangle in their Tag; their handlers
            // unbox it to place the in-place editor.
            Rectangle rectangleEditRectangle = ShiftCommandEditRectangle(rect);

            // The menu opens 10 px left of the given X.
            positionX = positionX + (0 - 10);

            // Create the context menu
            ColouredMenuStrip menu = new ColouredMenuStrip();

            // The unprogrammed and fallback menu items
            ShiftCommand shiftCommandState = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
            // When the shift has its own ShiftCommand child, Fallback is clickable; otherwise the
            // shift already inherits and that item is shown checked.
            bool hasSFComm = shiftCommandState != null;
            // Unprogrammed is shown checked only when the shift has its own child whose Command is
            // Guid.Empty; in every other case it is clickable.
            bool hasUnprogComm = shiftCommandState == null || Guid.Empty != shiftCommandState.Command;
            Guid cmd = Guid.Empty;

            if (shiftCommandState == null)
            {
                // Without its own child, the checked command in the list comes from the role
                // fallback, so the inherited command is the one marked.
                shiftCommandState = ShiftList.RoleFallbackShiftCommand(ShiftState);
            }
            if (shiftCommandState != null)
                cmd = shiftCommandState.Command;

            ToolStripMenuItem unprogrammedMenuItem;
            unprogrammedMenuItem = new ToolStripMenuItem();
            unprogrammedMenuItem.Text = Localize.Unprogrammed;
            if (hasUnprogComm)
                unprogrammedMenuItem.Click += m_unprogrammed_Click;
            else
                unprogrammedMenuItem.CheckState = CheckState.Checked;

            // fallback
            ToolStripMenuItem fallbackMenuItem = new ToolStripMenuItem();
            fallbackMenuItem.Text = Localize.Fallback;
            if (hasSFComm)
                fallbackMenuItem.Click += m_fallback_Click;
            else
                fallbackMenuItem.CheckState = CheckState.Checked;


            // Create a context menu items for a new commands
            ToolStripMenuItem newKeyPressesMenuItem = new ToolStripMenuItem();
            newKeyPressesMenuItem.Text = Localize.CommandNewKeyPresses;
            newKeyPressesMenuItem.Click += m_newKeyPresses_Click;
            newKeyPressesMenuItem.Tag = rectangleEditRectangle;
            newKeyPressesMenuItem.Image = Pr0fileEditorForms.Localize.KeyCmd;
            newKeyPressesMenuItem.ImageTransparentColor = Color.Magenta;

            ToolStripMenuItem newMacroPressMenuItem = new ToolStripMenuItem();
            newMacroPressMenuItem.Text = Localize.CommandNewMacro;
            newMacroPressMenuItem.Click +=m_newMacro_Click;
            newMacroPressMenuItem.Tag = rectangleEditRectangle;
            newMacroPressMenuItem.Image = Pr0fileEditorForms.Localize.MacroCmd;
            newMacroPressMenuItem.ImageTransparentColor = Color.Magenta;

            ToolStripMenuItem newAdvancedCMenuItem = new ToolStripMenuItem();
            newAdvancedCMenuItem.Text = Localize.CommandNewAdvanced;
            newAdvancedCMenuItem.Click +=m_newAdvancedCommand_Click;
            newAdvancedCMenuItem.Image = Pr0fileEditorForms.Localize.AdvCmd;
            newAdvancedCMenuItem.ImageTransparentColor = Color.Magenta;

            // Delete unused
            ToolStripMenuItem newDeleteUnusedMenuItem = new ToolStripMenuItem();
            newDeleteUnusedMenuItem.Text = Localize.DeleteUnusedCommands;
            newDeleteUnusedMenuItem.Click+=new EventHandler(DeleteUnusedCommandsClick);
            newDeleteUnusedMenuItem.Image = Localize.DeleteBmp;
            newDeleteUnusedMenuItem.ImageTransparentColor = Color.Magenta;


            // Add all the menu items to the context menu
            menu.Items.AddRange(new ToolStripItem[]
			    {
			    unprogrammedMenuItem,
			    fallbackMenuItem,
			    new ToolStripSeparator(),
			    });

            // Without a CommandList, the menu holds only Unprogrammed, Fallback and a separator.
            if (CommandList != null)
            {
                List<ToolStripMenuItem> toolStripsList = null;
                List<ToolStripMenuItem> defaultToolStripsList = null;
                // Both lists start null and are created by AddCommandsFrom only when a
                // CommandAction is found, so either can still be null afterwards.
                AddCommandsFrom(CommandList, cmd, ref toolStripsList);
                // The seed's commands go into a separate list. Duplicates are removed only within
                // one list, so a Guid present in both sources appears in both places.
                AddCommandsFrom(Seeds.Instance.CurSeed.CommandList, cmd, ref defaultToolStripsList);

                if (defaultToolStripsList != null && defaultToolStripsList.Count > 0)
                {
                    // Sorting is by item text with the current UI culture, case-sensitive.
                    defaultToolStripsList.Sort((lhs, rhs) => string.Compare(lhs.Text, rhs.Text, false, Thread.CurrentThread.CurrentUICulture));
                    ToolStripMenuItem defaultCmdMenuItem = new ToolStripMenuItem();
                    ColouredMenuStrip defaultCmdStrip = new ColouredMenuStrip();
                    defaultCmdMenuItem.Text = "Default Commands";
                    defaultCmdMenuItem.DropDown = (ToolStripDropDown)defaultCmdStrip;
                    foreach (ToolStripMenuItem item in defaultToolStripsList)
                    {
                        defaultCmdStrip.Items.Add(item);
                    }
                    // Clearing the list drops only these references; the items stay in the submenu
                    // strip.
                    defaultToolStripsList.Clear();
                    menu.Items.Add(defaultCmdMenuItem);
                }

                // Add in the create new keys
                menu.Items.AddRange(new ToolStripItem[]
                    {
                    newKeyPressesMenuItem,
                    newMacroPressMenuItem,
                    newAdvancedCMenuItem,
                    new ToolStripSeparator(),
                    newDeleteUnusedMenuItem,
                    new ToolStripSeparator(),
                    });

                // The profile's own commands go after the last separator in sorted order, with the
                // current one checked.
                if (toolStripsList != null)
                {
                    // Sort them alphabetically
                    toolStripsList.Sort((lhs, rhs) => string.Compare(lhs.Text, rhs.Text, false, Thread.CurrentThread.CurrentUICulture));
                    // Add them to the menu
                    foreach (ToolStripMenuItem item in toolStripsList)
                    {
                        menu.Items.Add(item);
                    }
                    toolStripsList.Clear();
                }
            }
            menu.Show(parent, positionX, positionY);
        }

        /// <summary>
        /// Appends one menu item per CommandAction in commandlist to list, creating list when the
        /// first one is found. A command whose Guid is already in list is skipped. Each item's Tag
        /// holds its CommandAction for AssignCommand_Click, and the item matching cmd is checked.
        /// </summary>
        private void AddCommandsFrom(CommandList commandlist, Guid cmd, ref List<ToolStripMenuItem> list)
        {
            if (commandlist != null)
            {
                foreach(var v in commandlist)
                {
                    CommandAction ca = v as CommandAction;
                    if (ca != null)
                    {
                        if (list == null)
                        {
                            list = new List<ToolStripMenuItem>();
                        }

                        bool addObject = true;

                        // This Guid check scans all items so far, so building the list costs time
                        // quadratic in the number of commands.
                        foreach (ToolStripMenuItem item in list)
                        {
                            Command c = item.Tag as Command;
                            if (commandlist != null && c.Guid == ca.Guid)
                            {
                                addObject = false;
                                break;
                            }
                        }

                        if (addObject)
                        {
                            ToolStripMenuItem menuItem = new ToolStripMenuItem();
                            menuItem.Text = ca.Name;
                            menuItem.Tag = ca;
                            // The Invoke method of the shared delegate is attached, so each click
                            // goes to AssignCommand_Click with the item as sender.
                            menuItem.Click += m_assignCommand_Click.Invoke;
                            if (ca.Guid == cmd)
                            {
                                menuItem.CheckState = CheckState.Checked;
                            }
                            list.Add(menuItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the shift explicitly unprogrammed. It gives the shift its own ShiftCommand child
        /// if needed, which stops it inheriting the role fallback, and sets that child's Command to
        /// Guid.Empty.
        /// </summary>
        private void Unprogrammed_Click(object sender, EventArgs e)
        {
            if(ShiftState != null)
            {
                ShiftCommand shiftCommandState = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
                if(shiftCommandState == null)
                {
                    shiftCommandState = ShiftCommand.CreateNode(ShiftState);
                    // Creating the child is announced on its own, before the command change, so
                    // listeners see the new node.
                    Notifications.CallDataChanged(shiftCommandState);
                }
                if(shiftCommandState.Command != Guid.Empty)
                {
                    shiftCommandState.Command = Guid.Empty;
                    // The second notification fires only when a real change was made, so a shift
                    // already unprogrammed raises none.
                    Notifications.CallDataChanged(shiftCommandState);
                }
            }
        }

        private void Fallback_Click(object sender, EventArgs e)
        {
            if(ShiftState != null)
            {
                ShiftCommand shiftCommandState = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
                if(shiftCommandState != null)
                {
                    // Detaching the shift's own ShiftCommand child returns it to inheriting.
                    // DrawShiftCommand and DisplayCommandMenu then look up
                    // ShiftList.RoleFallbackShiftCommand instead.
                    shiftCommandState.Parent = null;                    
                    Notifications.CallDataChanged(ShiftState);
                }
            }
        }

        private void NewKeyPresses_Click(object sender, EventArgs e)
        {
            ToolStripItem selectedItem = sender as ToolStripItem;
            if (selectedItem != null)
            {
                // The Tag is the rectangle DisplayCommandMenu stored, so this handler only works
                // on items built there.
                Rectangle rectangleEditRectangle = (Rectangle)selectedItem.Tag;

                // The editor starts from a fresh CommandAction with no original command, and
                // Parent must still hold the control set by DisplayCommandMenu.
                InplaceEditSimpleShiftCommand inplace = new InplaceEditSimpleShiftCommand(CommandList, null, ShiftState, Notifications);
                inplace.Visible = false;
                Parent.Controls.Add(inplace);

                InplaceEditManager.Instance.Close(false);
                InplaceEditManager.Instance.Register(inplace);
                int positionDelta = ScrollApiClass.HScrollPos(Parent.Parent.Handle);
                inplace.Location = new Point(rectangleEditRectangle.Left + positionDelta, rectangleEditRectangle.Top);
                inplace.Width = rectangleEditRectangle.Width;
                inplace.Height = rectangleEditRectangle.Height;
                inplace.Command = CommandAction.CreateNode(null);
                // The edit rectangle is the editor's own final bounds, including the scroll
                // offset.
                inplace.EditRectangle = new Rectangle(inplace.Location, inplace.Size);
                inplace.ShowName = true;
                inplace.NamePadding = new Padding(2);
                inplace.NameHeight = 2 + EditHeight;
                inplace.Visible = true;
                inplace.Select();
                // A new command has no name yet, so the name field takes focus first.
                inplace.NameFocus = true;
                inplace.Focus();
            }
        }

        private void NewMacro_Click(object sender, EventArgs e)
        {
            ToolStripItem selectedItem = sender as ToolStripItem;
            if (selectedItem != null)
            {
                Rectangle rectangleEditRectangle = (Rectangle)selectedItem.Tag;

                // A macro starts as a new command holding one make action block that plays as a
                // macro.
                CommandAction command = CommandAction.CreateNode(null);
                // Creating the block with the command as its parent is what places it inside the
                // command.
                ActionBlock actionBlock = ActionBlock.CreateNode(command);
                actionBlock.BlockType = ActionBlock.EnumBlockType.BlockMake;
                actionBlock.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;

                // From here the macro is placed exactly like a new key-press command; only the
                // starting command differs.
                InplaceEditSimpleShiftCommand inplace = new InplaceEditSimpleShiftCommand(CommandList, null, ShiftState, Notifications);
                inplace.Visible = false;
                Parent.Controls.Add(inplace);

                InplaceEditManager.Instance.Close(false);
                InplaceEditManager.Instance.Register(inplace);
                int positionDelta = ScrollApiClass.HScrollPos(Parent.Parent.Handle);
                inplace.Location = new Point(rectangleEditRectangle.Left + positionDelta, rectangleEditRectangle.Top);
                inplace.Width = rectangleEditRectangle.Width;
                inplace.Height = rectangleEditRectangle.Height;
                inplace.Command = command;
                inplace.EditRectangle = new Rectangle(inplace.Location, inplace.Size);
                inplace.ShowName = true;
                inplace.NamePadding = new Padding(2);
                inplace.NameHeight = 2 + EditHeight;
                inplace.Visible = true;
                inplace.Select();
                inplace.NameFocus = true;
                inplace.Focus();
            }
        }

        private void NewAdvancedCommand_Click(object sender, EventArgs e)
        {
            // Nothing is offered unless there is both a shift to assign to and a list to hold the
            // new command.
            if (ShiftState != null && CommandList != null)
            {
                // Launch the dialog
                ActionCommandDialog dialog = new ActionCommandDialog(NextNewCommandName(CommandList));
                CommandAction command = CommandAction.CreateNode(null);
                // The fresh node is given a new Guid explicitly, and that Guid is assigned to the
                // shift after the dialog.
                command.Guid = Guid.NewGuid();
                dialog.Command = command;
                string oriName = string.Empty;
                if (command != null)
                {
                    oriName = command.Name;
                }
                if (dialog.ShowDialog(Parent) == DialogResult.OK)
                {
                    // The shift gets its own ShiftCommand child, marked for saving, only once the
                    // dialog is accepted; a cancel leaves the shift unchanged.
                    ShiftCommand shiftCommandState = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
                    if (shiftCommandState == null)
                    {
                        shiftCommandState = ShiftCommand.CreateNode(ShiftState);
                        shiftCommandState.Save = true;
                    }

                    command = dialog.Command;

                    if (!string.IsNullOrEmpty(oriName) && string.IsNullOrEmpty(dialog.Command.Name))
                        dialog.Command.Name = oriName;
                                    
                    // An unnamed result gets a generated name from NextNewCommandName.
                    if (string.IsNullOrEmpty(command.Name))
                        command.Name = NextNewCommandName(CommandList);

                    // The Guid is assigned before the command joins CommandList; notifications
                    // then cover the command, the ShiftCommand node and the list.
                    shiftCommandState.Command = command.Guid;
                    command.Parent = CommandList;

                    Notifications.CallDataChanged(command);
                    Notifications.CallDataChanged(shiftCommandState);
                    Notifications.CallDataChanged(CommandList);
                }
            }
        }

        private void AssignCommand_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem selectedItem = sender as ToolStripMenuItem;
            if (selectedItem != null)
            {
                // The Tag is the CommandAction that AddCommandsFrom attached to the item.
                CommandAction action = selectedItem.Tag as CommandAction;
                if(action != null && ShiftState != null)
                {
                    // AssignShiftCommand points the shift at the chosen command's Guid; only the
                    // shift is reported as changed.
                    ShiftState.AssignShiftCommand(action.Guid);
                    Notifications.CallDataChanged(ShiftState);
                }
            }
        }

        protected void DrawShiftName(Graphics graphics, Rectangle rect, bool hot)
        {
            // Draws the name with an empty placeholder when the shift has no name.
            DrawShiftName(graphics, rect, hot, "");
        }

        //===========================================================================================
        /// <summary>
        /// Draw the shift state name
        /// </summary>
        /// <param name="graphics">
        /// The graphics
        /// </param>
        /// <param name="rect">
        /// The cell rec
        /// </param>
        /// <param name="hot">
        /// If the mouse is hovering
        /// </param>
        protected void DrawShiftName(Graphics graphics, Rectangle rect, bool hot, string emptyText)
        {
            if(!showShiftName)
            {
                return;
            }

            // Y is set to 2 outright rather than offset from rect.Y, so the name row is placed
            // from the origin of the graphics, not from rect.Y.
            rect.Y = 2;

            rect.X += 2;
            rect.Height = CellBase.EditHeight;
            // The width matches the in-place name editor width set in Clicked, so the editor
            // covers exactly the drawn field.
            rect.Width -= 4 + GrabGap;		// get rid of right gap
            graphics.FillRectangle(UIColors.CellLightBrush, rect);

            Rectangle rectText = rect;
            rectText.X++;
            rectText.Width--;
            rectText.Y += 2;
            // Text is inset 1 px from the left and 2 px from the top of the field.
            rectText.Height = CellBase.EditHeight;

            if(ShiftState != null)
            {
                if(String.IsNullOrEmpty(ShiftState.Name))
                {
                    CellBase.DrawString(graphics, rectText, emptyText);
                }
                else
                {
                    CellBase.DrawString(graphics, rectText, ShiftState.Name);
                }

                // When not hovered, a blend brush is drawn over the field to dim it; hovering
                // shows it at full strength.
                if(!hot)
                {
                    graphics.FillRectangle(UIColors.CellLightBlendBrushLess, rect);
                }
            }
        }

        protected static void DrawFallbackBackground(Graphics graphics, Rectangle rect, bool hot)
        {
            // The rectangle is shrunk by 1 px in each dimension because DrawRectangle covers width
            // + 1 and height + 1 pixels.
            rect.Height -= 1;
            rect.Width -= 1;
            graphics.DrawRectangle(hot ? SystemPens.WindowFrame : UIColors.CellLightPen, rect);
            // The vertical line EditHeight px from the right separates the text from the drop-down
            // button area.
            graphics.DrawLine(hot ? SystemPens.WindowFrame : UIColors.CellLightPen, rect.Right - CellBase.EditHeight, rect.Top, rect.Right - CellBase.EditHeight, rect.Bottom);
        }

        protected void DrawFallback(Graphics graphics, Rectangle rect, bool hot)
        {
            DrawFallback(graphics, rect, hot, "");
        }

        //===========================================================================================
        /// <summary>
        /// Draw the fallback shift state name
        /// </summary>
        /// <param name="graphics">
        /// The gaphics
        /// </param>
        /// <param name="rect">
        /// Rectangle
        /// </param>
        /// <param name="hot">
        /// If cell hot
        /// </param>
        protected void DrawFallback(Graphics graphics, Rectangle rect, bool hot, string emptyText)
        {
            rect = FallbackRectangle(rect);
            DrawFallbackBackground(graphics, rect, hot);
            rect.Inflate(-1, -1);
            graphics.FillRectangle(UIColors.CellLightBrush, rect);
            rect.Width -= 2;
            // This also removes the button area, which is about as wide as the row is tall; for a
            // 20 px high, 100 px wide inner rect, the text gets 100 − 2 − 18 = 80 px.
            rect.Width -= rect.Height - 2;      // get rid of the control sizer area
                                               
            Rectangle rectText = rect;
            rectText.Y++;

            if(ShiftState != null)
            {
                // empty becomes true once a fallback name has been drawn, so emptyText is drawn
                // only when there is no usable fallback.
                bool empty = false;
                Shift fallback = ShiftState;
                if(ShiftState.Fallback != Guid.Empty)     // look for fallback
                {
                    fallback = ShiftList.FindShift(ShiftState.Fallback);
                    // A fallback is shown by name only if it resolves to another shift with a
                    // non-empty name; a shift falling back to itself counts as having none.
                    if(fallback != null && fallback != ShiftState && !String.IsNullOrEmpty(fallback.Name))
                    {
                        CellBase.DrawString(graphics, rectText, fallback.Name);
                        empty = true;
                    }
                }

                if(!empty)
                {
                    CellBase.DrawString(graphics, rectText, emptyText);
                }

                if(!hot)
                {
                    graphics.FillRectangle(UIColors.CellLightBlendBrushLess, rect);
                }
            }

            if(ShiftState != null)
            {
                // grab the icon to draw the button with
                Icon iconResource = (ShiftState.Fallback != Guid.Empty && ShiftState.Fallback != ShiftState.Guid) ? FallbackIcon : ComboArrowIcon;
                // The button sits just right of the text area, 2 px higher, in the space removed
                // from rect above.
                Rectangle rectIcon = new Rectangle(rect.Right, rect.Y - 2, CellBase.EditHeight - 1, CellBase.EditHeight + 1);
                CellBase.DrawButton(graphics, rectIcon, iconResource, hot, UIColors.CellLightPen);
            }
        }

        protected void DrawShiftCommand(Graphics graphics, Rectangle rect, bool hot)
        {
            DrawShiftCommand(graphics, rect, hot, "");
        }

        //===========================================================================================
        /// <summary>
        /// Draw the shift state shift function label
        /// </summary>
        /// <param name="graphics">
        /// The graphics
        /// </param>
        /// <param name="rect">
        /// The cell rectangle
        /// </param>
        /// <param name="hot">
        /// If the cell is hot
        /// </param>
        protected void DrawShiftCommand(Graphics graphics, Rectangle rect, bool hot, string emptyText)
        {
            rect = ShiftCommandRectangle(rect);
            
            Rectangle rectBackground = rect;

            Rectangle rectText = rect;

            // Shift by 4 for the separator border between direction and button and vertical centre text a little more.
            rectText.X += 3;
            rectText.Width -= 3;
            rectText.Y += 2;

            graphics.FillRectangle(UIColors.CellLightBrush, rect);
            if(ShiftState != null)
            {
                bool fallback = false;                              // no user programmed name
                // fallback is set only when the shift has no ShiftCommand child and the role
                // provides one. Such an inherited command gets a stronger dimming overlay and the
                // fallback icon.
                ShiftCommand shiftCommandState = ShiftState.FindChild(ShiftCommand.StaticTag) as ShiftCommand;
                if(shiftCommandState == null)                       // no user programmed
                {
                    shiftCommandState = ShiftList.RoleFallbackShiftCommand(ShiftState);		// assign default
                    if(shiftCommandState != null)
                    {
                        fallback = true;                            // user programmed default
                    }
                }

                if(shiftCommandState != null)
                {
                    CommandAction command = Zalvazo.ProfileControl.ProfileOperations.FindCommand(shiftCommandState.Command) as CommandAction;
                    if (command != null)
                    {
                        Region r = graphics.Clip;
                        // The clip is one pixel narrower than the row, so the command drawing
                        // cannot paint over the row's last pixel column.
                        rect.Width = rect.Width - 1;//so that we will cut the last pixel out
                        Region graphicsClip = new Region(rect);
                        graphics.Clip = graphicsClip;
                        rect.Width = rect.Width + 1;//set the rectangle back
                       
                        {
                            ActionCommandEditor.DrawData(graphics, rect, rect.Height, command, UIColors.CellLightBrush);
                        }
                        // The previous clip is restored before the temporary region is disposed,
                        // so later drawing is not clipped to this row.
                        graphics.Clip = r;
                        graphicsClip.Dispose();
                    }
                    if(!hot)
                    {
                        // The dimming overlays go before and after the fallback icon, so when not
                        // hovered the icon is dimmed only by the second, lighter overlay.
                        graphics.FillRectangle(fallback ? UIColors.CellLightBlendBrush : UIColors.CellLightBlendBrushLess, rectBackground);
                    }

                    if(fallback)
                    {
                        // The icon sits in the bottom-right corner of the row with a 2 px margin.
                        Rectangle rectIcon = new Rectangle(rect.Right - FallbackIcon.Width - 2, rect.Bottom - FallbackIcon.Height-2, FallbackIcon.Width, FallbackIcon.Height);
						graphics.DrawIconUnstretched(FallbackIcon, rectIcon);
                    }

                    if(!hot)
                    {
                        graphics.FillRectangle(UIColors.CellLightBlendBrushLess, rectBackground);
                    }
                }
                else
                {
                    // With no own and no inherited ShiftCommand, only the placeholder text is
                    // drawn.
                    CellBase.DrawString(graphics, rectText, emptyText);

                    if(!hot)
                    {
                        graphics.FillRectangle(fallback ? UIColors.CellLightBlendBrush : UIColors.CellLightBlendBrushLess, rectBackground);
                    }
                }
            }
        }

        protected void DrawSelectionSet(Graphics graphics, Rectangle rect, bool hot)
        {
            DrawSelectionSet(graphics, rect, hot, "");
        }

        //===========================================================================================
        /// <summary>
        /// Draw the shift state selection set
        /// </summary>
        /// <param name="graphics">
        /// The graphics
        /// </param>
        /// <param name="rect">
        /// The cell rectangle
        /// </param>
        /// <param name="hot">
        /// If the cell is hot
        /// </param>
        protected void DrawSelectionSet(Graphics graphics, Rectangle rect, bool hot, string emptyText)
        {
            rect = SelectionSetRectangle(rect);

            Rectangle rectBackground = rect;

            Rectangle rectText = rect;
            rectText.X += 3;
            rectText.Width -= 3;
            rectText.Y += 2;

			// The row counts as empty unless the selection set has children and its first
			// ButtonCombo has children.
			bool empty = true;
			
			if (ShiftState != null)
			{
				SelectionSet shiftSelectionSet = ShiftState.FindChild(SelectionSet.StaticTag) as SelectionSet;
				if (shiftSelectionSet != null && shiftSelectionSet.NChildren > 0)
				{
					ButtonCombo combo0 = shiftSelectionSet.FindChild(ButtonCombo.StaticTag) as ButtonCombo;
					if (combo0 != null && combo0.NChildren > 0)
					{
						// SelectionSetEditor draws a non-empty set, with the controls from
						// ControlList.
						SelectionSetEditor.DrawData(graphics, rect, shiftSelectionSet, ControlList, UIColors.ShiftButtonHot);
						empty = false;
					}
				}
			}

			if (empty)
			{
				// An empty set is drawn as a filled row with the placeholder, dimmed when not
				// hovered like the other rows.
				graphics.FillRectangle(UIColors.ShiftButtonHot, rect);
				CellBase.DrawString(graphics, rectText, emptyText);
				if (!hot)
				{
					graphics.FillRectangle(UIColors.CellLightBlendBrushLess, rectBackground);
				}
			}
			else if (!hot)
			{
				graphics.FillRectangle(UIColors.CellLightBlendBrushLess, rectBackground);
			}
        }

        //===========================================================================================
        /// <summary>
        /// Calculate the rectangle of the header shift delete button
        /// </summary>
        protected static Rectangle ShiftDeleteButtonRectangle(Rectangle rectangle)
        {
            // Y is set to 1 outright. X puts the button EditHeight + 1 px left of the right edge;
            // for a cell at X 0 with width 120 and EditHeight 20, it spans X 99–118.
            rectangle.Y = 1;
            rectangle.X = rectangle.Right - CellBase.EditHeight - 2 + 1;
            rectangle.Width = CellBase.EditHeight - 1;
            rectangle.Height = CellBase.EditHeight;
            return rectangle;
        }

        //===========================================================================================
        /// <summary>
        /// Draw the header shift delete button
        /// </summary>
        /// <param name="graphics">
        /// The graphics
        /// </param>
        /// <param name="rect">
        /// The cell rectangle
        /// </param>
        /// <param name="hot">
        /// If the cell is hot or not
        /// </param>
        protected void DrawShiftDeleteButton(Graphics graphics, Rectangle rect, bool hot)
        {
            if(!AllowDelete)
            {
                return;
            }

            // The rectangle is passed to DrawButton unchanged, so callers supply the button
            // rectangle.
            DrawButton(graphics, rect, DeleteIcon, hot);
        }
        #endregion

        // Function to delete the shift state
        private void DeleteShift()
        {
            if(ShiftState != null && ShiftList != null)
            {
                // The shift is removed from the list first, and the delete notification then
                // carries the removed shift.
                ShiftList.RemoveShift(ShiftState);
                Notifications.CallDelShift(ShiftState);
            }
        }

        // Check to see if deleting the shift state would create a mouse clash, as that's
        // too involved to do as an undo. Try to emulate what will happen when it's actually done
        protected bool DeletingShiftStateWouldMouseClash(Shift shift)
        {
            // Returns false when there is no list or shift, or when the shift has no fallback
            // other than itself, since no clash is checked in those cases.
            bool ret = false;
            if(ShiftList != null && shift != null)
            {
                // Delete the shift state - temporarily
                if(shift.Fallback != Guid.Empty && shift.Fallback != shift.Guid)	// weird root shift or cant fix it because of a loop
                {
                    List<Shift> list = new List<Shift>();
                    Guid oldGuid = shift.Guid;
                    Guid newGuid = shift.Fallback;
                    // Every other shift that falls back to this one is redirected to this shift's
                    // fallback, as a deletion would do. For example, if C falls back to B and B to
                    // A, deleting B makes C fall back to A.
                    foreach(object o in ShiftList)
                    {
                        Shift s = o as Shift;
                        if(s != null && s != shift && s.Fallback == oldGuid)
                        {
                            s.Fallback = newGuid;
                            list.Add(s);
                        }
                    }

                    // Fallback data is updated from the changed Guids before the clash test, so
                    // ShiftStateClash sees the simulated result.
                    ShiftList.UpdateFallbacks(ShiftList);

                    ret = ProfileOperations.ShiftStateClash(ShiftList);

                    // Un-delete the shift state again
                    foreach(Shift s in list)
                    {
                        // Each redirected shift gets its original fallback back, and the data is
                        // updated again, so the list ends as it started whatever the result.
                        s.Fallback = oldGuid;
                    }

                    ShiftList.UpdateFallbacks(ShiftList);
                }
            }

            return ret;
        }

		//===========================================================================================
		/// <summary>
		/// Selection set editor callback
		/// </summary>
		/// <param name="sender">
		/// Sender
		/// </param>
		/// <param name="e">
		/// Event args
		/// </param>
		private void SelectionSetCallback(object sender, EventArgs e)
		{
			if(sender != null)
			{
				// The sender is a node inside the edited selection set; the set itself is found
				// through FindAncestor.
				BraveRia.Base tmp = sender as BraveRia.Base;
				if(tmp != null)
				{
					SelectionSet selectionSet = tmp.FindAncestor(SelectionSet.StaticTag) as SelectionSet;
					if(selectionSet != null)
					{
                        // save the old one
                        SelectionSet oldSelectionSet = ShiftState.FindChild(SelectionSet.StaticTag) as SelectionSet;
                        if (oldSelectionSet != null)
                        {
                            // The old set is detached first so the shift holds only the new one
                            // during the clash check.
                            oldSelectionSet.Parent = null;
                        }

						selectionSet.Parent = ShiftState;

						// When a clash is found, ShiftButtonsDialog is shown and must end with OK
						// to keep the new set; with no clash it is kept without a prompt.
						Shift rootClashes = ShiftList.ClashesWithSelectionSet(ShiftState);
						if (rootClashes == null || new ShiftButtonsDialog() {ControlList=ControlList, Shift=ShiftState, ShiftList=ShiftList}.ShowDialog(Parent) == DialogResult.OK)
						{
                            // ok
                            Notifications.CallDataChanged(sender);
                        }
						else
						{
							// On cancel the new set is detached and any old set is reattached,
							// leaving the shift as it was with no notification.
							selectionSet.Parent = null;

                            // restore the old one
                            if (oldSelectionSet != null)
                            {
                                oldSelectionSet.Parent = ShiftState;
                            }
						}
					}
				}
			}
		}
		#endregion

		//===========================================================================================
		/// <summary>
		/// Enumeration of possible selections in the column header
		/// </summary>
		protected enum CellRegion
		{
			/// <summary>
			/// The values are the ints HitTest passes as tokens and Clicked casts back; None is 0
			/// and the rest follow in declaration order.
			/// </summary>
			None,           // No specific action
			ShiftName,      // Shift Name
			DeleteButton,   // Delete button
			Fallback,       // Fallback Shift State
			ShiftCommand,    // Shift Command button
			SelectionSet,   // Selection Set
			MenuButton,     // Button to activate menu
		}
	}
}
