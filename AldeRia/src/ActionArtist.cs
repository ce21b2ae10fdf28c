/*
 * Draws recorded input actions as tiles: keys as bevelled caps with their name, mouse events as
 * bevelled discs with a button number, direction or wheel icon, and hot keys as their icon, each
 * optionally with a time stamp below. Callers size tiles with MeasureAction, then paint a pass by
 * calling RestartDrawing and then DrawAction for each action in order. DrawAction adds each
 * action's Time to m_lasttime, so the stamp shown is a running total. GetRectangles splits every
 * tile into a cap area and a time strip.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;


using BraveRia.Schema.SD;

using Zalvazo.Helpers;
using Keyboard = Zalvazo.Helpers.Keyboard;
using Action = BraveRia.Schema.SD.Action;

using Icons = AldeRia.Properties.Icons;
using AldeRia.Utils;

namespace AldeRia
{
	//////////////////////////////////////////////////////////////////////

	internal sealed class ActionArtist
	{
		/// <summary>
		/// Compared with Action.Page and Action.Usage to tell mouse buttons, desktop-page movement
		/// and the scroll wheel apart.
		/// </summary>
		const uint UsagePageButton = 9;
		const uint UsagePageDesktop = 1;
		const uint UsageWheel = 0x38;

		PaintBox m_keypaint, m_moupaint;

		Font m_namefont, m_timefont;

		Icon m_scrollup, m_scrolldown, m_center;
		Icon m_up, m_upright, m_right, m_downright;
		Icon m_down, m_downleft, m_left, m_upleft;

		/// <summary>
		/// m_capheight is the bevel width in pixels and also scales both fonts; m_margin is the
		/// inset around the cap area.
		/// </summary>
		int m_capheight, m_margin;

		bool m_macromode,m_simplemode, m_showtime, m_focused;

		/// <summary>
		/// Running sum of the action times drawn since the last RestartDrawing; DrawAction adds to
		/// it after each tile.
		/// </summary>
		uint m_lasttime;

		//////////////////////////////////////////////////////////////////

		public ActionArtist(bool macromode,bool simplemode,bool showtime)
		{
			m_focused = true;
			PlaybackType = macromode ? ActionBlock.EnumPlaybackType.PlayMacro : ActionBlock.EnumPlaybackType.PlayRegular;
			SimpleMode = simplemode;
			ShowTime = showtime;
			// CapHeight must be set before any measuring or drawing, because its setter is what
			// creates NameFont and TimeFont.
			CapHeight = 5;
			Margin = 2;
			m_keypaint = new PaintBox(Color.LightGray, Color.White, Color.DarkGray, Color.Black);
			m_moupaint = new PaintBox(Color.Red, Color.White, Color.DarkRed, Color.Black);
			m_scrolldown = Icons.MouseScrollDown;
			m_scrollup	 = Icons.MouseScrollUp;
			m_center	 = Icons.MouseCenter;
			m_up 		 = Icons.MouseUp;
			m_upright 	 = Icons.MouseUpRight;
			m_right 	 = Icons.MouseRight;
			m_downright  = Icons.MouseDownRight;
			m_down	 	 = Icons.MouseDown;
			m_downleft 	 = Icons.MouseDownLeft;
			m_left	 	 = Icons.MouseLeft;
			m_upleft	 = Icons.MouseUpLeft;
		}

		//////////////////////////////////////////////////////////////////

		public PaintBox KeyboardPaintBox { get { return m_keypaint; } set { m_keypaint = value; } }
		public PaintBox MousePaintBox { get { return m_moupaint; } set { m_moupaint = value; } }

		public Font NameFont { get { return m_namefont; } }
		public Font TimeFont { get { return m_timefont; } }

		public int CapHeight 
		{ get { return m_capheight; }
			set { m_capheight = value;
				try
				{
					// Font sizes follow the cap height in points: with the default 5, names use 10
					// pt and times 8.5 pt. If creation throws, the previous fonts stay.
					m_namefont = new Font(SystemFonts.DefaultFont.FontFamily, this.CapHeight * 2);
					m_timefont = new Font(SystemFonts.StatusFont.FontFamily, this.CapHeight * (1.7F));
				}
				catch(Exception)
				{
				}
			}
		}

		public int Margin { get { return m_margin; } set { m_margin = value;} }
		public bool SimpleMode {	get { return m_simplemode; } set { m_simplemode = value;} }
		public bool ShowTime {	get { return m_showtime; } set { m_showtime = value;} }

		public ActionBlock.EnumPlaybackType PlaybackType
		{
			get { return m_macromode ? ActionBlock.EnumPlaybackType.PlayMacro : ActionBlock.EnumPlaybackType.PlayRegular; }
			set { if(value == ActionBlock.EnumPlaybackType.PlayMacro) m_macromode = true; else m_macromode = false;}
		}

		//////////////////////////////////////////////////////////////////

		static StringFormat s_fmt = new StringFormat(StringFormatFlags.NoClip);
		static string s_fontsizestring = Icons.SizeString;

		/// <summary>
		/// A single static StringFormat is shared by every instance, and each get resets both
		/// alignments to centre.
		/// </summary>
		static public StringFormat StringFormat
		{
			get
			{
				s_fmt.Alignment = StringAlignment.Center;
				s_fmt.LineAlignment = StringAlignment.Center;
				return s_fmt;
			}
		}

		/// <summary>
		/// Call before each paint pass so time stamps start again from zero; focused chooses
		/// between the focused and unfocused selection colours.
		/// </summary>
		public void RestartDrawing(bool focused)
		{
			m_focused = focused; 
			m_lasttime = 0;
		}

		//////////////////////////////////////////////////////////////////

		public Rectangle MeasureAction(uint lasttime, Action action, int clientheight)
		{
			// The caller passes the running time, so measuring never touches m_lasttime; the
			// stamp's width can set the tile width.
			Size size = TextRenderer.MeasureText(FormatTime(lasttime + action.Time), TimeFont);

			switch(action.DeviceType)
			{
			case Event.EnumDeviceType.DevKeyboard:
				{
					return MeasureAction_Keyboard(action, clientheight, size); 
				}
			case Event.EnumDeviceType.DevMouse:
				{
					// Keep in step with the same test in DrawAction_Mouse: in simple mode a button
					// release gets an empty rectangle and is not painted.
					if(this.SimpleMode && action.Value == 0 && action.Page == UsagePageButton)
					{
						return new Rectangle();
					}
					else if(this.ShowTime)
					{
						// With times shown, a tile is as tall as the client area and as wide as
						// the larger of the stamp width and the height left after the stamp's
						// height.
						return new Rectangle(0, 0, Math.Max(size.Width, clientheight - size.Height), clientheight);
					}
			
					return new Rectangle(0, 0, clientheight, clientheight);
				}
			default:
				{
					if(ShowTime)
					{
						return new Rectangle(0, 0, Math.Max(size.Width, clientheight - size.Height), clientheight);
					}
			
					return new Rectangle(0, 0, clientheight, clientheight);
				}
			}
		}

		public void DrawAction(Graphics g, Action action, Rectangle rect, bool selected)
		{
			switch(action.DeviceType)
			{
			case Event.EnumDeviceType.DevKeyboard:	
				{ 
					DrawAction_Keyboard(g,action,rect,selected); 
					break;
				}
			case Event.EnumDeviceType.DevMouse:
				{
					DrawAction_Mouse(g,action,rect,selected); 
					break;
				}
			case Event.EnumDeviceType.DevHotKey:
				{
					DrawAction_HotKey(g, action, rect, selected);
					break;
				}
			}

			// The time is added for every device type, even one with no case above, so stamps stay
			// in step when a tile paints nothing.
			m_lasttime += action.Time;
		}

		//////////////////////////////////////////////////////////////////

		Rectangle MeasureAction_Keyboard(Action action, int clientheight, Size szTime)
		{
			if(this.SimpleMode && action.Value == 0)
			{
				return new Rectangle();
			}

			Size size = TextRenderer.MeasureText(Keyboard.UsageToName(action.Usage), this.NameFont);

			if(this.ShowTime)
			{
				// Width is the key name plus six margins of padding, but never less than the
				// client height, so short names still give a square tile.
				return new Rectangle(0, 0, Math.Max(size.Width + 6 * this.Margin, clientheight), clientheight);
			}
			
			return new Rectangle(0, 0, Math.Max(szTime.Width, Math.Max(size.Width + 6 * this.Margin, clientheight)), clientheight);
		}

		void DrawAction_Keyboard(Graphics g, Action action, Rectangle rect, bool selected)
		{
			if(this.SimpleMode && action.Value == 0)
			{
				return;
			}

			DrawHighlightBackground(g, rect, selected, m_focused);

			bool pressed = false;

			// In simple mode releases are skipped and every shown cap is drawn raised; otherwise a
			// nonzero Value draws it pushed in.
			if(!this.SimpleMode)
			{
				pressed = action.Value != 0;
			}

			Rectangle capRect, timeRect;

			GetRectangles(rect, out capRect, out timeRect);

			//	Draw the button.
			DrawKeyRect(g, capRect, this.KeyboardPaintBox, pressed);
	
			//	Draw the key name.
			capRect.Inflate(-this.Margin, -this.Margin);
			string s = Keyboard.UsageToName(action.Usage);
			g.DrawString(s, this.NameFont, SystemBrushes.WindowText, capRect, StringFormat);

			//	Draw the time value.
			if(this.ShowTime)
			{
				string t = FormatTime(action.Time + m_lasttime);

				// HighlightText is used only on the focused selection's Highlight fill; an
				// unfocused selection sits on ButtonFace and keeps WindowText.
				if(selected && m_focused)
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.HighlightText, timeRect, StringFormat);
				}
				else
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.WindowText, timeRect, StringFormat);
				}
			}
		}


		/// <summary>
		/// dark traces the top and left bevel bands and light the bottom and right ones, each
		/// m_capheight wide; swapping their brushes when pressed makes the cap look sunk.
		/// </summary>
		void DrawKeyRect(Graphics g, Rectangle rect, PaintBox paints, bool pressed)
		{
			Point[] dark = new Point[] {	
				new Point(rect.Left,rect.Top),
				new Point(rect.Right,rect.Top),
				new Point(rect.Right-m_capheight,rect.Top+m_capheight),
				new Point(rect.Left+m_capheight,rect.Top+m_capheight),
				new Point(rect.Left+m_capheight,rect.Bottom-m_capheight),
				new Point(rect.Left,rect.Bottom),
			};

			Point[] light = new Point[] {
				new Point(rect.Left,rect.Bottom),
				new Point(rect.Left+m_capheight,rect.Bottom-m_capheight),
				new Point(rect.Right-m_capheight,rect.Bottom-m_capheight),
				new Point(rect.Right-m_capheight,rect.Top+m_capheight),
				new Point(rect.Right,rect.Top),
				new Point(rect.Right,rect.Bottom),
			};

			if(pressed)
			{
				g.FillPolygon(paints.Shadow.Brush, dark);
				g.FillPolygon(paints.Highlight.Brush, light);
			}
			else
			{
				g.FillPolygon(paints.Highlight.Brush, dark);
				g.FillPolygon(paints.Shadow.Brush, light);
			}

			g.DrawRectangle(paints.Shadow.Pen, rect);

			// The inner face is the cap shrunk by the bevel width on each side; macro playback
			// fills it with the Normal paint, regular playback with Highlight.
			rect.Inflate(-m_capheight,-m_capheight);
			if(this.PlaybackType == ActionBlock.EnumPlaybackType.PlayMacro)
			{
				g.FillRectangle(paints.Normal.Brush, rect);
			}		
			else
			{
				g.FillRectangle(paints.Highlight.Brush, rect);
			}		

			g.DrawRectangle(paints.Shadow.Pen, rect);
		}

		//////////////////////////////////////////////////////////////////

		void DrawAction_Mouse(Graphics g, Action action, Rectangle rect, bool selected)
		{
			if(this.SimpleMode && action.Value == 0 && action.Page == UsagePageButton)
				return;

			DrawHighlightBackground(g, rect, selected, m_focused);

			bool pressed = false;

			if(!this.SimpleMode)
			{
				if(action.Page == UsagePageButton)
					pressed = action.Value != 0;
			}

			Rectangle capRect, timeRect;

			GetRectangles(rect, out capRect, out timeRect);

			//	Draw the mouse button.
			DrawMouseRect(g, capRect, this.MousePaintBox, pressed);

			//	Draw the mouse icon or button label.
			DrawMouseIconOrName(g, capRect, action);

			//	Draw the mouse action time.
			if(this.ShowTime)
			{
				string t = FormatTime(action.Time + m_lasttime);

				if(selected && m_focused)
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.HighlightText, timeRect, StringFormat);
				}
				else
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.WindowText, timeRect, StringFormat);
				}
			}
		}

		void DrawMouseRect(Graphics g, Rectangle rect, PaintBox paints, bool pressed)
		{
			// A non-square area becomes a square of side rect.Height centred horizontally.
			// Example: Left 0, width 40, height 30 gives centre 20, radius 15, a square at x 5.
			if(rect.Height != rect.Width)
			{
				int center	= (rect.Left + rect.Right) / 2;
				int radius	= rect.Height / 2;

				rect = new Rectangle(center - radius, rect.Top, rect.Height, rect.Height);
			}
	
			if(pressed)
			{
				// Angles run clockwise from the x axis, so the pie from 135 degrees is the
				// upper-left half and the one from -45 the lower-right half.
				g.FillPie(paints.Shadow.Brush, rect, 135, 180);
				g.FillPie(paints.Highlight.Brush, rect, -45, 180);
			}
			else
			{
				g.FillPie(paints.Highlight.Brush, rect, 135, 180);
				g.FillPie(paints.Shadow.Brush, rect, -45, 180);
			}

			g.DrawEllipse(paints.Shadow.Pen, rect);

			rect.Inflate(-CapHeight, -CapHeight);
			if(this.PlaybackType == ActionBlock.EnumPlaybackType.PlayMacro)
			{
				g.FillEllipse(paints.Normal.Brush, rect);
			}		
			else
			{
				g.FillEllipse(paints.Highlight.Brush, rect);
			}		

			g.DrawEllipse(paints.Shadow.Pen, rect);
		}

		void DrawMouseIconOrName(Graphics g, Rectangle caprect, Action action)
		{
			if(action.Page == UsagePageButton)
			{
				uint index = action.Usage;
				g.DrawString(index.ToString(CultureInfo.CurrentCulture),this.NameFont,SystemBrushes.WindowText,caprect,StringFormat);
				return;
			}

			if(action.Page == UsagePageDesktop)
			{
				if(action.Usage == UsageWheel)
				{
					if(action.Value == 1)
					{
						DrawIconCentered(g, m_scrollup, caprect);
					}
					else if(action.Value == 0xFF)
					{
						DrawIconCentered(g, m_scrolldown, caprect);
					}
				}	
				else
				{
					// For desktop-page usages other than the wheel, Value packs an x and y step
					// that GetMouseDirection turns into one of nine directions.
					switch((MouseDirection)GetMouseDirection(action.Value))
					{
					case MouseDirection.Center:
						DrawIconCentered(g, m_center, caprect);
						break;
					case MouseDirection.North:
						DrawIconCentered(g, m_up, caprect);
						break;
					case MouseDirection.NorthEast:
						DrawIconCentered(g, m_upright, caprect);
						break;
					case MouseDirection.East:
						DrawIconCentered(g, m_right, caprect);
						break;
					case MouseDirection.SouthEast:
						DrawIconCentered(g, m_downright, caprect);
						break;
					case MouseDirection.South:
						DrawIconCentered(g, m_down, caprect);
						break;
					case MouseDirection.SouthWest:
						DrawIconCentered(g, m_downleft, caprect);
						break;
					case MouseDirection.West:
						DrawIconCentered(g, m_left, caprect);
						break;
					case MouseDirection.NorthWest:
						DrawIconCentered(g, m_upleft, caprect);
						break;
					}
				}
			}
		}

		//////////////////////////////////////////////////////////////////

		void DrawAction_HotKey(Graphics g, Action action, Rectangle rect, bool selected)
		{
			DrawHighlightBackground(g, rect, selected, m_focused);

			// The icon comes from the HotKeys entry for the action's usage; the time strip is laid
			// out as for keys and mice.
			Icon icon = HotKeys.GetHotKey(action.Usage).Icon;

			Rectangle capRect, timeRect;

			GetRectangles(rect, out capRect, out timeRect);

			//	Draw the hot key icon.
			DrawIconCentered(g, icon, capRect);

			//	Draw the hot key action time.
			if(this.ShowTime)
			{
				string t = FormatTime(action.Time + m_lasttime);

				if(selected && m_focused)
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.HighlightText, timeRect, StringFormat);
				}
				else
				{
					g.DrawString(t, this.TimeFont, SystemBrushes.WindowText, timeRect, StringFormat);
				}
			}
		}

		//////////////////////////////////////////////////////////////////

		static string FormatTime(uint time)
		{
			// Milliseconds shown as seconds with three decimals in the current culture: 1500
			// becomes 1.500.
			double d = time / 1000.0;
			return String.Format(CultureInfo.CurrentCulture, "{0:0.000}",d);
		}

		static void DrawIconCentered(Graphics g, Icon icon, Rectangle rect)
		{
			Rectangle	center;

			// Draws in the largest square that fits, centred along the longer side. Example: a 50
			// by 30 area gives a 30 by 30 square 10 pixels in from the left.
			if(rect.Width > rect.Height)
			{
				float w = (rect.Width - rect.Height)/2;
				center = new Rectangle(rect.Left + (int)Math.Round(w), rect.Top, rect.Height,rect.Height);
			}
			else if(rect.Height > rect.Width)
			{
				float h = (rect.Height - rect.Width)/2;

				center = new Rectangle(rect.Left, rect.Top + (int)Math.Round(h), rect.Width,rect.Width);
			}
			else
				center = rect;

			g.DrawIcon(icon, center);
		}

		enum MouseDirection
		{
			Center, North, NorthEast, East, SouthEast, South, SouthWest, West, NorthWest
		}

		/// <summary>
		/// The low byte is read as a signed x step and the next byte as a signed y step, with
		/// positive y pointing down; only their signs matter. Example: 0x01FF gives x -1, y 1, so
		/// SouthWest.
		/// </summary>
		static int GetMouseDirection(uint value)
		{
			int x = (sbyte)(value & 0x00FF);
			int y = (sbyte)((value & 0xFF00) >> 8);

			if(x > 0)
			{
				if(y > 0) return (int)MouseDirection.SouthEast;
				if(y < 0) return (int)MouseDirection.NorthEast;
				return (int)MouseDirection.East;
			}

			if(x < 0)
			{
				if(y > 0) return (int)MouseDirection.SouthWest;
				if(y < 0) return (int)MouseDirection.NorthWest;
				return (int)MouseDirection.West;
			}

			if(y > 0) return (int)MouseDirection.South;
			if(y < 0) return (int)MouseDirection.North;
			return (int)MouseDirection.Center;
		}

		//////////////////////////////////////////////////////////////////

		void GetRectangles(Rectangle rect, out Rectangle cap, out Rectangle time)
		{
			if(this.ShowTime)
			{
				// The strip height comes from the fixed sample string, so all tiles split alike.
				// Example: an 80 pixel tile with a 14 pixel strip leaves a 66 pixel cap, which a
				// margin of 2 trims to 62.
				Size size = TextRenderer.MeasureText(s_fontsizestring, this.TimeFont);

				cap = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height - size.Height);
				time = new Rectangle(rect.Left, rect.Bottom - size.Height, rect.Width, size.Height);
			}
			else
			{
				cap = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
				time = new Rectangle();
			}

			//	Apply any margin		
			cap.Inflate(-this.Margin, -this.Margin);
		}

		//////////////////////////////////////////////////////////////////

		static void DrawHighlightBackground(Graphics g, Rectangle rect, bool selected, bool focused)
		{
			if(selected)
			{
				if(focused)
				{
					g.FillRectangle(SystemBrushes.Highlight, rect);
				}
				else
				{
					g.FillRectangle(SystemBrushes.ButtonFace, rect);
				}
			}
		}
	}
}
