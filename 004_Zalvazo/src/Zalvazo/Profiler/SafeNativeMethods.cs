using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Zalvazo
{
    /// <summary>
    /// user32 calls of both profiler tray UIs.
    /// </summary>
    internal static class SafeNativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}

namespace Zalvazo.Profiler.Plugins.SafeNativeMethods
{
    /// <summary>
    /// user32 calls of both profile linkers.
    /// </summary>
    internal static class ProfileLinker
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// The process owning the window in front, or null when there is none.
        /// </summary>
        internal static Process GetProcessOfForegroundWindow()
        {
            uint processId;
            IntPtr window = GetForegroundWindow();
            if (window == IntPtr.Zero || GetWindowThreadProcessId(window, out processId) == 0)
            {
                return null;
            }
            try
            {
                return Process.GetProcessById((int)processId);
            }
            catch (ArgumentException)
            {
                // The process has already exited.
                return null;
            }
        }
    }
}
