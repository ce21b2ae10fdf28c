/*
 * Declares P/Invoke entry points into TorvavoInput.dll for setup, teardown, keyboard and mouse
 * polling, plus fixed-size structs that receive the state buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace AldeRia
{
    static class Native
    {
        /// <summary>
        /// Every TorvavoInput call returns an int status; compare it with this value to detect success.
        /// </summary>
        internal const int S_OK = 0;

        [DllImport("TorvavoInput.dll")]
        internal static extern int TorvavoInput_Initialize(IntPtr hwnd);

        [DllImport("TorvavoInput.dll")]
        internal static extern int TorvavoInput_Deinitialize();

        [DllImport("TorvavoInput.dll")]
        internal static extern int TorvavoInput_GetKeyboardState(out TorvavoKeyboardKeys keys);

        [DllImport("TorvavoInput.dll")]
        internal static extern int TorvavoInput_GetMouseState(out int x, out int y, out int z, out TorvavoMouseButtons btns);

        [DllImport("TorvavoInput.dll")]
        internal static extern int TorvavoInput_ReacquireKeyboard();

        internal struct TorvavoKeyboardKeys
        {
            /// <summary>
            /// Marshaled inline as exactly 256 bytes, so the native struct must hold a 256-byte
            /// array here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public byte[] keys;
        };

        internal struct TorvavoMouseButtons
        {
            /// <summary>
            /// Marshaled inline as exactly 8 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] buttons;
        };
    }
}
