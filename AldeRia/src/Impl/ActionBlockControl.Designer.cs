using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Zalvazo.Helpers;


using BraveRia.Schema.SD;

using AldeRiaRes;

using AldeRia.Utils;
using AldeRia.Properties;
using Event = BraveRia.Schema.SD.Event;
using Action = BraveRia.Schema.SD.Action;

namespace AldeRia.Impl
{
	internal class ActionBlockControl : System.Windows.Forms.UserControl
	{
		private KeyboardHook m_keyboard = new KeyboardHook();
		private MouseHook m_mouse = new MouseHook();

		private int m_caretindex;
		private int m_caretwidth = 4;
		private bool m_enableediting = true;

        private List<ActionItem> m_items = new List<ActionItem>();

        private ActionArtist m_artist;

        private ModifierKeyState m_keystate = new ModifierKeyState();

        private ActionBlock.EnumPlaybackType m_playback;

        private bool m_simplemode;
        private bool m_showtime;

        private DateTime m_lasttime = DateTime.Now;


        //[Mouse Input]
        private bool m_recordmouse;

        private ScrollBar m_scrollbar;


        //[Caret Thread]
        private Thread m_caretthread;

        private bool m_caretVisible;

        private bool m_timing;
        private bool m_inputfocus = true;

        private Brush m_background = SystemBrushes.Window;

        private bool m_dirty;
        //When the control is initially selected (focused), the user will typically want to override
        //the currently loaded ActionBlock. This state flag indicates that we are in this "initial state";
        //if new actions are recorded or inserted, we will delete all the actions in the list.
        //Any other action (cut or copied) will exit this initial state.
        private bool m_initialstate;

        public ActionBlockControl()
		{
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			m_artist = new ActionArtist(false, SimpleMode, ShowTime);

			BuildContextMenu();

			m_keyboard.KeyboardHookEvent += OnKeyboardHookEvent;
			m_mouse.MouseHookEvent += OnMouseHookEvent;
		}

        public static void DrawData(
            Graphics graphics,
            Rectangle rectangle,
            int cellHeight,
            ActionBlock block,
            Brush background,
            bool simplemode)
        {
            graphics.FillRectangle(background, rectangle);

            int xoffset = rectangle.Left;

            m_staticartist.SimpleMode = simplemode;

            m_staticartist.ShowTime = false;

            SolidBrush brushsolid = background as SolidBrush;

            if (brushsolid != null)
            {
                if (m_staticartist.KeyboardPaintBox.Normal.Color != brushsolid.Color)
                {
                    m_staticartist.KeyboardPaintBox =
                        new PaintBox(
                            Color.LightGray,
                            brushsolid.Color,
                            Color.Gray,
                            Color.Black);
                }

                if (m_staticartist.MousePaintBox.Normal.Color != brushsolid.Color)
                {
                    m_staticartist.MousePaintBox =
                        new PaintBox(
                            Color.Red,
                            brushsolid.Color,
                            Color.DarkRed,
                            Color.Black);
                }
            }

            if (block.PlaybackType == ActionBlock.EnumPlaybackType.PlayMacro)
            {
                m_staticartist.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
            }
            else
            {
                m_staticartist.PlaybackType = ActionBlock.EnumPlaybackType.PlayRegular;
            }

            uint timeN = 0;
            foreach (BraveRia.Schema.SD.Event e in block)
            {
                timeN = e.Time;

                Action action = e as Action;

                if (action != null)
                {
                    Rectangle rectangle2 = m_staticartist.MeasureAction(timeN, action, cellHeight);

                    rectangle2.Offset(xoffset, rectangle.Bottom - cellHeight);

                    xoffset += rectangle2.Width;

                    m_staticartist.DrawAction(graphics, action, rectangle2, false);
                }
            }
        }

        //Public interface//////////////////////////////////////////////////////
        public static string ClipboardDataFormat
		{
			get { return "AldeRia:CommandAction:List<ActionClipboard>"; }
		}

		public BraveRia.Schema.SD.ActionBlock Block
		{
			set
			{
				LoadData(value);
			}

			get
			{
				ActionBlock block = ActionBlock.CreateNode(null) as ActionBlock;
				SaveData(block);

				return block;
			}
		}

