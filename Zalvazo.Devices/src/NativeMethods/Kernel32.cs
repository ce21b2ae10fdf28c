using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Zalvazo.Devices.NativeMethods
{
    /// <summary>
    /// P/Invoke declarations for the kernel32 device I/O functions, and the CTL_CODE helpers.
    /// </summary>
    internal static class Kernel32
    {
        /// <summary>
        /// FILE_DEVICE_UNKNOWN, the device type of the driver IOCTLs given by function only.
        /// </summary>
        internal const uint FILE_DEVICE_UNKNOWN = 0x22;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern SafeFileHandle CreateFile(string fileName, int desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static unsafe extern bool ReadFile(SafeFileHandle handle, byte* buffer, int numberOfBytesToRead, out int numberOfBytesRead, NativeOverlapped* overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static unsafe extern bool WriteFile(SafeFileHandle handle, byte* buffer, int numberOfBytesToWrite, out int numberOfBytesWritten, NativeOverlapped* overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetOverlappedResult(SafeFileHandle handle, ref NativeOverlapped overlapped, out uint numberOfBytesTransferred, bool wait);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CancelIo(SafeFileHandle handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(SafeFileHandle handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool DeviceIoControl(SafeFileHandle handle, uint ioControlCode, byte[] inBuffer, int inBufferSize, byte[] outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

        /// <summary>
        /// CTL_CODE: device type in bits 16 and up, access in 14-15, function in 2-13, method in 0-1.
        /// </summary>
        internal static uint CtlCode(uint function, uint deviceType, uint method, uint access)
        {
            return (deviceType << 16) | (access << 14) | (function << 2) | method;
        }

        /// <summary>
        /// A driver IOCTL of FILE_DEVICE_UNKNOWN, METHOD_BUFFERED, FILE_ANY_ACCESS.
        /// </summary>
        internal static uint CtlCode(uint function)
        {
            return CtlCode(function, FILE_DEVICE_UNKNOWN, 0, 0);
        }

        /// <summary>
        /// The function number of an IOCTL code.
        /// </summary>
        internal static uint CtlCodeToCode(uint code)
        {
            return (code >> 2) & 0xfff;
        }
    }
}
