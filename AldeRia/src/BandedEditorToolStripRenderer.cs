/*
 * Paints tool strip backgrounds with a cached vertical gradient between two UI colours, built on
 * the first paint. Strips that have a connected area get a flat control-colour fill and a dark
 * outline instead.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace AldeRia
{
	class BandedEditorToolStripRenderer : ToolStripSystemRenderer
	{
        static StringFormat style;
        Brush backgroundBrush;


        static BandedEditorToolStripRenderer()
        {
            style = new StringFormat();
			style.Alignment = StringAlignment.Center;
			style.LineAlignment = StringAlignment.Center;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
 			base.OnRenderToolStripBackground(e);
			if (backgroundBrush == null)
			{
                // The brush is built once from the first client rectangle it sees, and the 270
                // degree angle makes the blend run vertically.
                backgroundBrush = new LinearGradientBrush(e.ToolStrip.ClientRectangle, BrilaDex.UIColors.ToolStripLight, BrilaDex.UIColors.ToolStripDark, 270, true);
        	}
            // A connected strip gets the flat system control colour. The gradient brush is swapped
            // out only for this fill and then put back.
            if(e.ConnectedArea != Rectangle.Empty)
            {
                Brush tmp = null;
                tmp = backgroundBrush;
                backgroundBrush = SystemBrushes.Control;
                e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
                backgroundBrush = tmp;
            }
            else
            {
                e.Graphics.FillRectangle(backgroundBrush, e.AffectedBounds);
            }
        }
 
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if(e.ConnectedArea != Rectangle.Empty)
            {
                // One is taken off the width and height so the outline's right and bottom edges
                // fall inside the affected bounds.
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, e.AffectedBounds.X, e.AffectedBounds.Y, e.AffectedBounds.Width-1, e.AffectedBounds.Height-1);
            }
        }

    }//Class
}//Namespace
