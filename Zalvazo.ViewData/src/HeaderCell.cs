/*
 * Provides two header cells for the grid's shift-state columns. HeaderCell shows an existing shift
 * state, and NewHeaderCell is the entry row from which a new shift is created. Both paint name,
 * fallback, selection set and shift command parts in PaintHot, then in HotTrack repaint only the
 * part under the pointer, decoding the token registered during hit testing. NewHeaderCell shows
 * prompt texts in place of values and cannot be deleted. It also adds a create button whose click
 * copies the edited ShiftState into a new shift and resets the edited one for the next entry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Zalvazo.DeviceSeeds;
using BraveRia;
using BrilaDex;
using BraveRia.Schema.SD;
using NorvaDor;
using Pr0fileEditorForms;

#region Header

namespace Zalvazo.ViewData
{
	/// <summary>
	/// Shiftstate header cell
	/// </summary>
	public class HeaderCell : HeaderCellBase
	{
		#region Properties

		/// <summary>
		/// Exposes the inherited ShiftState under this name, and may be overridden by subclasses.
		/// </summary>
		public virtual BraveRia.Schema.SD.Shift
		Shift
		{
			get
			{
				return ShiftState;
			}
		}

		/// <summary>
		/// Each header occupies two cell units of height.
		/// </summary>
		public override int
		NCellUnitsHigh
		{
			get
			{
				return 2;
			}
		}

		#endregion

		#region Overrides

		protected
		override void
		PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
		{
			base.PaintHot(graphics, rectangle, hot, hotButton);

			// The full paint draws every part. Selection set and shift command start in their
			// normal state, and HotTrack brightens them when the pointer enters.
			DrawShiftName(graphics, rectangle, hot, Localize.ShiftstateUnnamed);
			DrawShiftDeleteButton(graphics, ShiftDeleteButtonRectangle(rectangle), hot);
			DrawFallback(graphics, rectangle, hot);
			DrawSelectionSet(graphics, rectangle, false);
			DrawShiftCommand(graphics, rectangle, false);
		}

		public
		override void
		HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
		{
			base.HotTrack(graphics, rectangle, token, hot);

			GraphicsPage page = new GraphicsPage(graphics, rectangle);

			if (!page.StartPaint())
				return;

			CellRegion id = (CellRegion) token;

			switch (id)
			{
				case CellRegion.ShiftName:
				DrawShiftName(page.graphics, page.rectangle, hot, Localize.ShiftstateUnnamed);
				break;

				case CellRegion.Fallback:
				DrawFallback(page.graphics, page.rectangle, hot);
				break;

				case CellRegion.SelectionSet:
				DrawSelectionSet(page.graphics, page.rectangle, hot);
				break;

				case CellRegion.ShiftCommand:
				DrawShiftCommand(page.graphics, page.rectangle, hot);
				break;

				case CellRegion.DeleteButton:
				DrawShiftDeleteButton(page.graphics, ShiftDeleteButtonRectangle(page.rectangle), hot);
				break;
			}

			// Hovering the shift command or its menu button shows the menu button. Leaving redraws
			// the command area, which paints over the button again.
			if (CellRegion.MenuButton == id || CellRegion.ShiftCommand == id)
			{
				if (hot)
				{
					DrawMenuButton(page.graphics, MenuButtonRectangle(ShiftCommandRectangle(page.rectangle)), UIColors.CellLightBrush, ((CellRegion.MenuButton == id) && hot), hot);
				}
				else
				{
					DrawShiftCommand(page.graphics, page.rectangle, hot);
				}
			}

			page.FinishPaint();

		}

		protected
		override int
		GrabGap
		{
			get
			{
				return 56;
			}
		}

		/// <summary>
		/// The default cursor is the horizontal-resize arrow; GrabGap above likewise replaces the
		/// base value.
		/// </summary>
		protected
		override Cursor
		DefaultCursor
		{
			get
			{
				return Cursors.SizeWE;
			}
		}

		#endregion

	}
}

#endregion

#region New

namespace Zalvazo.ViewData
{
	/// <summary>
	/// Shiftstate header cell
	/// </summary>
	public class NewHeaderCell : HeaderCellBase
	{
		#region Types

		/// <summary>
		/// Mirrors the region ids and adds CreateShift, so tokens cast in this class decode with
		/// this enum.
		/// </summary>
		protected new enum CellRegion : int
		{
			None = 0,
			ShiftName = 1,
			DeleteButton = 2,
			Fallback = 3,
			ShiftCommand = 4,
			SelectionSet = 5,
			MenuButton = 6,
			CreateShift = 7,
		}

		#endregion

		#region Construction

		public
		NewHeaderCell()
		{
			// The entry row is not yet a real shift, so deletion is turned off and PaintHot draws
			// no delete button.
			AllowDelete = false;
		}

		#endregion

		#region Properties

		public
		override int
		NCellUnitsHigh
		{
			get
			{
				return 2;
			}
		}

		#endregion

		#region Overrides

		public
		override bool
		HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
		{
			if (base.HitTest(rectangle, hitTestCells))
			{
				// The create button is registered only after the base regions match, and its hit
				// area lies in the selection-set area where it is drawn.
				hitTestCells.HitTestRectangle(CreateShiftstateButtonRectangle(SelectionSetRectangle(rectangle)), this, rectangle, (int) CellRegion.CreateShift, Cursors.Arrow);

				return true;
			}

			return false;
		}

		protected
		override void
		PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
		{
			base.PaintHot(graphics, rectangle, hot, hotButton);

			// Each part shows a prompt telling the user what to click. The create button is drawn
			// inside the selection-set area.
			DrawShiftName(graphics, rectangle, hot, Localize.ShiftstateClick2name);
			DrawFallback(graphics, rectangle, hot, Localize.ShiftstateClick2SelectFallback);
			DrawSelectionSet(graphics, rectangle, false, Localize.ButtonComboClick2SelectButtons);
			DrawShiftCommand(graphics, rectangle, false, Localize.ShiftsateClick2AddCommand);
			DrawButton(graphics, CreateShiftstateButtonRectangle(SelectionSetRectangle(rectangle)), Localize.ShiftstateCreate, false);
		}

		public
		override void
		HotTrack(Graphics graphics, Rectangle rectangle, int token, bool hot)
		{
			base.HotTrack(graphics, rectangle, token, hot);

			GraphicsPage page = new GraphicsPage(graphics, rectangle);

			if (!page.StartPaint())
				return;

			CellRegion id = (CellRegion) token;

			switch (id)
			{
				case CellRegion.ShiftName:
				DrawShiftName(page.graphics, page.rectangle, hot, Localize.ShiftstateClick2name);
				break;

				case CellRegion.Fallback:
				DrawFallback(page.graphics, page.rectangle, hot, Localize.ShiftstateClick2SelectFallback);
				break;

				case CellRegion.ShiftCommand:
				DrawShiftCommand(page.graphics, page.rectangle, hot, Localize.ShiftsateClick2AddCommand);
				break;

				// Both regions redraw the selection set and the create button together, because
				// the button lies inside the selection-set area. The button is drawn hot only when
				// it is the region under the pointer.
				case CellRegion.SelectionSet:
				case CellRegion.CreateShift:
				DrawSelectionSet(page.graphics, page.rectangle, hot, Localize.ButtonComboClick2SelectButtons);
				DrawButton(page.graphics, CreateShiftstateButtonRectangle(SelectionSetRectangle(page.rectangle)), Localize.ShiftstateCreate, ((CellRegion.CreateShift == id) && hot));
				break;
			}

			if (CellRegion.MenuButton == id || CellRegion.ShiftCommand == id)
			{
				if (hot)
				{
					DrawMenuButton(page.graphics, MenuButtonRectangle(ShiftCommandRectangle(page.rectangle)), UIColors.CellLightBrush, ((CellRegion.MenuButton == id) && hot), hot);
				}
				else
				{
					DrawShiftCommand(page.graphics, page.rectangle, hot, Localize.ShiftsateClick2AddCommand);
				}
			}

			page.FinishPaint();
		}

		public
		override void
		Clicked(int positionX, int positionY, Rectangle cellRectangle, Rectangle hitRectangle, Control parent, MouseEventArgs e, int token)
		{
			switch ((CellRegion) token)
			{
				// Only the create button is handled here; every other region goes to the base
				// class.
				case CellRegion.CreateShift:
				CreateShiftState(parent);
				break;

				default:
				base.Clicked(positionX, positionY, cellRectangle, hitRectangle, parent, e, token);
				break;
			}
		}

		#endregion

		#region Drawing

		private
		static
		Rectangle
		CreateShiftstateButtonRectangle(Rectangle rectangle)
		{
			Size size;

			// Sizes the button to the label width plus EditHeight, with 2 pixels of padding on
			// each side, and anchors it 2 pixels in from the bottom-right corner. Example: label
			// width 50 and EditHeight 18 give 72 by 22; in a 200 by 40 rectangle at (0,0) the
			// button sits at (126,16).
			size = TextRenderer.MeasureText(Localize.ShiftstateCreate, SystemFonts.DefaultFont);

			size = new Size(size.Width + EditHeight + 2 + 2, EditHeight + 2 + 2);

			rectangle = new Rectangle(rectangle.X + rectangle.Width - size.Width - 2, rectangle.Y + rectangle.Height - size.Height - 2, size.Width, size.Height);

			return rectangle;
		}

		#endregion

		#region Framework

		public
		void
		CreateShiftState(IWin32Window parent)
		{
			// Close any active edit
			InplaceEditManager.Instance.Close(false);

			// Nothing happens unless both a shift state and a shift list are present.
			if (null!=ShiftState && null!=ShiftList)
			{
				// An unnamed shift must be named first. Cancelling this or the buttons dialog
				// abandons creation and leaves ShiftState unchanged.
				if (string.IsNullOrEmpty(ShiftState.Name))
				{
					NameShiftDialog nameDialog = new NameShiftDialog();

					nameDialog.Shift = ShiftState;
					nameDialog.Text = Localize.ShiftstateCreate;

					if (nameDialog.ShowDialog(parent) != DialogResult.OK)
					{
						return;
					}
				}
				
				// When the selection set clashes with an existing shift, the user must choose the
				// buttons again before creation continues.
				if (null != ShiftList.ClashesWithSelectionSet(ShiftState))
				{
					ShiftButtonsDialog buttonDialog = new ShiftButtonsDialog();

					buttonDialog.ControlList = ControlList;
					buttonDialog.Shift = ShiftState;
					buttonDialog.ShiftList = ShiftList;

					if (buttonDialog.ShowDialog(parent) != DialogResult.OK)
					{
						return;
					}
				}

				// The clone is taken before the reset below, so the new shift keeps the entered
				// name, guid and selection.
				Shift shift = ShiftState.Clone(ShiftList) as Shift;

				// The entry row is then cleared for the next shift: empty name, fresh guid,
				// fallback pointing at itself, and no shift command.
				ShiftState.Name = string.Empty;
				ShiftState.Guid = Guid.NewGuid();
				ShiftState.Fallback = ShiftState.Guid;
				ShiftState.AssignShiftCommand(Guid.Empty);

				if (null!=ShiftList && ShiftList.NChildren>0)
				{
					Guid fallback = ShiftState.Fallback;

					if (fallback!=Guid.Empty && fallback!=ShiftState.Guid && null==ShiftList.FindShift(fallback))
					{
						ShiftState.Fallback = Guid.Empty;
					}
				}

				SelectionSet set = ShiftState.FindChild(SelectionSet.StaticTag) as SelectionSet;

				if (null!=set)
				{
					// Children are collected first and then detached, so the set is not changed
					// while ForEach walks it.
					List<Base> removelist = new List<Base>();

					set.ForEach(delegate(Base child) {removelist.Add(child);});

					removelist.ForEach(delegate(Base child) {child.Parent = null;});
				}
	
				// Listeners receive the clone, not the entry row.
				Notifications.CallNewShift(shift);
				Notifications.CallDataChanged(shift);
			}
		}

		#endregion
	}
}

#endregion
