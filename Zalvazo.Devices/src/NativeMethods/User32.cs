using System;
using System.Runtime.InteropServices;

namespace Zalvazo.Devices.NativeMethods
{
    /// <summary>
    /// P/Invoke declarations for the user32 device notifications (WM_DEVICECHANGE).
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// WM_DEVICECHANGE carries one of the DBT_ values below in wParam and, for these events, a
        /// DEV_BROADCAST_ header in lParam.
        /// </summary>
        internal const int WM_DEVICECHANGE = 0x0219;
        internal const int DBT_DEVICEARRIVAL = 0x8000;
        internal const int DBT_DEVICEQUERYREMOVE = 0x8001;
        internal const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        internal const int DBT_DEVTYP_DEVICEINTERFACE = 0x0005;
        internal const int DBT_DEVTYP_HANDLE = 0x0006;
        /// <summary>
        /// With this flag the recipient is a window handle that receives WM_DEVICECHANGE.
        /// </summary>
        internal const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x0000;

        /// <summary>
        /// Read this header first. DeviceType decides which of the larger structs lParam points to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct DEV_BROADCAST_HDR
        {
            internal int Size;
            internal int DeviceType;
            internal int Reserved;
        }

        /// <summary>
        /// The link name starts at Name (byte 28) and runs to the end of Size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct DEV_BROADCAST_DEVICEINTERFACE
        {
            internal int Size;
            internal int DeviceType;
            internal int Reserved;
            internal Guid ClassGuid;
            /// <summary>
            /// Declared as one character, so Marshal.SizeOf does not cover the rest of the name.
            /// Use Size for the real length.
            /// </summary>
            internal short Name;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct DEV_BROADCAST_HANDLE
        {
            internal int Size;
            internal int DeviceType;
            internal int Reserved;
            internal IntPtr Handle;
            internal IntPtr HandleNotify;
            internal Guid EventGuid;
            internal int NameOffset;
            /// <summary>
            /// Only the first byte of variable-length data; NameOffset is measured from the start
            /// of the struct.
            /// </summary>
            internal byte Data;
        }

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr RegisterDeviceNotification(IntPtr recipient, ref DEV_BROADCAST_DEVICEINTERFACE filter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr RegisterDeviceNotification(IntPtr recipient, ref DEV_BROADCAST_HANDLE filter, int flags);

        /// <summary>
        /// Every handle returned by RegisterDeviceNotification is released here, once.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