		public bool Dirty
		{
			get { return m_dirty; }
		}

		public bool ShowTime
		{
			get
			{
				return m_showtime;
			}

			set
			{
				m_showtime = value;
				m_artist.ShowTime = value;
			}
		}

		public bool SimpleMode
		{
			get
			{
				return m_simplemode;
			}

			set
			{
				m_simplemode = value;
				m_artist.SimpleMode = value;
			}
		}

		public bool MacroMode
		{
			set
			{
				if (value)
				{
					m_playback = ActionBlock.EnumPlaybackType.PlayMacro;
					m_artist.PlaybackType = ActionBlock.EnumPlaybackType.PlayMacro;
				}
				else
				{
					m_playback = ActionBlock.EnumPlaybackType.PlayRegular;
					m_artist.PlaybackType = ActionBlock.EnumPlaybackType.PlayRegular;
				}

				Invalidate();
			}
		}

		public bool RecordMouse
		{
			set
			{
				m_recordmouse = value;

				//We disallow selecting the mouse
				if (m_recordmouse)
				{
					foreach (var item in m_items)
					{
						item.Selected = false;
					}
				}
			}
		}

		public ScrollBar ScrollBar
		{
			set
			{
				m_scrollbar = value;
				m_scrollbar.ValueChanged += ScrollbarValueChanged;
			}
		}

		public Brush BackgroundBrush
		{
			get
			{
				return m_background;
			}

			set
			{
				m_background = value;
				Invalidate();
			}
		}

		public int CellHeight { get; set; } = 0;

	    internal bool InitialSelection
	    {
	        set { m_initialstate = value; }
	    }


	    //Overrides/////////////////////////////////////////////////////////////
	    
	    //This is called once by the owning window
	    protected override void OnCreateControl()
		{
            CreateCaretThread();

            base.OnCreateControl();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			//The blink loop ends while hidden, so it is started again when shown
			if (Visible && Created && (m_caretthread == null || !m_caretthread.IsAlive))
			{
				CreateCaretThread();
			}
		}

