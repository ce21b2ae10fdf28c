/*
 * Event arguments carrying drag-and-drop state: an optional drag image and whether the drag is
 * still running.
 */
using System;
using System.Windows.Media;

namespace Zalvazo.ProfileControl
{
    // store the action of being dragged
    public class DragDropEventArgs : EventArgs
    {
        // constructors
        public DragDropEventArgs(ImageSource image)
        {
            this.Image = image;
            this.Running = true;
        }

        /// <summary>
        /// Image stays null here; only Running is set.
        /// </summary>
        public DragDropEventArgs(bool running)
        {
            this.Running = running;
        }

        // getters and setters

        public ImageSource Image { get; private set; }

        public bool Running { get; private set; }

    }
}
