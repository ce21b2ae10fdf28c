using System.Runtime.InteropServices;

namespace PInvoke
{
    /// <summary>
    /// The Win32 RECT structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public static readonly RECT Empty = new RECT();
    }
}
