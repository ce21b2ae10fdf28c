/*
 * Looks up command names by Guid, and measures and draws command items and their times using a
 * name font and a smaller time font, both built from the system default font family. The
 * constructor sets FontSize to 10, which creates both fonts before any measuring or drawing.
 * RestartDrawing records whether the list has focus, and DrawItem reads that flag to choose the
 * selection fill. Times are uint values divided by 1000 and shown with three decimals.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BraveRia.Schema.SD;

using Node = BraveRia.Base;


namespace AldeRia
{
    sealed class CommandArtist
    {
        /// <summary>
        /// Scans the list in order and returns the Name of the first CommandAction whose Guid
        /// matches; entries that are not CommandAction are skipped, and donothing is returned for
        /// an empty list or no match.
        /// </summary>
        public static string GetCommandName(Guid command, CommandList commands, string donothing)
        {
            foreach (Node actionNode in commands)
            {
                CommandAction action = actionNode as CommandAction;
                if (null != action)
                {
                    if (action.Guid == command)
                    {
                        return action.Name;
                    }
                }
            }

            return donothing;
        }

        public CommandArtist()
        {
            FontSize = 10;
            Margin = 4;
        }

        public  int      FontSize
        {
            set
            {
                m_fontsize = value;
                // If creating a font throws, the exception is swallowed and the previous fonts
                // stay in place (null on the first set), while m_fontsize already holds the new
                // size.
                try
                {
                    m_namefont = new Font(SystemFonts.DefaultFont.FontFamily, (float)m_fontsize);
                    // The time font is 90 percent of the name size, so a FontSize of 10 gives 9.
                    m_timefont = new Font(SystemFonts.DefaultFont.FontFamily, m_fontsize * 0.9f);
                }
                catch (Exception)
                {
                }
            }
        }

        public Font      TimeFont
        {
            get
            {
                return m_timefont;
            }
        }

        public Font      NameFont
        {
            get
            {
                return m_namefont;
            }
        }

        public int       Margin
        {
            get
            {
                return m_margin;
            }
            set
            {
                m_margin = value;
            }
        }



        /// <summary>
        /// Every caller gets the same static instance, and its alignment is reset to centered on
        /// each read.
        /// </summary>
        public static StringFormat StringFormat
        {
            get
            {
                s_fmt.Alignment = StringAlignment.Center;
                s_fmt.LineAlignment = StringAlignment.Center;
                return s_fmt;
            }
        }



        public void RestartDrawing(bool focused)
        {
            m_focus = focused;
        }

        /// <summary>
        /// Width is the text plus four margins, while height is passed through unchanged; for
        /// example, 50-pixel text with Margin 4 gives 66, and DrawItem's inset of 4 on each side
        /// leaves 58 for the framed name.
        /// </summary>
        public Rectangle MeasureItem(string name, int height)
        {
            Size textSized = TextRenderer.MeasureText(name, NameFont);
            return new Rectangle(0, 0, textSized.Width + (4 * Margin), height);
        }

        public Rectangle MeasureTime(uint time, int height)
        {
            // Uses only two margins because DrawTime draws no inset frame.
            Size textSized = TextRenderer.MeasureText(FormatTime(time), TimeFont);
            return new Rectangle(0, 0, textSized.Width + (2 * Margin), height);
        }

        public void DrawItem(Graphics graphics, string name, Rectangle rectangle, bool selected)
        {
            // The selected fill depends on the focus flag from the last RestartDrawing call:
            // highlight when focused, button face otherwise.
            if (selected)
            {
                if (m_focus)
                {
                    graphics.FillRectangle(SystemBrushes.Highlight, rectangle);
                }
                else
                {
                    graphics.FillRectangle(SystemBrushes.ButtonFace, rectangle);
                }
            }

            // The inset is applied after the fill so the frame sits inside the selection area;
            // Rectangle is a struct, so the caller's value is unchanged.
            rectangle.Inflate(-Margin, -Margin);
            graphics.DrawRectangle(SystemPens.WindowFrame, rectangle);
            graphics.DrawString(name, NameFont, SystemBrushes.WindowText, rectangle, StringFormat);
        }

        public void DrawTime(Graphics graphics, uint time, Rectangle rectangle, bool selected)
        {
            if (selected)
            {
                graphics.FillRectangle(SystemBrushes.Highlight, rectangle);
                graphics.DrawString(FormatTime(time), TimeFont, SystemBrushes.HighlightText, rectangle, StringFormat);
            }
            else
            {
                graphics.DrawString(FormatTime(time), TimeFont, SystemBrushes.WindowText, rectangle, StringFormat);
            }
        }



        static string FormatTime(uint time)
        {
            // For example, 1500 becomes 1.500, or 1,500 in cultures that use a comma as the
            // decimal separator.
            double time_in_seconds = (double)time / 1000.0;
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.000}", time_in_seconds);
        }



        bool     m_focus;
        Font     m_namefont;
        Font     m_timefont;

        int      m_fontsize;
        int      m_margin;

        static StringFormat s_fmt = new StringFormat(StringFormatFlags.NoClip);
    }
}
