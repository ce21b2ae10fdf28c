/*
 * Draws the header row of a cell group and makes the whole row one hit region, with token 0 and an
 * arrow cursor. It paints the template name on the group background, inset from the row edges.
 * BackgroundBrush exposes the protected background brush so that CellGroup can reuse it for its
 * own fill and right-hand strip.
 */
using System.Drawing;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Zalvazo.Devices;

namespace Zalvazo.ViewData
{
    public class CellControlCollectionHeader : CellBase
    {
        public override bool HitTest(Rectangle rectangle, IHitTestCells hitTestCells)
        {
            return hitTestCells.HitTestRectangle(rectangle, this, rectangle, 0, Cursors.Arrow);
        }

        protected override void PaintHot(Graphics graphics, Rectangle rectangle, bool hot, bool hotButton)
        {
            Rectangle fullRectangle = rectangle;



            graphics.FillRectangle(CellBackground, rectangle);

            // Hidevice
            rectangle.Y = rectangle.Top + 2 - 1;
            rectangle.X += 2;
            rectangle.Height = EditHeight;
            rectangle.Width -= 4;

            // Get the name
            string deviceName = TemplateName;
            DrawString(graphics, rectangle, deviceName);

            // The highlight covers the whole row, not just the inset text area, so fullRectangle
            // is captured before the insets are applied.
            if (Highlighted)
            {
                HighlightRectangle(graphics, fullRectangle);
            }
        }

        protected override Brush CellBackground
        {
            get { return BrilaDex.UIColors.CellGroup; }
        }


        #region Constructor
        public CellControlCollectionHeader()
        {
        }
        #endregion

        public Brush BackgroundBrush
        {
            get
            {
                return CellBackground;
            }
        }

    }
}
