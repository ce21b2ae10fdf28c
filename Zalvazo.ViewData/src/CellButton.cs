/*
 * Represents one programmable push button as a grid cell. It splits the cell into regions for hit
 * testing, repaints the region under the pointer, and turns clicks into command edits or a context
 * menu. Clicked and HotTrack cast the integer token that HitTest registered back to a CellRegion,
 * so the three must agree on region ids. A cell flagged by MarkAsShiftButton gets its own
 * background, no command regions, and a menu that holds only the latch toggle. Role changes and
 * latch toggles edit the underlying control and are announced through
 * Notifications.CallDataChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Zalvazo.DeviceSeeds;
using Zalvazo.Menu;
using BraveRia;
using BraveRia.Schema.SD;
using BrilaDex;
using AldeRia;
using Pr0fileEditorForms;

namespace Zalvazo.ViewData
{
	/// <summary>
	/// Push button cell
	/// </summary>
	public class CellButton : CellBase
	{
		#region Construction

		#endregion

		#region Parameters

		private ControlButton data;

		public ControlButton Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Shift buttons are filled with their own brush so they stand out from command buttons.
		/// The same brush is passed on to the menu-button and data drawing.
		/// </summary>
		protected
		override
		Brush CellBackground
		{
			get
			{
				if (!IsShiftButton)
				{
					return UIColors.CellBackground;
				}

				return UIColors.ShiftButton;
			}
		}

		/// <summary>
		/// False only for a shift button whose template control is a ControlButton that cannot
		/// latch, because the menu built for a shift button contains nothing but the Latched item.
		/// A shift button whose template is not a ControlButton still reports true.
		/// </summary>
		public
		override
		bool HasCellMenu
		{
			get
			{
				bool result = true;

				if (IsShiftButton)
				{
					ControlButton buttonFriend = TemplateControlProgrammable as ControlButton;

					if (null!=buttonFriend && !buttonFriend.Latchable)
					{
						result = false;
					}
				}

				return result;
			}
		}

		#endregion

		#region Overrides

		public
		override
		bool
		HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
		{
			// The menu button is tested first so it wins over the larger regions that overlap it.
			if (hitTestCells.HitTestRectangle(MenuButtonRectangle(rectangle), this, rectangle, (int) CellRegion.MenuButton, Cursors.Arrow))
			{
				return true;
			}

			if (!IsShiftButton)
			{
				// For an unprogrammed button, or one with no assigned command, the whole cell is
				// registered as region None with a hand cursor and the method returns. The name
				// and data regions are therefore never registered in that state.
				if (PersistRole.EnumRoleType.RoleUnprogrammed==CellControl.RoleType || null==AssignedCommand())
				{
					if (hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int)CellRegion.None, Cursors.Hand))
					{
						return true;
					}
				}

				if (hitTestCells.HitTestRectangle(AssignmentDescriptionRectangle(rectangle), this, rectangle, (int) CellRegion.Name, Cursors.IBeam))
				{
					return true;
				}

				if (hitTestCells.HitTestRectangle(AssignmentDataRectangle(rectangle), this, rectangle, (int) CellRegion.CommandData, Cursors.Hand))
				{
					return true;
				}
			}

			// Everything else falls back to region None with the arrow cursor, including all of a
			// shift button outside its menu button.
			return hitTestCells.HitTestRectangle(rectangle, this, rectangle, (int) CellRegion.None, Cursors.Arrow);
		}

		public
		override
		void
		Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
		{
			Parent = parent;

			// The token holds the CellRegion value that HitTest registered for the region that was
			// hit.
			CellRegion id = (CellRegion) token;

			if (MouseButtons.Right==e.Button)
			{
				DisplayCommandMenu(parent, positionX, positionY, cellRectangle);
				return;
			}

			if (id == CellRegion.MenuButton)
			{
				DisplayCommandMenu(parent, positionX, positionY, cellRectangle);
				return;
			}

			 // Shift button has no command
			if (IsShiftButton)
			{
				return;
			}

			// Right mouse click has been used to display menus
			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			//
			// Left click
			//

			Command command;

			// Only the Bands and Fallback roles act on a left click. An unprogrammed button
			// returns here, even though its whole cell shows a hand cursor.
			if (CellControl.RoleType == PersistRole.EnumRoleType.RoleBands)
			{
				command = AssignedCommand();
			}
			else
			if (CellControl.RoleType == PersistRole.EnumRoleType.RoleFallback)
			{
				command = AssignedCommand();
			}
			else
			{
				return;
			}

			bool other = false;

			 // A click on the name edits the name in place over the hit rectangle. With no
			 // command, it falls through to command editing instead.
			 if (id == CellRegion.Name)
			{
				if (null != command)
				{
					EditCommand(command as CommandAction, hitRectangle, Data, EditFlags.Name);
				}
				else
				{
					other = true;
				}
			}

			 if (id == CellRegion.CommandData ||
			 	id == CellRegion.None
			 	)
			{
				other = true;
			}

			// Command editing uses the whole cell rectangle. It may receive a null action when
			// nothing is assigned or the command is not a CommandAction.
			if (other)
			{
				CommandAction action = command as CommandAction;

				EditCommand(action, cellRectangle, Data, EditFlags.Command);
			}
		}

		public
		override
		void
		HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
		{
			base.HotTrack(graphics, rectangle, token, hot);

			// The page wraps the repaint of one region. If StartPaint fails nothing is drawn, and
			// FinishPaint closes a started page.
			GraphicsPage page = new GraphicsPage(graphics, rectangle);

			if (!page.StartPaint())
				return;

			CellRegion id = (CellRegion) token;
			Command assigned = AssignedCommand();

			if (CellRegion.Name == id)
			{
				PaintAssignmentDescription(page.graphics, AssignmentDescriptionRectangle(page.rectangle), assigned);
			}

			// A shift button shows a menu button only when its template control can latch, which
			// matches HasCellMenu.
			if (IsShiftButton)
			{
				ControlButton control;

				control = TemplateControlProgrammable as ControlButton;

				if (null != control && control.Latchable)
				{
					DrawMenuButton(page.graphics, MenuButtonRectangle(page.rectangle), CellBackground, ((CellRegion.MenuButton == id) && hot), hot);
				}
			}
			else
			{
				// The data area is drawn hot only while the pointer is over it. Otherwise it is
				// repainted normally, so leaving the area clears the highlight.
				if (CellRegion.CommandData == id)
				{
					PaintAssignmentData(page.graphics, AssignmentDataRectangle(page.rectangle), assigned, hot);
				}
				else
				{
					PaintAssignmentData(page.graphics, AssignmentDataRectangle(page.rectangle), assigned, false);
				}

				DrawMenuButton(page.graphics, MenuButtonRectangle(page.rectangle), CellBackground, ((CellRegion.MenuButton == id) && hot), hot);
			}

			page.FinishPaint();
		}

		public
		override
		void
		MarkAsShiftButton()
		{
			// Without a shift list no cell can be a shift button; otherwise the control's Hid
			// decides.
			if (null != ShiftList)
				IsShiftButton = ShiftList.IsShiftButton(CellControl.Hid);
			else
				IsShiftButton = false;
		}

		#endregion

		#region Menu

		private
		void
		DisplayCommandMenu(Control parent, int x, int y, Rectangle rect)
		{
			Parent = parent;

			ColouredMenuStrip menu = new ColouredMenuStrip();
			
			// Get current roletype and descriptor

			bool roleFallback = PersistRole.EnumRoleType.RoleFallback == CellControl.RoleType;
			bool roleUnprogrammed = PersistRole.EnumRoleType.RoleUnprogrammed == CellControl.RoleType;
			bool roleAssigned = PersistRole.EnumRoleType.RoleBands == CellControl.RoleType;
			// The guid is passed to GetStandardMenu. For a Bands-role button, an empty guid also
			// sets disableNone.
			Guid guid = AssignedGuid();

			 // Disable Unassigned on assigned buttons with null assignments.
			bool disableNone = PersistRole.EnumRoleType.RoleBands == CellControl.RoleType && Guid.Empty == guid;

			// Latched?

			ControlButton cb = TemplateControlProgrammable as ControlButton;

			// The Latched item appears for any latchable template control, shift button or not. A
			// separator follows it only when role items come after it.
			if (null != cb && cb.Latchable)
			{
				ToolStripMenuItem itemLatched = new ToolStripMenuItem();

				itemLatched.Text = Localize.Latched;
				if (cb.Latched)
					itemLatched.CheckState = CheckState.Checked;
				itemLatched.Click += new EventHandler(OnMenuItemLatched_Click);
				menu.Items.Add(itemLatched);

				if (!IsShiftButton)
					menu.Items.Add(new ToolStripSeparator());
			}

			if (!IsShiftButton)
			{
				/*

				 Note in a Shift button the unprogrammed default or credence is
				 to activate the default button action so menu is not displayed.
				 */

				// Build menu

				ToolStripMenuItem itemUnprogrammed;

				// Each role item is checked when it is the current role, and gets a click handler
				// only otherwise, so choosing the current role does nothing.
				itemUnprogrammed = new ToolStripMenuItem();
				itemUnprogrammed.Text = Localize.Unprogrammed;
				if (roleUnprogrammed)
					itemUnprogrammed.CheckState = CheckState.Checked;
				else
					itemUnprogrammed.Click += new EventHandler(OnMenuItemUnprogrammedClick);

				ToolStripMenuItem itemFallback = new ToolStripMenuItem();
				itemFallback.Text = Localize.Fallback;
				if (!roleFallback)
					itemFallback.Click += new EventHandler(OnMenuItemFallbackClick);
				else
					itemFallback.CheckState = CheckState.Checked;

				ToolStripMenuItem itemIndependent = new ToolStripMenuItem();
				itemIndependent.Text = Localize.Button;

				// Example: a command named Mute gives the Button label followed by " = Mute". An
				// empty name gives ' = ""'. Null, meaning no band resolved, leaves the plain
				// label.
				string name = AssignedCommandName;
				if (null!=name)
				{
					if (0 == name.Length)
					{
						itemIndependent.Text += " = \"\"";
					}
					else
					{
						itemIndependent.Text = itemIndependent.Text + " = " + name;
					}
				}

				if (roleAssigned)
					itemIndependent.CheckState = CheckState.Checked;
				else
				{
					itemIndependent.Tag = new MenuItemEventArgs(Data, rect);
					itemIndependent.Click += new EventHandler(OnMenuItemButtons_Click);
				}

				menu.Items.AddRange(new ToolStripItem[]
					{itemUnprogrammed, itemFallback, itemIndependent, new ToolStripSeparator()}
					);

				MenuItemEventArgs eargs = new MenuItemEventArgs(Data, rect);

				// GetStandardMenu returns the menu to show, which replaces the local one and may
				// be null; the check below covers that case.
				menu = GetStandardMenu(menu, guid, eargs, disableNone, Data);
			}

			if (null != menu)
			{
				// The menu opens 10 pixels to the left of the click point.
				x -= 10;

				menu.Show(parent, x, y);
				menu.Focus();
				menu.AutoClose = true;
			}
		}

		private
		void
		OnMenuItemLatched_Click(object sender, EventArgs e)
		{
			// Flips the template control's latch state and announces the change. No repaint is
			// requested here.
			ControlButton control = TemplateControlProgrammable as ControlButton;

			control.Latched = !control.Latched;

			Notifications.CallDataChanged(control);
		}

		void OnMenuItemButtons_Click(object sender, EventArgs e)
		{
			// With no band of value 1 there is nothing to switch to, so a new key-press command is
			// started instead. Otherwise the role becomes Bands and Parent, stored by Clicked or
			// DisplayCommandMenu, is invalidated.
			if (!GotAssignedCommand)
			{
				OnMenuItemNewKeyPressesClick(sender, e);
			}
			else
			{
				CellControl.RoleType = PersistRole.EnumRoleType.RoleBands;

				// force data changed..
				Notifications.CallDataChanged(CellControl);
				
				Parent.Invalidate();
			}
		}

		/// <summary>
		/// Scans the Bands children for bands whose Value is 1. An empty command guid yields the
		/// suppress label. Otherwise the name is looked up in CommandList first, then in the
		/// current seed's list. A band whose command is in neither list is skipped and the scan
		/// continues; null means no band resolved.
		/// </summary>
		string AssignedCommandName
		{
			get
			{
				Band band;
	
				foreach (Base node in CellControl)
				{
					Bands bands = node as Bands;

					if (bands==null)
						continue;

					foreach (Base child in bands)
					{
						band = child as Band;

						if (band==null || 1!=band.Value)
							continue;

						if (Guid.Empty==band.Command)
						{
							return Localize.CommandSupress;
						}
						else
						if (null != CommandList)
						{
							Command command;

							command = CommandList.GetCommand(band.Command);

							if (null != command)
							{
								return command.Name;
							}
							else
							if (Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed.CommandList != null)
							{
							command = Zalvazo.DeviceSeeds.Seeds.Instance.CurSeed.CommandList.GetCommand(band.Command);
							if (command != null)
								return command.Name;
							}

						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// True as soon as any Band with Value 1 exists, whatever its command guid, so a suppressed
		/// assignment still counts as assigned.
		/// </summary>
		bool GotAssignedCommand
		{
			 get
			{
				// test whether this switch has an assigned independent command.

				Bands bands;
				Band band;

				foreach (Base node in CellControl)
				{
					bands = node as Bands;

					if (bands==null)
						continue;

					foreach (Base child in bands)
					{
						band = child as Band;

						if (band==null || 1!=band.Value)
							continue;

						return true;
					}
				}

				return false;
			}
		}

		#endregion

		#region Drawing

		protected
		override
		void
		PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
		{
			base.PaintHot(graphics, rectangle, hot, hotButton);

			// The command is looked up once and shared by both painters.
			Command assigned = AssignedCommand();

			if (Highlighted)
			{
				HighlightRectangle(graphics, rectangle);
			}

			PaintAssignmentDescription(graphics, AssignmentDescriptionRectangle(rectangle), assigned);

			if (!IsShiftButton)
			{
				PaintAssignmentData(graphics, AssignmentDataRectangle(rectangle), assigned, hotButton);
			}
		}

		protected
		void
		PaintAssignmentDescription(Graphics graphics, Rectangle rectangle, Command assignment)
		{
			FillRectangle(graphics, rectangle);

			string description = TemplateName;

			// Shift buttons, unprogrammed buttons and buttons without a command show only the
			// template name.
			if (IsShiftButton || (PersistRole.EnumRoleType.RoleUnprogrammed == CellControl.RoleType) || null == assignment)
			{
				DrawString(graphics, rectangle, description);
				if (Highlighted)
				{
					HighlightRectangle(graphics, rectangle);
				}
				return;
			}
			description += " = ";

			if (!string.IsNullOrEmpty(assignment.Name))
			{
				description += assignment.Name;
			}

			DrawString(graphics, rectangle, description);

			// An empty command guid is drawn as a no-entry icon just right of the text, whose
			// width is measured with the default system font.
			if (Guid.Empty == assignment.Guid)
			{
				SizeF text = graphics.MeasureString(description, SystemFonts.DefaultFont);
				rectangle.X += (int) text.Width;
				rectangle.Width -= (int) text.Width;

				// Centres the icon vertically. For example, height 24 and text height 14 give
				// yOffset = 24 - (14 + 24) / 2 = 5. Cells 16 pixels high or less keep their top
				// edge.
				int yOffset = rectangle.Height - ((int) text.Height + rectangle.Height) / 2;

				if (rectangle.Height > 16)
				{
					rectangle.Y += yOffset;
					rectangle.Height -= yOffset;
				}

				graphics.DrawIconUnstretched(NoEntryIcon, rectangle);
			}

			if (Highlighted)
			{
				HighlightRectangle(graphics, rectangle);
			}
		}

		void
		PaintAssignmentData(Graphics graphics, Rectangle rectangle, Command assignment, bool hot)
		{
			CommandAction action = assignment as CommandAction;

			if (null != action)
			{
				// The clip is narrowed by one pixel so the data drawing cannot paint over the
				// cell's right edge. The original clip is restored in finally, even if drawing
				// throws.
				Region oldClip = graphics.Clip;

				rectangle.Width -= 1;

				Region clip = null;

				try
				{
					clip = new Region(rectangle);
					graphics.Clip = clip;

					// Width is restored before drawing, so the editor lays out at full width while
					// the clip keeps the last pixel column untouched.
					rectangle.Width += 1;

					ActionCommandEditor.DrawData(graphics, rectangle, rectangle.Height, action, CellBackground);
				}
				finally
				{
					if (null != clip)
					{
						graphics.Clip = oldClip;
						clip.Dispose();
					}
				}
			}

			// When not hot, blend brushes wash out the data area; the first brush depends on
			// ControlRoleFallback.
			if (!hot)
			{
				graphics.FillRectangle((ControlRoleFallback) ? UIColors.WindowBlendBrush : UIColors.WindowBlendBrushLess, rectangle);
			}

			if (!hot)
			{
				graphics.FillRectangle(UIColors.WindowBlendBrushLess, rectangle);
			}

			if (Highlighted)
			{
				HighlightRectangle(graphics, rectangle);
			}

			// The fallback icon is drawn over the data whenever IsFallingBack reports true for the
			// current role.
			if (IsFallingBack(CellControl.RoleType))
			{
				DrawFallbackIcon(graphics, rectangle);
			}
		}

		#endregion
	}
}
