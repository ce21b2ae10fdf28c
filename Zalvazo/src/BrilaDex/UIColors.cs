/*
 * Holds one process-wide palette of GDI+ brushes, pens and colours for drawing cells, headers,
 * shift buttons and toolbar parts. Most static getters call EnsureInitialized, which on first use
 * runs UpdateColors and so UpdateColorsNone, deriving the palette from the current system colours.
 * UpdateColorsCyborg instead fills the same fields from a fixed colour set. Either update replaces
 * every brush and then sets the shared updated flag. A few getters (CellHeaderColor,
 * ToolStripLight, ToolStripDark, CellFrame) read their fields directly and hold default Color
 * values until some update has run.
 */
using System.Drawing;

namespace BrilaDex
{
	public class UIColors
	{
		/// <summary>
		/// Lock object guarding creation of the single instance in the instance getter.
		/// </summary>
		private static readonly object padlock = new object();
		private static UIColors m_colors;
		/// <summary>
		/// Set to true at the end of both update methods; while it is false, each initializing
		/// getter triggers a rebuild from system colours.
		/// </summary>
		private static bool s_ColorsUpdated = false;
		/// <summary>
		/// True when the system window colour is near pure white; it is decided in UpdateColorsNone
		/// and read when setting the blue blend alpha in both update methods.
		/// </summary>
		private static bool s_inverted = false;
		private static Brush s_CellLightBrush = null;
		private static Pen s_CellLightPen = null;
		private static SolidBrush s_WindowBlendBrush = null;
		private static SolidBrush s_WindowBlendBrushLess = null;
		private static SolidBrush s_CellLightBlendBrush = null;
		private static SolidBrush s_CellLightBlendBrushLess = null;
		private static SolidBrush s_CellBlueBlend = null;
		private static SolidBrush s_CellHighlight = null;
		private static SolidBrush s_BandHighlight = null;
		private static SolidBrush s_ShiftButton = null;
		private static SolidBrush s_ShiftButtonHot = null;
		private static SolidBrush s_CellHeader = null;
		private static SolidBrush s_CellGroup = null;
		private static SolidBrush s_CellBackground = null;
		private static Color s_colorCellHeader;
		private static Color m_buttonLight;
		private static Color m_buttonDarkDark;
		private static Color m_buttonLightLight;
		private static Color m_buttonDark;
		private static System.Drawing.Pen m_buttonBorder;
		private static System.Drawing.SolidBrush m_buttonHighlight;
		private static Color m_toolStripLight;
		private static Color m_toolStripDark;
		private static Color m_cellFrame;

		/// <summary>
		/// Creates the instance lazily under padlock, so concurrent first callers get the same
		/// object.
		/// </summary>
		public static UIColors instance
		{
		  get
		  {
			lock (padlock) {
			  if (m_colors == null) {
				m_colors = new UIColors();
			  }
			  return m_colors;
			}
		  }
		}

		/// <summary>
		/// Runs only the default system-colour update; a palette set by UpdateColorsCyborg also
		/// sets the flag, so it is not overwritten here.
		/// </summary>
		private static void EnsureInitialized()
		{
			if (!s_ColorsUpdated)
			{
				instance.UpdateColors();
			}
		}

		public void UpdateColors()
		{
			UpdateColorsNone();
		}

