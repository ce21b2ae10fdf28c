using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Zalvazo.Devices.NativeMethods
{
    /// <summary>
    /// P/Invoke declarations for winusb.dll.
    /// </summary>
    internal static class WinUSB
    {
        /// <summary>
        /// The order gives the native values 0 to 3; do not reorder.
        /// </summary>
        internal enum USBD_PIPE_TYPE
        {
            UsbdPipeTypeControl,
            UsbdPipeTypeIsochronous,
            UsbdPipeTypeBulk,
            UsbdPipeTypeInterrupt
        }

        /// <summary>
        /// The values are the native policy numbers passed straight to WinUsb_SetPipePolicy.
        /// </summary>
        internal enum POLICY_TYPE : uint
        {
            PIPE_TRANSFER_TIMEOUT = 0x03,
            IGNORE_SHORT_PACKETS = 0x04
        }

        /// <summary>
        /// Nine single-byte fields in descriptor order, matching the 9-byte native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct USB_INTERFACE_DESCRIPTOR
        {
            internal byte Length;
            internal byte DescriptorType;
            internal byte InterfaceNumber;
            internal byte AlternateSetting;
            internal byte NumEndpoints;
            internal byte InterfaceClass;
            internal byte InterfaceSubClass;
            internal byte InterfaceProtocol;
            internal byte Interface;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct WINUSB_PIPE_INFORMATION
        {
            /// <summary>
            /// The enum marshals as a 4-byte int, which is what the native layout expects for the
            /// pipe type.
            /// </summary>
            internal USBD_PIPE_TYPE PipeType;
            internal byte PipeId;
            internal ushort MaximumPacketSize;
            internal byte Interval;
        }

        /// <summary>
        /// The interface handle obtained here is released with WinUsb_Free. The device handle must
        /// outlive it.
        /// </summary>
        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_Initialize(SafeFileHandle deviceHandle, ref IntPtr interfaceHandle);

        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_Free(IntPtr interfaceHandle);

        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_QueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber, ref USB_INTERFACE_DESCRIPTOR usbAltInterfaceDescriptor);

        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_QueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex, ref WINUSB_PIPE_INFORMATION pipeInformation);

        /// <summary>
        /// Boolean policies such as IGNORE_SHORT_PACKETS take a one-byte value with valueLength 1.
        /// </summary>
        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_SetPipePolicy(IntPtr interfaceHandle, byte pipeId, POLICY_TYPE policyType, uint valueLength, [MarshalAs(UnmanagedType.I1)] ref bool value);

        /// <summary>
        /// Same entry point for 4-byte policies such as PIPE_TRANSFER_TIMEOUT, with valueLength 4.
        /// </summary>
        [DllImport("winusb.dll", EntryPoint = "WinUsb_SetPipePolicy", SetLastError = true)]
        internal static extern bool WinUsb_SetPipePolicy1(IntPtr interfaceHandle, byte pipeId, POLICY_TYPE policyType, uint valueLength, ref uint value);

        /// <summary>
        /// With an overlapped pointer, buffer and overlapped must stay pinned until the transfer
        /// completes.
        /// </summary>
        [DllImport("winusb.dll", SetLastError = true)]
        internal static unsafe extern bool WinUsb_ReadPipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, NativeOverlapped* overlapped);

        [DllImport("winusb.dll", SetLastError = true)]
        internal static unsafe extern bool WinUsb_WritePipe(IntPtr interfaceHandle, byte pipeId, byte* buffer, uint bufferLength, out uint lengthTransferred, NativeOverlapped* overlapped);

        /// <summary>
        /// With wait true the call blocks until the transfer finishes.
        /// </summary>
        [DllImport("winusb.dll", SetLastError = true)]
        internal static extern bool WinUsb_GetOverlappedResult(IntPtr interfaceHandle, ref NativeOverlapped overlapped, out uint numberOfBytesTransferred, bool wait);
    }

    /// <summary>
    /// P/Invoke declaration for cfgmgr32.dll.
    /// </summary>
    internal static class Cfgmgr32
    {
        /// <summary>
        /// timeOut is in milliseconds.
        /// </summary>
        [DllImport("cfgmgr32.dll")]
        internal static extern uint CMP_WaitNoPendingInstallEvents(uint timeOut);
    }

    /// <summary>
    /// SetupDiGetClassDevs flags, in the form DeviceList passes them.
    /// </summary>
    [Flags]
    internal enum DIGCF : uint
    {
        /// <summary>
        /// The flags are combined with |, as DIGCF_PRESENT | DIGCF_DEVICEINTERFACE, to list only
        /// interfaces of present devices.
        /// </summary>
        DIGCF_PRESENT = 0x00000002,
        DIGCF_DEVICEINTERFACE = 0x00000010
    }

    /// <summary>
    /// For native functions whose BOOL result is 4 bytes wide.
    /// </summary>
    internal enum BOOL
    {
        False = 0,
        True = 1
    }

    internal enum Win32ErrorCode
    {
        /// <summary>
        /// Size queries fail with 122 and expect a retry with a larger buffer. Enumeration ends
        /// with 259.
        /// </summary>
        ERROR_INSUFFICIENT_BUFFER = 122,
        ERROR_NO_MORE_ITEMS = 259
    }
}
