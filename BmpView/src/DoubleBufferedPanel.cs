/*
 * A panel with double buffering switched on when it is constructed.
 */
using System.Windows.Forms;

namespace BmpView
{
    class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
