/*
 * A context menu coloured from UIColors that selects items through keyboard handling: wheel turns
 * step the highlight with Up or Down, and a left click activates it with Enter.
 */
using System.Windows.Forms;
using BrilaDex;

namespace Zalvazo.Menu
{
    public class ColouredMenuStrip : ContextMenuStrip
    {
        private MouseEventArgs last_meaArgs;

        public ColouredMenuStrip()
        {
            BackColor = UIColors.CellBackground.Color;
            ForeColor = System.Drawing.Color.Black;
        }

        public ColouredMenuStrip(System.ComponentModel.IContainer container)
            : base(container)
        {
            BackColor = UIColors.CellBackground.Color;
            ForeColor = System.Drawing.Color.Black;
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // Takes focus on entry so the wheel input handled below reaches this strip.
            Focus();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // A delta of zero falls through to Down, like any backward turn.
            if (e.Delta > 0) //wheel forward
                ProcessDialogKey(Keys.Up);
            else
                ProcessDialogKey(Keys.Down);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Only left clicks become Enter, and the base click handler is never called.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && e.Clicks > 0)
                ProcessDialogKey(Keys.Enter);
        }

        /// <summary>
        /// Left empty so the base mouse-up does not act on an item as well as the Enter given on
        /// click.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mea)
        {
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            // Drops a move reported at the same point as the last one; the first move always
            // passes because the stored args start null.
            if (last_meaArgs != null && last_meaArgs.Location == mea.Location) return;
            last_meaArgs = mea;
            base.OnMouseMove(mea);
        }
    }
}