		/// <summary>
		/// Fills every palette field from fixed named colours instead of system colours, following
		/// the same derivation steps as UpdateColorsNone.
		/// </summary>
		public static void UpdateColorsCyborg()
		{
			Color colorCellFrame = Color.Black;
			Color colorCellBackground = Color.BlanchedAlmond;
			Color colorCellTint = Color.BlanchedAlmond;
			Color colorCellHighlight = Color.Green;
			Color colorBandHighlight = Color.Green;
			Color colorShiftButton = Color.Red;
			Color colorShiftButtonHot = Color.Red;

			m_cellFrame = Color.Black;
			m_buttonLight = Color.LightGreen;
			m_buttonDark = Color.DarkGreen;
			// Same RGB as m_buttonLight at alpha 90 of 255, about 35% opaque.
			m_buttonLightLight = Color.FromArgb(90, m_buttonLight.R, m_buttonLight.G, m_buttonLight.B);
			m_buttonDarkDark = Color.Black;
			m_buttonBorder = Pens.Black;
			m_buttonHighlight = new SolidBrush(Color.FromArgb(90, m_buttonLight.R, m_buttonLight.G, m_buttonLight.B));
			m_toolStripLight = Color.LightGreen;
			m_toolStripDark = Color.DarkGreen;


			RGBHSL.HSL hsl = RGBHSL.RGB_to_HSL(colorCellHighlight);
			Color cellLight = colorCellHighlight;

			// Header tint moves each channel 30 away from the edge it is near, picking the
			// direction from colorCellTint itself while applying it to colorCellTint.
			// BlanchedAlmond (255,235,205) becomes (225,205,175) on a typical light control
			// colour.
			Color cellHeaderColor= Color.FromArgb(
				(colorCellTint.R > 30) ? colorCellTint.R - 30 : colorCellTint.R + 30,
				(colorCellTint.G > 30) ? colorCellTint.G - 30 : colorCellTint.G + 30,
				(colorCellTint.B > 30) ? colorCellTint.B - 30 : colorCellTint.B + 30);

			// Group colour steps each header channel a further 20 from its nearer edge; with the
			// header example above, (225,205,175) becomes (205,185,155).
			Color cellGroupColor = Color.FromArgb(
				(cellHeaderColor.R > 20) ? cellHeaderColor.R - 20 : cellHeaderColor.R + 20,
				(cellHeaderColor.G > 20) ? cellHeaderColor.G - 20 : cellHeaderColor.G + 20,
				(cellHeaderColor.B > 20) ? cellHeaderColor.B - 20 : cellHeaderColor.B + 20);

			s_colorCellHeader = cellHeaderColor;

			// Each old brush is disposed before its replacement, so a reference obtained before
			// this call points at a disposed object afterwards; callers should re-read the
			// properties after an update.
			s_CellLightBrush?.Dispose();
			s_CellLightBrush = new SolidBrush(cellLight);

			s_CellLightPen?.Dispose();
			s_CellLightPen = new Pen(s_CellLightBrush);

			s_CellBackground?.Dispose();
			s_CellBackground = new SolidBrush(colorCellBackground);

			s_WindowBlendBrush?.Dispose();
			s_WindowBlendBrush = new SolidBrush(Color.FromArgb(200, colorCellBackground.R, colorCellBackground.G, colorCellBackground.B));

			s_WindowBlendBrushLess?.Dispose();
			s_WindowBlendBrushLess = new SolidBrush(Color.FromArgb(90, colorCellBackground.R, colorCellBackground.G, colorCellBackground.B));

			s_CellLightBlendBrush?.Dispose();
			s_CellLightBlendBrush = new SolidBrush(Color.FromArgb(200, cellLight.R, cellLight.G, cellLight.B));

			s_CellLightBlendBrushLess?.Dispose();
			s_CellLightBlendBrushLess = new SolidBrush(Color.FromArgb(90, cellLight.R, cellLight.G, cellLight.B));

			s_CellBlueBlend?.Dispose();
			// This method does not set s_inverted, so the alpha here follows the value left by the
			// last UpdateColorsNone run, false if none has run.
			s_CellBlueBlend = new SolidBrush(Color.FromArgb(s_inverted ? 40 : 255, colorShiftButton.R, colorShiftButton.G, colorShiftButton.B));

			s_CellHighlight?.Dispose();
			s_CellHighlight = new SolidBrush(Color.FromArgb(100, colorCellFrame.R, colorCellFrame.G, colorCellFrame.B));

			s_BandHighlight?.Dispose();
			s_BandHighlight = new SolidBrush(Color.FromArgb(60, colorBandHighlight.R, colorBandHighlight.G, colorBandHighlight.B));

			s_CellHeader?.Dispose();
			s_CellHeader = new SolidBrush(cellHeaderColor);

			s_CellGroup?.Dispose();
			s_CellGroup = new SolidBrush(cellGroupColor);

			s_ShiftButton?.Dispose();

			// Flattens layered fills into one opaque colour: the control colour, then the blend
			// brush, then the light blend at alpha 90, read back with GetPixel.
			using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					using (Brush brush = new SolidBrush(colorShiftButton))
					{
						Rectangle rect = new Rectangle(0, 0, 1, 1);
						graphics.FillRectangle(SystemBrushes.Control, rect);
						graphics.FillRectangle(s_CellBlueBlend, rect);
						graphics.FillRectangle(s_CellLightBlendBrushLess, rect);
						s_ShiftButton = new SolidBrush(bmp.GetPixel(0, 0));
					}
				}
			}

