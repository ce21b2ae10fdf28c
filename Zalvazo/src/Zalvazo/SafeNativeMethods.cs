using System;
using System.Runtime.InteropServices;

namespace Zalvazo
{
    /// <summary>
    /// user32 functions the profiler menus call.
    /// </summary>
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Brings the window of an already running editor to the front.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
