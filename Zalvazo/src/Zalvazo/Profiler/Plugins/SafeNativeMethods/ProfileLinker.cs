using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Zalvazo.Profiler.Plugins.SafeNativeMethods
{
    /// <summary>
    /// user32 functions the profile linkers poll the program in front with.
    /// </summary>
    internal static class ProfileLinker
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        /// <summary>
        /// The process owning the foreground window; null when there is none or it has ended.
        /// The caller disposes it.
        /// </summary>
        internal static Process GetProcessOfForegroundWindow()
        {
            IntPtr window = GetForegroundWindow();
            uint processId;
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
                return null;
            }
        }
    }
}
