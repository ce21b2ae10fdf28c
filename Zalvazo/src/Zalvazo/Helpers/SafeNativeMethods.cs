using System;
using System.Runtime.InteropServices;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// gdi32 functions the image helpers call.
    /// </summary>
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Frees a GDI object, such as the HBITMAP from Bitmap.GetHbitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DeleteObject(IntPtr hObject);
    }
}
