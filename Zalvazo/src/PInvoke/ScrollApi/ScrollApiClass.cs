using System;
using System.Windows.Forms;

namespace PInvoke.ScrollApi
{
    /// <summary>
    /// Reads scroll bar positions of a window.
    /// </summary>
    public static class ScrollApiClass
    {
        /// <summary>
        /// The position of the window's horizontal scroll bar.
        /// </summary>
        public static int HScrollPos(IntPtr handle)
        {
            return new SCROLLINFO(handle, ScrollOrientation.HorizontalScroll).nPos;
        }
    }
}