		//Indicates the key to operate on, needs to return true for all keydata
		protected override bool IsInputKey(Keys keyData)
		{
			//Disable windows tabbing with control
			return true;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			m_keyboard.Hook();
			m_mouse.Hook();

			Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			ResetTiming();
			m_keyboard.Unhook();
			m_mouse.Unhook();

			Invalidate();
			base.OnLostFocus(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var graphics = e.Graphics;

			//Draws background color
			graphics.FillRectangle(m_background, ClientRectangle);
			var xoffset = GetScrollValue();

            m_artist.RestartDrawing(Focused); //New frame

			foreach (var item in m_items)
			{
				var rectangle = item.Rectangle;
				rectangle.Offset(-xoffset, 0);

                m_artist.DrawAction(graphics, item.Action, rectangle, item.Selected);
			}

			if (m_caretVisible && m_inputfocus && Focused)
			{
				var caretx1 = GetCaretX() - xoffset;
				graphics.DrawLine(SystemPens.WindowText, caretx1, m_caretwidth, caretx1, ClientRectangle.Bottom - m_caretwidth);
				//Match this with Invalidate in CaretThreadProc, MouseMove, and MouseExit
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			//We don't want to capture the mouse down event when in this mode
			if (!m_enableediting)
			{
				return;
			}

			//The control is being focued or re-focused
			//Mouse click will focus before we call MouseDown, this prevents us from overriding initial state
			m_initialstate = false;

			//We map a mouse gesture to a text caret.
			if (!m_recordmouse)
			{
				Focus();

				//Hit test
				if (e.Button == MouseButtons.Left)
				{
					var hit = false;
					var xscroll = GetScrollValue();
					var index = HitTest(e.Location, out hit);

					if (hit)
					{
						//Invalidate text caret
						m_inputfocus = false;
						var x1 = GetCaretX() - 1 - xscroll;
						Invalidate(new Rectangle(x1, ClientRectangle.Top, 3, ClientRectangle.Height));
						//Match this with DrawLine in OnPaint, MouseMove, and CaretThreadProc


						//Select item
						if (m_keystate.Control)
						{
							m_items[index].Selected = !m_items[index].Selected;

							//If in simple mode lock selection of down and up
							//So if we select down, select up, and vice versa
							if (SimpleMode)
							{
								var findresult = 0;

								if (FindComplement(index, out findresult))
								{
									var second = m_items[findresult];
									second.Selected = !second.Selected;
								}
							}

							//Since we offscreen scrolled, rectangle isn't matching up properly
							var rectangle = m_items[index].Rectangle;
							rectangle.Offset(-xscroll, 0);
							Invalidate(rectangle);
						}
						else if (m_keystate.Shift)
						{
							if (GetSelectedItemBounds(out var left, out var right))
							{
								left = Math.Min(left, index);
								right = Math.Max(right, index);

								for (var i = left; i <= right; i++)
								{
									m_items[i].Selected = true;

									var rectangle = m_items[i].Rectangle;
									rectangle.Offset(-xscroll, 0);

									Invalidate(rectangle);
								}

								//Select complements if simple mode
								if (SimpleMode)
								{
									var findresult = 0;

									if (FindComplement(left, out findresult))
									{
										m_items[findresult].Selected = true;
									}

									if (FindComplement(right, out findresult))
									{
										m_items[findresult].Selected = true;
									}
								}
							}
							else
							{
								m_items[index].Selected = true;

								var rectangle = m_items[index].Rectangle;
								rectangle.Offset(-xscroll, 0);

								Invalidate(rectangle);
							}
						}
						else
						{
							//Deselect all items
							foreach (var item in m_items)
							{
								if (item.Selected)
								{
									var itemrect = item.Rectangle;

									itemrect.Offset(-xscroll, 0);

									Invalidate(itemrect);
								}

								item.Selected = false;
							}

							//Select clicked item
							m_items[index].Selected = true;

							//If simple mode also select complement
							//down-up or up-down pair
							if (SimpleMode)
							{
								var findresult = 0;

								if (FindComplement(index, out findresult))
								{
									m_items[findresult].Selected = true;
								}
							}

							var itemrect2 = m_items[index].Rectangle;

							itemrect2.Offset(-xscroll, 0);

							Invalidate(itemrect2);
						}
					}
					else
					{
						//Deselect all
						foreach (var item in m_items)
						{
							if (item.Selected)
							{
								var rectangle = item.Rectangle;
								rectangle.Offset(-xscroll, 0);
								Invalidate(rectangle);
							}
							item.Selected = false;
						}

						//Invalidate old text caret
						//Match this with Invalidate in CaretThreadProc, OnPaint, MouseMove, and MouseExit
						var x1 = GetCaretX() - 1 - xscroll;
						Invalidate(new Rectangle(x1, ClientRectangle.Top, 3, ClientRectangle.Height));

						//Move insert text caret
						m_caretindex = index;

						//Invalidate new text caret
						m_caretVisible = true;
						m_inputfocus = true;
						Focus();
						var x2 = GetCaretX() - 1 - xscroll;
						Invalidate(new Rectangle(x2, ClientRectangle.Top, 3, ClientRectangle.Height));
					}
				}
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!m_enableediting)
			{
				return;
			}

			//The context menu is only available when the action block control is in play-edit mode
			if (!m_recordmouse && e.Button == MouseButtons.Right)
			{
				ShowContextMenu(e.Location);
			}

			base.OnMouseUp(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			//In mouse mode we show the caret when the mouse enters the display
			if (m_recordmouse)
			{
				m_caretVisible = true;
				m_inputfocus = true;
				Focus();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			//In mouse mode we undraw the caret when the mouse leaves the display
			if (m_recordmouse)
			{
				//Invalidate
				m_inputfocus = false;
				var xscroll = GetScrollValue();
				var x = GetCaretX() - xscroll;
				//Match this with Draw, OnMouseDown & MouseMove
				//Match this with Invalidate in CaretThreadProc
				Invalidate(new Rectangle(x - m_caretwidth / 2, 0, m_caretwidth, ClientRectangle.Height));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			//If we are recording, mouse actions are processed automatically in the event hook
			//+ Since the mouse controls the caret, we don't need to calculate where to insert
			//+ the action item		
			if (m_recordmouse)
			{
				var hit = false;
				var index = HitTest(e.Location, out hit);

				//Indicates to ux that we are not inserting between items
				//Otherwise we'd be updating the caret position spuriously
				if (!hit)
				{
					var xscroll = GetScrollValue();
					//Invalidate text caret
					var x1 = GetCaretX() - 1 - xscroll;
					//Match this with Draw, OnMouseDown & MouseLeave
					//Match this with Invalidate in CaretThreadProc
					Invalidate(new Rectangle(x1, ClientRectangle.Top, m_caretwidth, ClientRectangle.Height));

					m_caretindex = index;

					m_caretVisible = true;
					m_inputfocus = true;
					Focus();

					//Invalidate text caret
					var x2 = GetCaretX() - 1 - xscroll;
					Invalidate(new Rectangle(x2, ClientRectangle.Top, m_caretwidth, ClientRectangle.Height));
				}
			}

			base.OnMouseMove(e);
		}

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            var width = CalculateItemRects() + m_caretwidth;

            if (Size.Width > width)
            {
                SetScrollValue(0);
            }

            //Determine if we left-scrolled off-screen
            if (width > Size.Width)
            {
                if (GetScrollValue() + Size.Width > width)
                {
                    SetScrollValue(width - Size.Width);
                }
            }
        }


        //[Event Handlers]///////////////////////////////////////////////////////////////
        

    
        private void BuildContextMenu()
		{
			m_contextmenu.Items.AddRange(new ToolStripItem[]
			{
				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_cut"),
					Icons.Cut.ToBitmap(),
					OnMenuCut),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_copy"),
					Icons.Copy.ToBitmap(),
					OnMenuCopy),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_paste"),
					Icons.Paste.ToBitmap(),
					OnMenuPaste),


				new ToolStripSeparator(),


				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_delete"),
					Icons.Delete.ToBitmap(),
					OnMenuDelete),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_deleteall"),
					null,
					OnMenuDeleteAll),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_selectall"),
					null,
					OnMenuSelectAll),


				new ToolStripSeparator(),


				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_insert_leftwin"),
					Icons.WinKey.ToBitmap(),
					OnMenuInsertLeftWindows),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_insert_rightwin"),
					Icons.WinKey.ToBitmap(),
					OnMenuInsertRightWindows),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_insert_scrollup"),
					null,
					OnMenuInsertScrollUp),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_insert_scrolldown"),
					null,
					OnMenuInsertScrollDown),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_insert_hotkey"),
					null,
					OnMenuInsertHotKey),


				new ToolStripSeparator(),


				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_setdelay"),
					Icons.DelayDialog.ToBitmap(),
					OnMenuSetDelayTime),

				new ToolStripMenuItem(
					Resource.Manager.GetString("menu_quantizetime"),
					Icons.DelayDialog.ToBitmap(),
					OnMenuQuantizeTime)
			});
		}

		//---
		private void ShowContextMenu(Point pt)
		{
			var hasselected = false;

			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					hasselected = true;
					break;
				}
			}

			var pastecontent =
				Clipboard.ContainsData(DataFormats.Text) ||
				Clipboard.ContainsData(ClipboardDataFormat);

			m_contextmenu.Items[0].Enabled = hasselected; //Cut
			m_contextmenu.Items[1].Enabled = hasselected; //Copy 
			m_contextmenu.Items[2].Enabled = !hasselected & pastecontent; //Paste

			m_contextmenu.Items[4].Enabled = hasselected; //Delete
			m_contextmenu.Items[5].Enabled = m_items.Count > 0; //Delete all
			m_contextmenu.Items[6].Enabled = m_items.Count > 0; //Select All


			m_contextmenu.Items[8].Enabled = !hasselected; //Insert left windows
			m_contextmenu.Items[9].Enabled = !hasselected; //Insert right windows
			m_contextmenu.Items[10].Enabled = !hasselected; //Insert scroll up
			m_contextmenu.Items[11].Enabled = !hasselected; //Insert scroll down
			m_contextmenu.Items[12].Enabled = !hasselected; //Insert HotKey


			m_contextmenu.Items[14].Enabled = hasselected; //Set delay time


			m_contextmenu.Items[15].Enabled = true; //Quantize time

			m_contextmenu.Show(this, pt, ToolStripDropDownDirection.Default);
		}

		//---
		private void OnMenuCut(Object o, EventArgs args)
		{
			OnMenuCopy(o, args);
			OnMenuDelete(o, args);
		}

		//---
		private void OnMenuCopy(Object o, EventArgs args)
		{
			var text = "";
			var list = new List<ActionClipboard>();

			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					list.Add(new ActionClipboard(item.Action));

					//Copy text to clipboard if singlular key
					if (item.Action.DeviceType == Event.EnumDeviceType.DevKeyboard && item.Action.Value == 1)
					{
						if (Zalvazo.Helpers.Keyboard.IsNormalKey(item.Action.Usage))
						{
							text += Zalvazo.Helpers.Keyboard.UsageToName(item.Action.Usage);
						}
					}
				}
			}

			var data = new DataObject();

			if (!string.IsNullOrEmpty(text))
			{
				data.SetText(text, TextDataFormat.UnicodeText);
			}

			data.SetData(ClipboardDataFormat, list);
			Clipboard.SetDataObject(data, true);
		}

		//---
		private void OnMenuPaste(Object o, EventArgs args)
		{
			m_dirty = true;

			if (Clipboard.GetDataObject().GetDataPresent(ClipboardDataFormat))
			{
				if (Clipboard.GetDataObject().GetData(ClipboardDataFormat) is List<ActionClipboard> list)
				{
					foreach (var clip in list)
					{
						InsertAction(clip.Device, clip.Usage, clip.Page, clip.Value, clip.Time);
					}

					Invalidate();
				}
			}
			else if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
			{
				var list = Clipboard.GetDataObject().GetData(DataFormats.Text).ToString();

				for (var i = 0; i < list.Length; ++i)
				{
					var key = Zalvazo.Helpers.Keyboard.CharToUsage(list[i]);

					if (key != 0)
					{
						InsertAction(Event.EnumDeviceType.DevKeyboard, key, 7, 1);
						InsertAction(Event.EnumDeviceType.DevKeyboard, key, 7, 0);
					}
				}

				Invalidate();
			}
		}

		//---
		private void OnMenuDelete(Object o, EventArgs args)
		{
			m_dirty = true;

			var itemsnew = new List<ActionItem>();

			foreach (var item in m_items)
			{
				if (!item.Selected)
				{
					itemsnew.Add(item);
				}
			}

			m_items = itemsnew;

			//Keep the caret index within the remaining items
			if (m_caretindex > m_items.Count)
			{
				m_caretindex = m_items.Count;
			}

			ResetTiming();
			CalculateItemRects();
			EnsureCaretScrolled();

			Invalidate();
		}

		//---
		private void OnMenuDeleteAll(Object o, EventArgs args)
		{
			m_dirty = true;

			m_items = new List<ActionItem>();
			m_caretindex = 0;

			ResetTiming();
			CalculateItemRects();

			SetScrollValue(0);

			Invalidate();
		}

		//---
		private void OnMenuSelectAll(Object o, EventArgs args)
		{
			foreach (var item in m_items)
			{
				item.Selected = true;
			}

			m_inputfocus = false;

			Invalidate();
		}

		//---
		private void OnMenuInsertLeftWindows(Object o, EventArgs args)
		{
			InsertAction(Event.EnumDeviceType.DevKeyboard, 227, 7, 1);
			InsertAction(Event.EnumDeviceType.DevKeyboard, 227, 7, 0);
			Invalidate();
		}

		//---
		private void OnMenuInsertRightWindows(Object o, EventArgs args)
		{
			InsertAction(Event.EnumDeviceType.DevKeyboard, 231, 7, 1);
			InsertAction(Event.EnumDeviceType.DevKeyboard, 231, 7, 0);
			Invalidate();
		}

		//---
		private void OnMenuInsertScrollUp(Object o, EventArgs args)
		{
			InsertAction(Event.EnumDeviceType.DevMouse, 56, 1, 1);
			Invalidate();
		}

		//---
		private void OnMenuInsertScrollDown(Object o, EventArgs args)
		{
			InsertAction(Event.EnumDeviceType.DevMouse, 56, 1, 255);
			Invalidate();
		}

		private void OnMenuInsertHotKey(Object o, EventArgs args)
		{
			var dialog = new HotKeyDialog();

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				InsertAction(Event.EnumDeviceType.DevHotKey, dialog.Usage, 12, 1);
				Invalidate();
			}
		}

		private void OnMenuSetDelayTime(Object o, EventArgs args)
		{
			var dialog = new SetDelayDialog();

			//Place the delay value of the first selected item in the text box
			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					dialog.Value = item.Action.Time;
					break;
				}
			}

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				m_dirty = true;

				foreach (var item in m_items)
				{
					if (item.Selected)
					{
						//In simple mode, only set delay times on down actions
						if (m_simplemode && item.Action.Value != 0)
						{
							item.Action.Time = (uint)dialog.Value;
						}
						//In detailed mode, set the delay time on all actions
						else if (!m_simplemode)
						{
							item.Action.Time = (uint)dialog.Value;
						}
					}
				}

				CalculateItemRects();
				Invalidate();
			}
		}

		private void OnMenuQuantizeTime(Object o, EventArgs args)
		{
			var dialog = new QuantizeTimeDialog();

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				m_dirty = true;

				foreach (var item in m_items)
				{
					item.Action.Time = (uint)dialog.Value;
				}

				//Force no delay on first event
				if (m_items.Count > 0)
				{
					m_items[0].Action.Time = 0;
				}

				CalculateItemRects();
				Invalidate();
			}
		}


		//[Internal Helpers]/////////////////////////////////////////////////////

		//---
		private void InsertAction(Event.EnumDeviceType device, UInt32 usage, UInt32 page, UInt32 value)
		{
			InsertAction(device, usage, page, value, 0);
		}

		//---
		private Rectangle InsertAction(Event.EnumDeviceType device, UInt32 usage, UInt32 page, UInt32 value, UInt32 time)
		{
			m_dirty = true;

			var item = new ActionItem(device, usage, page, value, time);
			m_items.Insert(m_caretindex, item);

			m_caretindex += 1;

			CalculateItemRects();
			EnsureCaretScrolled();

			return item.Rectangle;
		}

		private void EnsureCaretScrolled()
		{
			var caretpos = GetCaretX();

			//No scrolling needed while the caret fits in the first page
			if (caretpos < ClientRectangle.Width)
			{
				SetScrollValue(0);
			}
			//Auto-scroll left if caret is not on screen
			else if (caretpos < GetScrollValue())
			{
				SetScrollValue(Math.Max(0, caretpos - m_caretwidth - 2));
			}
			//Auto-scroll right if caret is not on screen
			else if (caretpos > GetScrollValue() + ClientRectangle.Width)
			{
				SetScrollValue(caretpos - ClientRectangle.Width + m_caretwidth);
			}
		}

		//---
		private int CalculateItemRects()
		{
			var rectheight = ClientRectangle.Height;

			if (CellHeight > 0)
			{
				if (rectheight > CellHeight)
				{
					rectheight = CellHeight;
				}
			}

			var posx = 0;
			UInt32 timeo = 0;
			foreach (var item in m_items)
			{
				var rect = m_artist.MeasureAction(timeo, item.Action, rectheight);

				timeo += item.Action.Time;

				rect.Offset(posx, ClientRectangle.Height - rectheight);

				item.Rectangle = rect;
				posx += rect.Width;
			}

			if (m_scrollbar != null)
			{
				m_scrollbar.LargeChange = m_scrollbar.Size.Width;
				m_scrollbar.SmallChange = 1;
				m_scrollbar.Maximum = posx + m_caretwidth;
			}

			return posx + m_caretwidth;
		}

		//---
		private int HitTest(Point pt, out bool hitaction)
		{
			hitaction = false;

			var i = 0;
			var xscroll = GetScrollValue();

			foreach (var item in m_items)
			{
				var rectangle = item.Rectangle;
				rectangle.Offset(-xscroll, 0);

				if (rectangle.Contains(pt))
				{
					//hit regions - move left, move right, select
					var leftrect = new Rectangle(rectangle.Left, rectangle.Top, m_caretwidth, rectangle.Height);
					var rightrect = new Rectangle(rectangle.Right - m_caretwidth, rectangle.Top, m_caretwidth, rectangle.Height);

					if (leftrect.Contains(pt))
					{
						hitaction = false;
						return i;
					}

					if (rightrect.Contains(pt))
					{
						hitaction = false;
						return i + 1;
					}

					//selection rectangle
					hitaction = true;
					return i;
				}

				++i;
			}

			//Default index if we don't hit anything
			return i;
		}

		//---
		private bool GetSelectedItemBounds(out int first, out int last)
		{
			first = 0;
			last = 0;

			var found = false;
			var index = 0;
			foreach (var item in m_items)
			{
				if (item.Selected)
				{
					if (!found)
					{
						found = true;
						first = index;
					}

					last = index;
				}

				index += 1;
			}

			return found;
		}
		
		private UInt32 GetNextTime()
		{
			if (ShowTime)
			{
				if (m_timing)
				{
					var timeNow = DateTime.Now;
					var timedelta = timeNow - m_lasttime;
					m_lasttime = timeNow;

					return (UInt32)timedelta.TotalMilliseconds;
				}
				else
				{
					m_lasttime = DateTime.Now;
					m_timing = true;
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}

		//---
		private void ResetTiming()
		{
			m_timing = false;
		}

		//---
		private bool FindComplement(int from, out int complement)
		{
			complement = 0;

			switch (IsDown(m_items[from].Action))
			{
				//If no complement
				case 0:
					{
						return false;
					}

				//If completement is down event, traverse back through the list
				case 1:
					{
						for (var i = from; i >= 0; --i)
						{
							if (m_items[i].Action.DeviceType == m_items[from].Action.DeviceType
								&& m_items[i].Action.Usage == m_items[from].Action.Usage
								&& m_items[i].Action.Page == m_items[from].Action.Page
								&& m_items[i].Action.Value == 1)
							{
								complement = i;
								return true;
							}
						}
						break;
					}

				//If completement is up event, traverse forward through the list
				case 2:
					{
						for (var i = from; i < m_items.Count; ++i)
						{
							if (m_items[i].Action.DeviceType == m_items[from].Action.DeviceType
								&& m_items[i].Action.Usage == m_items[from].Action.Usage
								&& m_items[i].Action.Page == m_items[from].Action.Page
								&& m_items[i].Action.Value == 0)
							{
								complement = i;
								return true;
							}
						}
						break;
					}
			}

			return false;
		}

		public static int IsDown(Action action)
		{
			switch (action.DeviceType)
			{
				//Only mouse buttons have up and down events
				case Event.EnumDeviceType.DevMouse:
					{
						if (action.Page != 9)
						{
							return 0;
						}

						break;
					}

				//Hot keys have no up event
				case Event.EnumDeviceType.DevHotKey:
					{
						return 0;
					}
			}

			//Up action
			if (action.Value == 0)
			{
				return 1;
			}

			return 2;
		}

		private void OnMouseHookEvent(Object sender, MouseHook.MouseHookEventArgs args)
		{
			if (Focused && m_inputfocus && m_recordmouse)
			{
				//If the control is selected when we start recording
				if (m_initialstate)
				{
					m_initialstate = false;
					OnMenuDeleteAll(this, new EventArgs());
				}

				//Ensure we adjust the scroll
				var rectangle = InsertAction(
					Event.EnumDeviceType.DevMouse,
					(UInt32)args.Usage,
					(UInt32)args.Page,
					(uint)args.Value,
					GetNextTime());

				rectangle.Offset(-GetScrollValue(), 0);
				rectangle.Width = ClientRectangle.Width;
				Invalidate(rectangle);
			}
		}

		private void OnKeyboardHookEvent(Object sender, KeyboardHook.KeyboardHookEventArgs args)
		{
			if (Focused && m_inputfocus)
			{
				//If the control is selected when we start recording
				if (m_initialstate)
				{
					m_initialstate = false;
					OnMenuDeleteAll(this, new EventArgs());
				}

				//Ensure we adjust the scroll
				var rectangle = InsertAction(
					Event.EnumDeviceType.DevKeyboard,
					(UInt32)args.Usage,
					(UInt32)args.Page,
					(uint)args.Value,
					GetNextTime());

				rectangle.Offset(-GetScrollValue(), 0);
				rectangle.Width = ClientRectangle.Width;
				Invalidate(rectangle);
			}
			else
			{
				//Track the modifier key state for selection with the mouse
				m_keystate.UpdateState(args.Usage, args.Value);
			}
		}

		private void CreateCaretThread()
		{
			m_caretthread = new Thread(CaretThreadProc);
			m_caretthread.Start();
		}

		private void CaretThreadProc()
		{
			while (Visible && Created)
			{
				if (m_inputfocus)
				{
					try
					{
						BeginInvoke((MethodInvoker)delegate
						{
							//This is how we create a blinking effect...
							m_caretVisible = !m_caretVisible;

							var xscroll = GetScrollValue();
							var x = GetCaretX() - xscroll;
							//Match this with Draw, OnMouseDown, OnMouseMove, and OnMouseLeave
							Invalidate(new Rectangle(x - m_caretwidth / 2, 0, m_caretwidth, ClientRectangle.Height));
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

		//---
		//Where the user is inserting into the list?
		private int GetCaretX()
		{
			var x = 0;
			var i = 0;

			foreach (var item in m_items)
			{
				if (i == m_caretindex)
				{
					return x;
				}

				x += item.Rectangle.Width;

				++i;
			}

			return x;
		}

		public void ScrollbarValueChanged(Object o, EventArgs args)
		{
			Invalidate(ClientRectangle);
		}

		private int GetScrollValue()
		{
			if (m_scrollbar == null)
			{
				return 0;
			}

			return m_scrollbar.Value;
		}

		private void SetScrollValue(int val)
		{
			if (m_scrollbar != null)
			{
				m_scrollbar.Value = val;
			}
		}

		public void LoadData(BraveRia.Schema.SD.ActionBlock block)
		{
			m_items.Clear();

			m_playback = block.PlaybackType;
			m_artist.PlaybackType = m_playback;

			foreach (BraveRia.Schema.SD.Event e in block)
			{
				if (e is Action action)
				{
					m_items.Add(new ActionItem(action.DeviceType, action.Usage, action.Page, action.Value, action.Time));
				}
			}

			m_caretindex = m_items.Count;
			m_dirty = false;

			if (m_initialstate)
			{
				SelectAll();
			}

			CalculateItemRects();
			Invalidate();
		}

		public void SaveData(BraveRia.Schema.SD.ActionBlock block)
		{
			block.PlaybackType = m_playback;

			foreach (var item in m_items)
			{
				item.CreateAction(block);
			}
		}

		public void SelectAll()
		{
			foreach (var item in m_items)
			{
				item.Selected = true;
			}

			Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			m_keyboard.Unhook();
			m_mouse.Unhook();

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer m_polltimer;
		private System.Windows.Forms.ContextMenuStrip m_contextmenu;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.m_polltimer = new System.Windows.Forms.Timer(components);
			this.m_contextmenu = new System.Windows.Forms.ContextMenuStrip(components);
			this.SuspendLayout();
			// 
			// m_polltimer
			// 
			this.m_polltimer.Interval = 1;
			// 
			// m_contextmenu
			// 
			this.m_contextmenu.Name = "m_contextmenu";
			this.m_contextmenu.Size = new System.Drawing.Size(153, 26);
			// 
			// ActionBlockControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ActionBlockControl";
			this.Size = new System.Drawing.Size(237, 64);
			this.ResumeLayout(false);
		}

        #endregion

        private static ActionArtist m_staticartist = new ActionArtist(false, true, false);

	}
}