			s_ShiftButtonHot?.Dispose();
			// Hot variant repeats the flattening without the light layer, so when s_inverted is
			// false it is exactly the opaque shift button colour.
			using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					using (Brush brush = new SolidBrush(colorShiftButtonHot))
					{
						Rectangle rect = new Rectangle(0, 0, 1, 1);
						graphics.FillRectangle(SystemBrushes.Control, rect);
						graphics.FillRectangle(s_CellBlueBlend, rect);
						s_ShiftButtonHot = new SolidBrush(bmp.GetPixel(0, 0));
					}
				}
			}

			s_ColorsUpdated = true;
		}

		public static void UpdateColorsNone()
		{
			// Get a desaturated background color.  Check for pure white to make monochrome dithering ok
			RGBHSL.HSL hsl = RGBHSL.RGB_to_HSL(SystemColors.Window);
			// Lightness above 0.99 means the window colour is effectively white; the palette then
			// takes the control colour's HSL with lightness fixed at 0.983. Otherwise the window
			// lightness is scaled, e.g. 0.80 becomes 0.7864.
			if (hsl.L > 0.99)
			{
				hsl = RGBHSL.RGB_to_HSL(SystemColors.Control);
				hsl.L = 0.983;
				s_inverted = true;
			}
			else
			{
				hsl.L *= 0.983;
				s_inverted = false;
			}
			Color cellLight = RGBHSL.HSL_to_RGB(hsl);

			Color cellHighlight = SystemColors.Highlight;
			Color cellBackground = SystemColors.Window;

			// Moves each control channel 30 toward the middle: above 30 it drops by 30, otherwise
			// it rises by 30, so results stay within 0 to 255. A control colour of (240,240,240)
			// gives (210,210,210), and a channel of 10 becomes 40.
			Color cellHeaderColor = Color.FromArgb(
				(SystemColors.Control.R > 30)? SystemColors.Control.R - 30: SystemColors.Control.R + 30,
				(SystemColors.Control.G > 30) ? SystemColors.Control.G - 30 : SystemColors.Control.G + 30,
				(SystemColors.Control.B > 30) ? SystemColors.Control.B - 30 : SystemColors.Control.B + 30);

			// Steps each header channel another 20 the same way; (210,210,210) becomes
			// (190,190,190).
			Color cellGroupColor = Color.FromArgb(
				(cellHeaderColor.R > 20) ? cellHeaderColor.R - 20 : cellHeaderColor.R + 20,
				(cellHeaderColor.G > 20) ? cellHeaderColor.G - 20 : cellHeaderColor.G + 20,
				(cellHeaderColor.B > 20) ? cellHeaderColor.B - 20 : cellHeaderColor.B + 20);

			s_colorCellHeader = cellHeaderColor;

			s_CellLightBrush?.Dispose();
			s_CellLightBrush = new SolidBrush(cellLight);

			s_CellLightPen?.Dispose();
			s_CellLightPen = new Pen(s_CellLightBrush);

			s_CellBackground?.Dispose();
			s_CellBackground = new SolidBrush(cellBackground);

			s_WindowBlendBrush?.Dispose();
			s_WindowBlendBrush = new SolidBrush(Color.FromArgb(200, cellBackground.R, cellBackground.G, cellBackground.B));

			s_WindowBlendBrushLess?.Dispose();
			s_WindowBlendBrushLess = new SolidBrush(Color.FromArgb(90, cellBackground.R, cellBackground.G, cellBackground.B));

			s_CellLightBlendBrush?.Dispose();
			s_CellLightBlendBrush = new SolidBrush(Color.FromArgb(200, cellLight.R, cellLight.G, cellLight.B));

			s_CellLightBlendBrushLess?.Dispose();
			s_CellLightBlendBrushLess = new SolidBrush(Color.FromArgb(90, cellLight.R, cellLight.G, cellLight.B));

			s_CellBlueBlend?.Dispose();
			// Opaque blue normally; only about 16% opaque (alpha 40) when the window colour is
			// near white.
			s_CellBlueBlend = new SolidBrush(Color.FromArgb(s_inverted ? 40 : 255, Color.Blue.R, Color.Blue.G, Color.Blue.B));

			s_CellHighlight?.Dispose();
			s_CellHighlight = new SolidBrush(Color.FromArgb(100, cellHighlight.R, cellHighlight.G, cellHighlight.B));

			s_BandHighlight?.Dispose();
			s_BandHighlight = new SolidBrush(Color.FromArgb(60, Color.Green.R, Color.Green.G, Color.Green.B));

			s_CellHeader?.Dispose();
			s_CellHeader = new SolidBrush(cellHeaderColor);

			s_CellGroup?.Dispose();
			s_CellGroup = new SolidBrush(cellGroupColor);

			s_ShiftButton?.Dispose();

			// Composes the shift button colour on a 1x1 bitmap: control colour, then the blue
			// blend, then cellLight at alpha 90, read back as one opaque pixel. When not inverted
			// the blue fully covers the control colour, so a cellLight of (240,240,240) gives
			// roughly (85,85,250).
			using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					using (Brush brush = new SolidBrush(Color.Blue))
					{
						Rectangle rect = new Rectangle(0, 0, 1, 1);
						graphics.FillRectangle(SystemBrushes.Control, rect);
						graphics.FillRectangle(s_CellBlueBlend, rect);
						graphics.FillRectangle(s_CellLightBlendBrushLess, rect);
						s_ShiftButton = new SolidBrush(bmp.GetPixel(0, 0));
					}
				}
			}

			s_ShiftButtonHot?.Dispose();
			// Same composition without the light layer; when not inverted this yields pure blue
			// (0,0,255).
			using (Bitmap bmp = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				using (Graphics graphics = Graphics.FromImage(bmp))
				{
					using (Brush brush = new SolidBrush(Color.Blue))
					{
						Rectangle rect = new Rectangle(0, 0, 1, 1);
						graphics.FillRectangle(SystemBrushes.Control, rect);
						graphics.FillRectangle(s_CellBlueBlend, rect);
						s_ShiftButtonHot = new SolidBrush(bmp.GetPixel(0, 0));
					}
				}
			}

			// Fixed greys, independent of system colours, feed the button, tool strip and frame
			// colours below.
			Color buttonLightLight = Color.FromArgb(180, 180, 180);
			Color buttonLight = Color.FromArgb(250, 250, 250);
			Color buttonDarkDark = Color.FromArgb(120, 120, 120);
			Color buttonDark = Color.FromArgb(60, 60, 60);

			m_buttonLight = buttonLightLight;
			m_buttonDark = buttonDark;
			m_buttonLightLight = buttonLight;
			m_buttonDarkDark = buttonDark;
			m_buttonBorder = new Pen(new SolidBrush(buttonLightLight));
			// ButtonHighlight is the same object as CellLightBlendBrushLess, so disposing that
			// brush in the next update also disposes the one handed out here.
			m_buttonHighlight = s_CellLightBlendBrushLess;

			Color toolStripLight = buttonLight;
			Color toolStripDark = buttonDarkDark;

			m_toolStripLight = toolStripLight;
			m_toolStripDark = toolStripDark;
			m_cellFrame = buttonLightLight;

			s_ColorsUpdated = true;
		}

		/// <summary>
		/// Reading this property builds the palette on first use, since s_inverted is only decided
		/// inside an update.
		/// </summary>
		public static bool Inverted
		{
			get
			{
				EnsureInitialized();
				return s_inverted;
			}
		}

		public static Brush CellLightBrush
		{
			get
			{
				EnsureInitialized();
				return s_CellLightBrush;
			}
		}

		public static Pen CellLightPen
		{
			get
			{
				EnsureInitialized();
				return s_CellLightPen;
			}
		}

		public static Brush WindowBlendBrush
		{
			get
			{
				EnsureInitialized();
				return s_WindowBlendBrush;
			}
		}

		public static Brush WindowBlendBrushLess
		{
			get
			{
				EnsureInitialized();
				return s_WindowBlendBrushLess;
			}
		}

		public static Brush CellLightBlendBrush
		{
			get
			{
				EnsureInitialized();
				return s_CellLightBlendBrush;
			}
		}

		public static Brush CellLightBlendBrushLess
		{
			get
			{
				EnsureInitialized();
				return s_CellLightBlendBrushLess;
			}
		}

		public static SolidBrush CellBlueBlend
		{
			get
			{
				EnsureInitialized();
				return s_CellBlueBlend;
			}
		}

		public static SolidBrush CellHighlight
		{
			get
			{
				EnsureInitialized();
				return s_CellHighlight;
			}
		}

		public static SolidBrush BandHighlight
		{
			get
			{
				EnsureInitialized();
				return s_BandHighlight;
			}
		}

		public static SolidBrush ShiftButton
		{
			get
			{
				EnsureInitialized();
				return s_ShiftButton;
			}
		}

		public static SolidBrush ShiftButtonHot
		{
			get
			{
				EnsureInitialized();
				return s_ShiftButtonHot;
			}
		}

		public static SolidBrush CellHeader
		{
			get
			{
				EnsureInitialized();
				return s_CellHeader;
			}
		}

		public static SolidBrush CellGroup
		{
			get
			{
				EnsureInitialized();
				return s_CellGroup;
			}
		}

		public static SolidBrush CellBackground
		{
			get
			{
				EnsureInitialized();
				return s_CellBackground;
			}
		}

		public static Color CellHeaderColor
		{
			get
			{
				return s_colorCellHeader;
			}
		}

		public static Color ButtonLight
		{
			get
			{
				EnsureInitialized();
				return m_buttonLight;
			}
		}

		public static Color ButtonDarkDark
		{
			get
			{
				EnsureInitialized();
				return m_buttonDarkDark;
			}
		}

		public static Color ButtonLightLight
		{
			get
			{
				EnsureInitialized();
				return m_buttonLightLight;
			}
		}

		public static Color ButtonDark
		{
			get
			{
				EnsureInitialized();
				return m_buttonDark;
			}
		}

		public static Pen ButtonBorder
		{
			get
			{
				EnsureInitialized();
				return m_buttonBorder;
			}
		}

		public static Brush ButtonHighlight
		{
			get
			{
				EnsureInitialized();
				return m_buttonHighlight;
			}
		}

		public static Color ToolStripLight
		{
			get
			{
				return m_toolStripLight;
			}
		}

		public static Color ToolStripDark
		{
			get
			{
				return m_toolStripDark;
			}
		}

		public static Color CellFrame
		{
			get
			{
				return m_cellFrame;
			}
		}
	}
}
