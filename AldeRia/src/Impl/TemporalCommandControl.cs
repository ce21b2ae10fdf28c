/*
 * A Windows Forms control for editing a timed list of commands, shown as a horizontal strip in
 * which each command name is followed by the running total of item times. LoadData wraps each
 * entry of a CommandTemporal in a TemporalItem, and mouse clicks and context-menu actions then
 * change that list, the selection and a caret index between items. SaveData writes the list back
 * as new children of a CommandTemporal. After each structural change, CalculateItemRects lays out
 * rectangles in unscrolled coordinates and sizes the attached scroll bar; painting, hit testing
 * and invalidation subtract the scroll value. A separate thread makes the caret blink by posting
 * toggles to the UI thread, and the static DrawData paints a command without any control instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;


namespace AldeRia.Impl
{
	/// <summary>
	/// Control that allows editing of a temporal-command list.
	/// </summary>
	internal class TemporalCommandControl : UserControl
	{
		//
		// Public properties / methods.
		//

		public TemporalCommandControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Stock style setting to work iwth scrollbar.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// UserPaint leaves all drawing to OnPaint, and double buffering keeps the many small
			// caret and selection invalidations from flickering.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);

			// Create an artist for doing in-control drawing.
			m_artist = new CommandArtist();

			// Build the context menu.
			BuildContextMenu();
		}

		/// <summary>
		/// Format name shared by copy, paste and the paste menu state; the data stored under it is
		/// a string of "guid,time;" entries built by OnMenuCopy.
		/// </summary>
		public static string ClipboardDataFormat
		{
			get { return "AldeRia:CommandTemporal:List<TemporalClipboard>"; }
		}

		/// <summary>
		/// Simple rendering of a CommandTemporal, offscreen.
		/// </summary>
		public static void DrawData(Graphics graphics, Rectangle rectangle, BraveRia.Schema.SD.CommandTemporal command, 
            BraveRia.Schema.SD.CommandList commands, Brush background, string donothing)
		{
            // Times are summed as the loop runs, so each time box shows a running total: times 100
            // then 50 draw 100 and then 150. Unlike OnPaint, a time box is drawn after every item,
            // including the last.
            graphics.FillRectangle(background, rectangle);

			int x = rectangle.Left;
			uint time = 0;
			// The shared static artist is used here with false, where OnPaint passes the control's
			// focus state.
			m_staticartist.RestartDrawing(false);

			foreach (BraveRia.Schema.SD.Temporal item in command)
			{
				time += item.Time;
				string name = CommandArtist.GetCommandName(item.Command, commands, donothing);

				Rectangle itemRectangle = m_staticartist.MeasureItem(name, rectangle.Height);
				Rectangle timeRectangle = m_staticartist.MeasureTime(time, rectangle.Height);
				itemRectangle.Offset(x, rectangle.Top);
				timeRectangle.Offset(x + itemRectangle.Width, rectangle.Top);
				x += itemRectangle.Width + timeRectangle.Width;

				m_staticartist.DrawItem(graphics, name, itemRectangle, false);
				m_staticartist.DrawTime(graphics, time, timeRectangle, false);
			}
		}

		/// <summary>
		/// Set the control state to match the supplied command.
		/// </summary>
        public void LoadData(BraveRia.Schema.SD.CommandTemporal cmd)
		{
			// A null command is replaced by an empty node, so the loop adds nothing and the
			// control starts empty.
			m_items.Clear();

			if (cmd == null)
			{
				cmd = BraveRia.Schema.SD.CommandTemporal.CreateNode(null);
			}

			foreach (BraveRia.Schema.SD.Temporal item in cmd)
			{
				// Items capture the current command list and no-command name, so CommandList and
				// DoNothingName should be set before loading.
				m_items.Add(new TemporalItem(item.Command, item.Time, m_commands, m_donothing));
			}

			// The caret starts after the last item, so inserts append.
			m_caretindex = m_items.Count;

			// The loaded state matches its source, so it counts as unchanged.
			m_dirty = false;

			CalculateItemRects();
			Invalidate();
		}

		/// <summary>
		/// Set the supplied command to match the control state.
		/// </summary>
        public void SaveData(BraveRia.Schema.SD.CommandTemporal cmd)
		{
            // The existing children are gathered first and detached in a second pass, so cmd is
            // not altered while it is being enumerated.
            List<BraveRia.Base> remove = new List<BraveRia.Base>();

			foreach (BraveRia.Base temporal in cmd)
			{
				remove.Add(temporal);
			}

			foreach (var node in remove)
			{
				node.Parent = null;
			}

			foreach (var item in m_items)
			{
				// Each item adds a new temporal to cmd in list order; m_dirty is not cleared here.
				item.CreateTemporal(cmd);
			}
		}

		/// <summary>
		/// Gets/sets the command list this command is built from.
		/// </summary>
        public BraveRia.Schema.SD.CommandList CommandList
		{
			get { return m_commands; }
			// Only items created later use the new list; existing item names are not rebuilt and
			// no repaint is requested.
			set { m_commands = value; }
		}

		/// <summary>
		/// Gets/sets the command name displayed for no commands.
		/// </summary>
		public string DoNothingName
		{
			get { return m_donothing; }
			// Existing item names are not rebuilt; the context menu picks up the new text the next
			// time it is shown.
			set { m_donothing = value; Invalidate(); }
		}

		/// <summary>
		/// Gets if the control is dirty - that is, changed by user since last save.
		/// </summary>
		public bool Dirty
		{
			get { return m_dirty; }
		}

		/// <summary>
		/// Sets the scrollbar this control is managed by.
		/// </summary>
		public ScrollBar ScrollBar
		{
			// Each assignment adds another ValueChanged handler to the given scroll bar.
			set { m_scrollbar = value; value.ValueChanged += ScrollbarValueChanged; }
		}

		/// <summary>
		/// Gets the background brush of this control.
		/// </summary>
		public Brush BackgroundBrush
		{
			get { return m_background; }
			set { m_background = value; Invalidate(); }
		}

		//
		// Protected overrides.
		//

		protected override void OnCreateControl()
		{
			// The caret blink thread is started once the control has a handle.
			CreateCaretThread();
			base.OnCreateControl();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// The blink loop ends while hidden, so it is started again when shown.
			if (Visible && Created && (m_caretthread == null || !m_caretthread.IsAlive))
			{
				CreateCaretThread();
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Focus changes repaint everything, because the caret is drawn only while focused and
			// the artist is reset with the focus state.
			Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.FillRectangle(m_background, ClientRectangle);

			int scrollvalue = GetScrollValue();
			uint subtotaltime = 0;
			m_artist.RestartDrawing(Focused);

			foreach (var item in m_items)
			{
				// The running total includes this item's own time, matching the layout from
				// CalculateItemRects.
				subtotaltime += item.Temporal.Time;

				Rectangle itemRectangle = item.ItemRectangle;
				Rectangle timeRectangle = item.TimeRectangle;
				itemRectangle.Offset(-scrollvalue, 0);
				timeRectangle.Offset(-scrollvalue, 0);

				m_artist.DrawItem(graphics, item.Name, itemRectangle, item.Selected);
				// The last item gets no time box, which is why layout, hit testing and GetCaretX
				// treat it as item-only.
				if (m_items.IndexOf(item) < m_items.Count - 1)
				{
					m_artist.DrawTime(graphics, subtotaltime, timeRectangle, item.Selected);
				}
			}

			// Draw caret, show depending on focus.
			if (m_caretVisible && m_inputfocus && Focused)
			{
				int caretx = GetCaretX() - scrollvalue;
				// The caret is a vertical line inset by the caret width from the top and bottom
				// edges.
				graphics.DrawLine(SystemPens.WindowText, caretx, m_caretwidth, caretx, ClientRectangle.Bottom - m_caretwidth);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Key events only track modifier state, which mouse selection reads for Ctrl and
			// Shift.
			m_keystate.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			m_keystate.OnKeyUp(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();

			if (e.Button == MouseButtons.Left)
			{
				bool hititem = false;

				int scrollvalue = GetScrollValue();
				// HitTest gives a caret slot index and whether the click landed in an item's
				// middle rather than near one of its edges.
				int index = HitTest(e.Location, out hititem);

				if (hititem)
				{
					// Clicking an item leaves caret mode: the caret stops blinking and is no
					// longer drawn.
					m_inputfocus = false;

					// Invalidate old caret location.
					int prevcaretx = GetCaretX() - 1 - scrollvalue;
					// The strip is 3 pixels wide, starting one pixel left of the caret.
					Rectangle prevrect = new Rectangle(prevcaretx, ClientRectangle.Top, 3, ClientRectangle.Height);
					Invalidate(prevrect);

					// Either toggle-select, multi-select, or single-select the item at the supplied screen position.
					if (m_keystate.Control)
					{
						m_items[index].Selected = !m_items[index].Selected;
						Rectangle r = m_items[index].Rectangle;
						r.Offset(-scrollvalue, 0);
						Invalidate(r);
					}
					else if (m_keystate.Shift)
					{
						int first;
						int last;
						// Shift extends the current selection span to the clicked item and fills
						// any gaps: with 2..3 selected, a click on 6 selects 2 through 6.
						if (GetSelectedItemBounds(out first, out last))
						{
							first = Math.Min(first, index);
							last = Math.Max(last, index);
							for (int ix = first; ix <= last; ix++)
							{
								m_items[ix].Selected = true;
								Rectangle r = m_items[ix].Rectangle;
								r.Offset(-scrollvalue, 0);
								Invalidate(r);
							}
						}
						else
						{
							m_items[index].Selected = true;
							Rectangle r = m_items[index].Rectangle;
							r.Offset(-scrollvalue, 0);
							Invalidate(r);
						}
					}
					else
					{
						Rectangle r;
						// A plain click clears all other selections, repainting only the items
						// that were selected.
						foreach (var item in m_items)
						{
							if (item.Selected)
							{
								r = item.Rectangle;
								r.Offset(-scrollvalue, 0);
								Invalidate(r);
							}
							item.Selected = false;
						}
						m_items[index].Selected = true;
						r = m_items[index].Rectangle;
						r.Offset(-scrollvalue, 0);
						Invalidate(r);
					}
				}
				else
				{
					// Set all temporals instances to unselected.
					foreach (var item in m_items)
					{
						if (item.Selected)
						{
							Rectangle r = item.Rectangle;
							r.Offset(-scrollvalue, 0);
							Invalidate(r);
						}
						item.Selected = false;
					}
					
					// Invalidate old caret location.
					int prevcaretx = GetCaretX() - 1 - scrollvalue;
					Rectangle prevrect = new Rectangle(prevcaretx, ClientRectangle.Top, 3, ClientRectangle.Height);
					Invalidate(prevrect);

					// Move insertion mark to approximate clicked region.
					m_caretindex = index;
					// Clicking between items returns to caret mode, so blinking resumes and
					// inserts go to the new slot.
					m_inputfocus = true;

					Focus();

					// Invalidate new caret location.
					int caretx = GetCaretX() - 1 - scrollvalue;
					Rectangle rect = new Rectangle(caretx, ClientRectangle.Top, 3, ClientRectangle.Height);
					Invalidate(rect);
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The menu opens on right-button release, at the pointer position within the
				// control.
				ShowContextMenu(e.Location);
			}
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Recalculate rectangles and update scrollers when this control changes size.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Don't attempt to modify scroll arrangement if there is enough space.
			int totalwidth = CalculateItemRects();
			if (Size.Width > totalwidth)
			{
				// Scrolling is reset only when everything fits; otherwise the current scroll value
				// is kept.
				SetScrollValue(0);
			}
		}

		//
		// Private stuff.
		//

		private void BuildContextMenu()
		{
            // ShowContextMenu addresses entries by position, so this order matters: 0 cut, 1 copy,
            // 2 paste, 4 delete, 5 delete all, 6 select all, 8 set delay, 10 no command, with
            // separators at 3, 7, 9 and 11. Per-command entries are appended after these twelve.
            m_contextmenu.Items.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_cut"), Properties.Icons.Cut.ToBitmap(), OnMenuCut),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_copy"), Properties.Icons.Copy.ToBitmap(), OnMenuCopy),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_paste"), Properties.Icons.Paste.ToBitmap(), OnMenuPaste),
				new ToolStripSeparator(),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_delete"), Properties.Icons.Delete.ToBitmap(), OnMenuDelete),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_deleteall"), null, OnMenuDeleteAll),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_selectall"), null, OnMenuSelectAll),
				new ToolStripSeparator(),
				new ToolStripMenuItem(AldeRiaRes.Resource.Manager.GetString("menu_setdelay"), Properties.Icons.DelayDialog.ToBitmap(), OnMenuSetDelay),
				new ToolStripSeparator(),
				new ToolStripMenuItem(m_donothing, Properties.Icons.NoCommand.ToBitmap(), OnMenuNoCommand),
				new ToolStripSeparator(),
			});
		}

		private void ShowContextMenu(Point pt)
		{
			// Calculate menu availability.
			bool anyselected = false;
			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					anyselected = true;
					break;
				}
			}
			bool pasteavailable = Clipboard.ContainsData(ClipboardDataFormat);

			// Set menu availability.
			m_contextmenu.Items[0].Enabled = anyselected;
			m_contextmenu.Items[1].Enabled = anyselected;
			// Paste and insert entries are enabled only when nothing is selected, because they
			// insert at the caret.
			m_contextmenu.Items[2].Enabled = !anyselected & pasteavailable;
			m_contextmenu.Items[4].Enabled = anyselected;
			m_contextmenu.Items[5].Enabled = m_items.Count > 0;
			m_contextmenu.Items[6].Enabled = m_items.Count > 0;
			m_contextmenu.Items[8].Enabled = anyselected;
			m_contextmenu.Items[10].Enabled = !anyselected;
			m_contextmenu.Items[10].Text = m_donothing;

			// Delete all the old menu items explicit list command.
			while (m_contextmenu.Items.Count > 12)
			{
				// Entries from an earlier showing are removed so the command list is rebuilt fresh
				// each time.
				m_contextmenu.Items.RemoveAt(12);
			}

			// Create a new set of menu items from the explicit command list.
			if (m_commands != null)
			{
				foreach (var node in m_commands)
				{
                    // Only CommandAction nodes become menu entries, and each one's Guid is stored
                    // in Tag for OnMenuCommand.
                    BraveRia.Schema.SD.CommandAction act = node as BraveRia.Schema.SD.CommandAction;
					if (act != null)
					{
						ToolStripMenuItem item = new ToolStripMenuItem();
						item.Text = act.Name;
						item.Tag = act.Guid;
						item.Click += OnMenuCommand;
						item.Enabled = !anyselected;
						m_contextmenu.Items.Add(item);
					}
				}
			}

			m_contextmenu.Show(this, pt, ToolStripDropDownDirection.Default);
		}

		private void OnMenuCut(object o, EventArgs args)
		{
			// Cut copies the selection and then deletes it.
			OnMenuCopy(o, args);
			OnMenuDelete(o, args);
		}

		private void OnMenuCopy(object o, EventArgs args)
		{
			// Convert selected items to a text list.
			StringBuilder selection = new StringBuilder();
			foreach (var temporal in m_items)
			{
				if (temporal.Selected)
				{
					// Selected items are written in list order, for example "guid,100;guid,50;";
					// with no selection an empty string is stored.
					selection.Append(temporal.Temporal.Command.ToString());
					selection.Append(',');
					selection.Append(temporal.Temporal.Time.ToString(CultureInfo.InvariantCulture));
					selection.Append(';');
				}
			}

			// Stuff list into clipboard with explicit name.
			Clipboard.SetData(ClipboardDataFormat, selection.ToString());
		}

		private void OnMenuPaste(object o, EventArgs args)
		{
			// The control is marked dirty even if nothing is pasted.
			m_dirty = true;

			if (Clipboard.GetDataObject().GetDataPresent(ClipboardDataFormat))
			{
				// Confirm that the object in the clipboard exists, and is a type we recognize.
				string selection = Clipboard.GetDataObject().GetData(ClipboardDataFormat) as string;
				if (selection != null)
				{
					// Add clipboard list at input.
					foreach (string entry in selection.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						string[] parts = entry.Split(',');
						Guid command;
						uint time;
						if (parts.Length == 2 && Guid.TryParse(parts[0], out command) &&
							uint.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out time))
						{
							// Each insert moves the caret forward, so pasted entries keep their
							// clipboard order.
							InsertTemporal(command, time);
						}
					}
					Invalidate();
				}
			}
		}

		private void OnMenuDelete(object o, EventArgs args)
		{
			m_dirty = true;
			// Unselected items are kept in order. The caret is then clamped to the new count: with
			// 5 items, the caret at 5 and 2 deleted, it moves to 3.
			List<TemporalItem> items = new List<TemporalItem>();
			foreach (var item in m_items)
			{
				if (!item.Selected)
				{
					items.Add(item);
				}
			}
			m_items = items;

			if (m_caretindex > m_items.Count)
			{
				m_caretindex = m_items.Count;
			}

			CalculateItemRects();
			EnsureCaretScrolled();
			Invalidate();
		}


		private void OnMenuDeleteAll(object o, EventArgs args)
		{
			m_dirty = true;
			m_items = new List<TemporalItem>();
			// With no items, the only caret slot is 0.
			m_caretindex = 0;
			CalculateItemRects();
			SetScrollValue(0);
			Invalidate();
		}

		private void OnMenuSelectAll(object o, EventArgs args)
		{
			foreach (var item in m_items)
			{
				item.Selected = true;
			}
			// Select all leaves caret mode, as clicking an item does.
			m_inputfocus = false;
			Invalidate();
		}

		private void OnMenuSetDelay(object o, EventArgs args)
		{
			SetDelayDialog dlg = new SetDelayDialog();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				foreach (var item in m_items)
				{
					if (item.Selected)
					{
						// The dialog value replaces each selected item's own delay, not the
						// running total. Layout is recalculated because the totals shown after
						// each changed item shift.
						item.Temporal.Time = dlg.Value;
						m_dirty = true;
					}
				}
				CalculateItemRects();
				Invalidate();
			}
		}

		private void OnMenuNoCommand(object o, EventArgs args)
		{
			// A no-command entry is inserted with an empty Guid and zero time.
			InsertTemporal(Guid.Empty, 0);
			Invalidate();
		}

		private void OnMenuCommand(object o, EventArgs args)
		{
			ToolStripMenuItem item = o as ToolStripMenuItem;
			if (item != null)
			{
				// Tag holds the command Guid set in ShowContextMenu.
				Guid name = (Guid)item.Tag;
				InsertTemporal(name, 0);
				Invalidate();
			}
		}

		private Rectangle InsertTemporal(Guid command, uint time)
		{
			m_dirty = true;
			TemporalItem item = new TemporalItem(command, time, m_commands, m_donothing);
			// The new item goes in the caret's slot, and the caret then moves past it, so repeated
			// inserts append in order.
			m_items.Insert(m_caretindex, item);
			m_caretindex++;
			CalculateItemRects();
			EnsureCaretScrolled();
			// The rectangle is computed after layout and is in unscrolled coordinates.
			return item.Rectangle;
		}

		/// <summary>
		/// Set the scroll value so that the caret will show up.
		/// </summary>
		private void EnsureCaretScrolled()
		{
			int caretx = GetCaretX();
			// If the caret falls within the first screen width, scrolling goes back to 0.
			// Otherwise the view shifts just enough to show the caret, a caret width from the
			// nearer edge. With width 200, caret at 450 and scroll 0, the scroll becomes 254.
			if (caretx < ClientRectangle.Width)
			{
				SetScrollValue(0);
			}
			else if (caretx < GetScrollValue())
			{
				SetScrollValue(Math.Max(0,caretx - m_caretwidth));
			}
			else if (caretx > GetScrollValue() + ClientRectangle.Width)
			{
				SetScrollValue(caretx - ClientRectangle.Width + m_caretwidth);
			}
		}

		private int CalculateItemRects()
		{
			// Items are laid out end to end from x = 0, each item box followed by its time box.
			// Item widths of 40+30 and 50+30 give a total of 150.
			int offset = 0;
			uint subtotaltime = 0;
			foreach (var item in m_items)
			{
				subtotaltime += item.Temporal.Time;

				Rectangle itemRectangle = m_artist.MeasureItem(item.Name, ClientRectangle.Height);
				Rectangle timeRectangle = m_artist.MeasureTime(subtotaltime, ClientRectangle.Height);
				itemRectangle.Offset(offset, 0);
				timeRectangle.Offset(offset + itemRectangle.Width, 0);
				item.ItemRectangle = itemRectangle;
				item.TimeRectangle = timeRectangle;
				offset += itemRectangle.Width + timeRectangle.Width;
			}

			if (m_scrollbar != null)
			{
				// The large change is the scroll bar's own width. The maximum allows an extra
				// caret width, so a caret after the last item can be scrolled into view.
				m_scrollbar.LargeChange = m_scrollbar.Size.Width;
				m_scrollbar.SmallChange = 1;
				m_scrollbar.Maximum = offset + m_caretwidth;
			}

			return offset;
		}

		/// <summary>
		/// Get 'bucket' index associated with supplied point.
		/// </summary>
		private int HitTest(Point pt, out bool hititem)
		{
			hititem = false;
			int index = 0;
			int scroll = GetScrollValue();
			foreach (var item in m_items)
			{
				Rectangle itemRect = item.ItemRectangle;
				if (m_items.IndexOf(item) < m_items.Count - 1)
				{
					// Every item except the last is tested with its Rectangle rather than only its
					// ItemRectangle, since the last item has no time box.
					itemRect = item.Rectangle;
				}
				itemRect.Offset(-scroll, 0);
				if (itemRect.Contains(pt))
				{
					// Create sensing areas to see if clicked left or right.
					Rectangle testleft = new Rectangle(itemRect.Left, itemRect.Top, m_caretwidth, itemRect.Height);
					// Edge zones one caret width wide pick the caret slot on either side. With
					// width 4 and an item spanning 0 to 70, x=2 gives slot 0, x=68 gives slot 1
					// and x=30 hits item 0.
					Rectangle testright = new Rectangle(itemRect.Right - m_caretwidth, itemRect.Top, m_caretwidth, itemRect.Height);
					if (testleft.Contains(pt))
					{
						hititem = false;
						return index;
					}
					else if (testright.Contains(pt))
					{
						hititem = false;
						return index + 1;
					}

					// Otherwise, signal hit and return index.
					hititem = true;
					return index;
				}
				index++;
			}
			// A click past all items returns Count, the slot after the last item.
			return index;
		}

		/// <summary>
		/// Get which indexes are the first and last selected (preferred on contiguous set).
		/// </summary>
		private bool GetSelectedItemBounds(out int first, out int last)
		{
			// Returns false when nothing is selected. The first and last indexes may enclose
			// unselected items.
			first = 0;
			last = 0;
			bool foundfirst = false;
			int index = 0;
			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					if (!foundfirst)
					{
						foundfirst = true;
						first = index;
					}
					last = index;
				}
				index++;
			}
			return foundfirst;
		}

		private void CreateCaretThread()
		{
			// Each call starts a new thread; OnVisibleChanged starts one again after the loop has
			// ended.
			m_caretthread = new Thread(CaretThreadProc);
			m_caretthread.Start();
		}

		private void CaretThreadProc()
		{
			// The loop ends once the control is hidden or its handle is gone. It blinks only in
			// caret mode, toggling every 350 ms.
			while (Visible && Created)
			{
				if (m_inputfocus)
				{
					try
					{
						// Caret state and invalidation run on the UI thread through BeginInvoke.
						// If the handle has been destroyed, BeginInvoke throws
						// InvalidOperationException and the loop exits.
						BeginInvoke((MethodInvoker)delegate
						{
							m_caretVisible = !m_caretVisible;
							int scroll = GetScrollValue();
							int caretx = GetCaretX() - scroll;
							// Only a caret-width strip centred on the caret is repainted.
							Rectangle rc = new Rectangle(caretx - m_caretwidth / 2, 0, m_caretwidth, ClientRectangle.Height);
							Invalidate(rc);
						});
					}
					catch (InvalidOperationException)
					{
						break;
					}
				}
				Thread.Sleep(350);
			}
		}

		private int GetCaretX()
		{
			int caretx = 0;
			int molecule = 0;
			foreach (var item in m_items)
			{
				// The caret x is the sum of the widths of all items before the caret slot. The
				// last item adds only its item width, since it has no time box. With widths
				// (40+30), (50+30) and (60), slot 2 gives 150 and slot 3 gives 210.
				if (molecule == m_caretindex)
				{
					return caretx;
				}
				if (m_items.IndexOf(item) < m_items.Count - 1)
				{
					caretx += item.Rectangle.Width;
				}
				else
				{
					caretx += item.ItemRectangle.Width;
				}
				molecule++;
			}
			return caretx;
		}

		public void ScrollbarValueChanged(object o, EventArgs args)
		{
			// Any scroll change repaints the whole client area, since every item shifts.
			Invalidate(ClientRectangle);
		}

		/// <summary>
		/// Gets the current scroll value.
		/// </summary>
		private int GetScrollValue()
		{
			if (m_scrollbar == null)
			{
				// Without a scroll bar, the content is drawn unscrolled.
				return 0;
			}
			return m_scrollbar.Value;
		}

		/// <summary>
		/// Sets the current scroll value.
		/// </summary>
		private void SetScrollValue(int val)
		{
			if (m_scrollbar != null)
			{
				// The value is not clamped here; ScrollBar throws ArgumentOutOfRangeException for
				// values outside Minimum..Maximum.
				m_scrollbar.Value = val;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.m_contextmenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// m_contextmenu
			// 
			this.m_contextmenu.Name = "m_contextmenu";
			this.m_contextmenu.Size = new System.Drawing.Size(153, 26);
			// 
			// TemporalCommandControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TemporalCommandControl";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Caret slot index from 0 to the item count; slot i sits before item i.
		/// </summary>
		private int m_caretindex = 0;
        /// <summary>
        /// Starts as an empty command list, so name lookups and the command menu work before
        /// CommandList is set.
        /// </summary>
        private BraveRia.Schema.SD.CommandList m_commands = BraveRia.Schema.SD.CommandList.CreateNode(null);
		private List<TemporalItem> m_items = new List<TemporalItem>();
		private CommandArtist m_artist;
		private ScrollBar m_scrollbar;
		private Thread m_caretthread;
		private bool m_caretVisible = false;
		/// <summary>
		/// Caret width also sets the width of the edge zones in HitTest and the margins used in
		/// scrolling.
		/// </summary>
		private int m_caretwidth = 4;
		/// <summary>
		/// True while in caret mode, where the caret blinks and inserts go there; false while items
		/// are being selected.
		/// </summary>
		private bool m_inputfocus = true;
		private bool m_dirty = false;
		private ModifierKeyState m_keystate = new ModifierKeyState();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip m_contextmenu;
        private Brush m_background = SystemBrushes.Window;

		// Used only for DrawData method.
		private static CommandArtist m_staticartist = new CommandArtist();
		/// <summary>
		/// Default label for entries with no command; the no-command menu entry reads it when the
		/// menu is built and each time it is shown.
		/// </summary>
		private string m_donothing = "< Do Nothing >";
	}
}
