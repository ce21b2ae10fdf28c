/*
 * Declares Win32 raw input structures, constants and user32 imports, plus helpers that wrap the
 * query-size-then-fill call pattern. GetRawInputDeviceList, GetDeviceName and
 * GetDevicePreparsedData follow the same steps. Each calls the native function once with a null
 * buffer to learn a size, allocates unmanaged memory of that size, calls again to fill it, copies
 * the result into managed objects and frees the memory. GetNextRawInputBlock walks a packed buffer
 * of RAWINPUT blocks by reading each header's dwSize and rounding up to pointer alignment. The
 * structs mirror native layouts so they can be read with Marshal.PtrToStructure or passed directly
 * to the imports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Zalvazo.Devices.NativeMethods
{
    public static class RawInput
    {
        /// <summary>
        /// One registration entry for RegisterRawInputDevices: UsagePage/Usage pick the device
        /// class, Flags takes RIDEV_* bits, and Target is the window that receives WM_INPUT
        /// (IntPtr.Zero follows keyboard focus).
        /// </summary>
        public struct RAWINPUTDEVICE
        {
            internal ushort UsagePage;
            internal ushort Usage;
            internal uint Flags;
            internal IntPtr Target;

            public override string ToString()
            {
                return string.Format("{0}/{1}, flags: {2}, target: {3}", UsagePage, Usage, Flags, Target);
            }
        }


        /// <summary>
        /// Common prefix of every raw input packet; dwType decides which member of RAWDATA is
        /// valid, and dwSize is what GetNextRawInputBlock advances by.
        /// </summary>
        public struct RAWINPUTHEADER
        {
            public uint dwType; // Type of raw input (RIM_TYPEHID 2, RIM_TYPEKEYBOARD 1, RIM_TYPEMOUSE 0)
            public uint dwSize; // Size in bytes of the entire input packet of data. This includes RAWINPUT plus possible extra input reports in the RAWHID variable length array.
            public IntPtr hDevice; // A handle to the device generating the raw input data. 
            public IntPtr wParam; // RIM_INPUT 0 if input occurred while application was in the foreground else RIM_INPUTSINK 1 if it was not.

            public override string ToString()
            {
                return string.Format("RawInputHeader\n dwType : {0}\n dwSize : {1}\n hDevice : {2}\n wParam : {3}", this.dwType, this.dwSize, this.hDevice, this.wParam);
            }
        }

        // Define the rawkeyboard structure information
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAWKEYBOARD
        {
            /// <summary>
            /// Pack = 1 changes nothing here because the fields add up to 2+2+2+2+4+4 = 16 bytes
            /// with no gaps; MakeCode is the scan code and Flags holds RI_KEY_* bits.
            /// </summary>
            public ushort MakeCode;
            public ushort Flags;
            public ushort Reserved;
            public ushort VKey;
            public uint Message;
            public uint ExtraInformation;

            public override string ToString()
            {
                return string.Format("Rawkeyboard\n Makecode: {0}\n Makecode(hex) : {0:X}\n Flags: {1}\n Reserved: {2}\n VKeyName: {3}\n Message: {4}\n ExtraInformation {5}\n", MakeCode, Flags, Reserved, VKey, Message, ExtraInformation);
            }
        }

        // Define the input data structure information
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct INPUTDATA
        {
            // Raw input Header and data
            public RAWINPUTHEADER header;
            /// <summary>
            /// Read only the RAWDATA member that matches header.dwType; the other member overlays
            /// the same bytes.
            /// </summary>
            public RAWDATA data;
        }

        /// <summary>
        /// Same as INPUTDATA except for 8 extra bytes after the header, so data starts 8 bytes
        /// later; use this layout only for packets that have that gap between header and payload.
        /// </summary>
        public struct INPUTDATAWOW64
        {
            // Raw input Header and data
            public RAWINPUTHEADER header;
            public uint reserved0;
            public uint reserved1;
            public RAWDATA data;
        }

        /// <summary>
        /// Both members at offset 0 make this a union, so the same bytes are read as either mouse
        /// or keyboard data.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct RAWDATA
        {
            // Mouse Input data
            [FieldOffset(0)]
            internal RAWMOUSE mouse;
            // keyboard Input data
            [FieldOffset(0)]
            internal RAWKEYBOARD keyboard;
        }

        /// <summary>
        /// Element of the array that GetRawInputDeviceList fills; dwType takes RIM_TYPE* values.
        /// Its marshaled size (16 bytes in a 64-bit process, 8 in a 32-bit one) is the stride used
        /// when reading the array.
        /// </summary>
        public struct RAWINPUTDEVICELIST
        {
            public IntPtr hDevice;
            public uint dwType;
        }

        /// <summary>
        /// Offsets mirror the native union: button flags and data sit at 4 and 6, leaving two bytes
        /// of padding after usFlags. LastX/LastY are relative or absolute motion depending on
        /// usFlags.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public struct RAWMOUSE
        {
            [FieldOffset(0)]
            public ushort usFlags;

            [FieldOffset(4)]
            public ushort usButtonFlags;

            [FieldOffset(6)]
            public ushort usButtonData;

            [FieldOffset(8)]
            public uint RawButtons;

            [FieldOffset(12)]
            public int LastX;

            [FieldOffset(16)]
            public int LastY;

            [FieldOffset(20)]
            public uint ExtraInformation;
        }

        /// <summary>
        /// Result of an RIDI_DEVICEINFO query. Type (an RIM_TYPE* value) tells which of the three
        /// structs overlaid at offset 8 holds valid data, and the native call expects Size to be
        /// set to the structure size on input.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public struct RID_DEVICE_INFO
        {
            [FieldOffset(0)]
            public int Size;

            [FieldOffset(4)]
            public int Type;

            [FieldOffset(8)]
            public RID_DEVICE_INFO_MOUSE mouse;

            [FieldOffset(8)]
            public RID_DEVICE_INFO_KEYBOARD keyboard;

            [FieldOffset(8)]
            public RID_DEVICE_INFO_HID hid;
        }

        public struct RID_DEVICE_INFO_HID
        {
            public uint VendorID;
            public uint ProductID;
            public uint VersionNumber;
            public ushort UsagePage;
            public ushort Usage;
        }

        public struct RID_DEVICE_INFO_KEYBOARD
        {
            public uint Type;
            public uint SubType;
            public uint KeyboardMode;
            public uint NumberOfFunctionKeys;
            public uint NumberOfIndicators;
            public uint NumberOfKeysTotal;
        }

        public struct RID_DEVICE_INFO_MOUSE
        {
            public uint ID;
            public uint NumberOfButtons;
            public uint SampleRate;
        }

        /// <summary>
        /// Window message numbers; WM_INPUT is the message whose lParam is the handle passed to
        /// GetRawInputData.
        /// </summary>
        internal const int WM_KEYDOWN = 0x0100;
        internal const int WM_KEYUP = 0x0101;
        internal const int WM_SYSKEYDOWN = 0x0104;
        internal const int WM_INPUT = 0x00FF;

        // RawInputDeviceFlags
        internal const int RIDEV_INPUTSINK = 0x00000100;
        /// <summary>
        /// RIDEV_REMOVE unregisters a usage pair, and for that call Target is expected to be
        /// IntPtr.Zero; RIDEV_INPUTSINK lets a window receive input while it is not in the
        /// foreground.
        /// </summary>
        internal const int RIDEV_REMOVE = 0x00000001;
        internal const int RIDEV_EXCLUDE = 0x00000010;
        internal const int RIDEV_PAGEONLY = 0x00000020;
        internal const int RIDEV_NOLEGACY = 0x00000030;

        // GetRawInputData GetRawInputHeader
        internal const uint RID_HEADER = 0x10000005;
        /// <summary>
        /// uiCommand values for GetRawInputData: RID_HEADER copies only the RAWINPUTHEADER, and
        /// RID_INPUT copies the whole packet.
        /// </summary>
        internal const uint RID_INPUT = 0x10000003;

        // GetRawInputDeviceInfo
        internal const uint RIDI_PREPARSEDDATA = 0x20000005;
        /// <summary>
        /// uiCommand values for GetRawInputDeviceInfo, used by GetDeviceName and
        /// GetDevicePreparsedData and when reading RID_DEVICE_INFO.
        /// </summary>
        internal const uint RIDI_DEVICENAME = 0x20000007;
        internal const uint RIDI_DEVICEINFO = 0x2000000b;

        // RawInput dwType
        internal const uint RIM_TYPEMOUSE = 0;
        internal const uint RIM_TYPEKEYBOARD = 1;
        internal const uint RIM_TYPEHID = 2;

        // RawKeyboard flags
        internal const ushort RI_KEY_MAKE = 0;
        /// <summary>
        /// RI_KEY_MAKE is zero, so a key press is recognised by the absence of the RI_KEY_BREAK
        /// bit, tested as (Flags &amp; RI_KEY_BREAK); E0/E1 mark prefixed scan codes.
        /// </summary>
        internal const ushort RI_KEY_BREAK = 1;
        internal const ushort RI_KEY_E0 = 2;
        internal const ushort RI_KEY_E1 = 4;

        // RawMouse Mouse state
        internal const ushort RI_MOUSE_BUTTON_1_DOWN = 0x0001;
        /// <summary>
        /// Each button has a separate down bit and up bit in usButtonFlags, so one packet can
        /// report several transitions at once.
        /// </summary>
        internal const ushort RI_MOUSE_BUTTON_1_UP = 0x0002;
        internal const ushort RI_MOUSE_BUTTON_2_DOWN = 0x0004;
        internal const ushort RI_MOUSE_BUTTON_2_UP = 0x0008;
        internal const ushort RI_MOUSE_BUTTON_3_DOWN = 0x0010;
        internal const ushort RI_MOUSE_BUTTON_3_UP = 0x0020;
        internal const ushort RI_MOUSE_BUTTON_4_DOWN = 0x0040;
        internal const ushort RI_MOUSE_BUTTON_4_UP = 0x0080;
        internal const ushort RI_MOUSE_BUTTON_5_DOWN = 0x0100;
        internal const ushort RI_MOUSE_BUTTON_5_UP = 0x0200;
        /// <summary>
        /// When this bit is set, usButtonData carries the signed wheel delta.
        /// </summary>
        internal const ushort RI_MOUSE_WHEEL = 0x0400;

        /// <summary>
        /// cbSize must be the marshaled size of RAWINPUTDEVICE; the call returns false on failure.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevice, uint uiNumDevices, uint cbSize);

        /// <summary>
        /// Returns the number of entries written, 0 when pRawInputDeviceList is IntPtr.Zero and
        /// only the count is wanted, or (uint)-1 on error.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern uint GetRawInputDeviceList(IntPtr pRawInputDeviceList, ref uint uiNumDevices, uint cbSize);

        /// <summary>
        /// pcbSize is in/out: when pData is null it receives the needed size, and for
        /// RIDI_DEVICENAME that size is in characters.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern uint GetRawInputDeviceInfo(IntPtr hDevice, uint uiCommand, IntPtr pData, ref uint pcbSize);

        /// <summary>
        /// Use the IntPtr form with IntPtr.Zero to learn the packet size through pcbSize, then call
        /// again with a buffer of that size.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetRawInputData(IntPtr hRawInput, uint uiCommand, IntPtr pData, out int pcbSize, int cbSizeHeader);

        /// <summary>
        /// Overload that marshals the packet straight into an INPUTDATA value.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetRawInputData(IntPtr hRawInput, uint uiCommand, out INPUTDATA pData, out int pcbSize, int cbSizeHeader);
        
        /// <summary>
        /// Fills pData with several RAWINPUT blocks back to back; step through them with
        /// GetNextRawInputBlock.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetRawInputBuffer(IntPtr pData, out int pcbSize, int cbSizeHeader);

        [DllImport("user32.dll", SetLastError = true)]
        [CLSCompliant(false)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern int DefRawInputProc(IntPtr[] hRawInput, int cbSize, uint cbSizeHeader);        

        /// <summary> Retrieve a list of raw input devices and store information about input device list in local List. </summary>
        /// <returns> List of devices. </returns>
        public static List<RAWINPUTDEVICELIST> GetRawInputDeviceList()
        {
            uint deviceCount = 0;
            RAWINPUTDEVICELIST rid;

            // Per-entry stride; the native call checks it against its own structure size.
            uint dwSize = (uint)Marshal.SizeOf(typeof(RAWINPUTDEVICELIST));
            // Stays null when the count query fails, so a null result means failure while an empty
            // list means no devices.
            List<RAWINPUTDEVICELIST> deviceList = null;

            // Get the number of raw input devices in the list, then allocate and retrieve the list of the device using GetRawInputDeviceList.
            if (RawInput.GetRawInputDeviceList(IntPtr.Zero, ref deviceCount, dwSize) == 0)
            {
                // Reached only when the count query returned 0 (success), so deviceCount now holds
                // the number of devices.
                deviceList = new List<RAWINPUTDEVICELIST>();
                // Allocate memory and retrieve the device list.
                IntPtr pRawInputDeviceList = Marshal.AllocHGlobal((int)(dwSize * deviceCount));
                RawInput.GetRawInputDeviceList(pRawInputDeviceList, ref deviceCount, dwSize);

                // Entry i starts at base + dwSize * i. For example, with a 16-byte stride and
                // three devices, the entries sit at offsets 0, 16 and 32 of a 48-byte block.
                for (int index = 0; index < (int)deviceCount; ++index)
                {
                    // Populate device intoformation and add it to the list.
                    rid = (RAWINPUTDEVICELIST)Marshal.PtrToStructure(new IntPtr(pRawInputDeviceList.ToInt64() + (dwSize * index)), typeof(RAWINPUTDEVICELIST));
                    deviceList.Add(rid);
                }
                // Every entry has already been copied into a managed struct, so the unmanaged
                // block can be released before returning.
                Marshal.FreeHGlobal(pRawInputDeviceList);
            }
            return deviceList;
        }

        /// <summary>
        /// The first call only fills pcbSize, and the second writes the NUL-terminated name into a
        /// buffer of that size. The import declares no CharSet, so it uses the default ANSI
        /// marshaling, and the text is read back with PtrToStringAnsi at one byte per character.
        /// </summary>
        public static string GetDeviceName(IntPtr deviceHandle)
        {
            uint pcbSize = 0;

            // Get the name size first
            GetRawInputDeviceInfo(deviceHandle, RIDI_DEVICENAME, IntPtr.Zero, ref pcbSize);

            // And now we can get the name
            IntPtr pDeviceName = Marshal.AllocHGlobal((int)pcbSize);
            GetRawInputDeviceInfo(deviceHandle, RIDI_DEVICENAME, pDeviceName, ref pcbSize);
            string deviceName = Marshal.PtrToStringAnsi(pDeviceName);
            Marshal.FreeHGlobal(pDeviceName);
            return deviceName;
        }

        /// <summary>
        /// Same two-call pattern for the preparsed data. The bytes are copied into a managed array,
        /// and the native buffer is freed before returning, so the caller never holds it.
        /// </summary>
        public static byte[] GetDevicePreparsedData(IntPtr deviceHandle)
        {
            uint pcbSize = 0;

            GetRawInputDeviceInfo(deviceHandle, RIDI_PREPARSEDDATA, IntPtr.Zero, ref pcbSize);
            IntPtr pPreparsedData = Marshal.AllocHGlobal((int)pcbSize);
            GetRawInputDeviceInfo(deviceHandle, RIDI_PREPARSEDDATA, pPreparsedData, ref pcbSize);
            byte[] preparsedDataArray = new byte[pcbSize];
            Marshal.Copy(pPreparsedData, preparsedDataArray, 0, (int)pcbSize);
            Marshal.FreeHGlobal(pPreparsedData);
            return preparsedDataArray;
        }


        /// <summary>
        /// Given a pointer to one RAWINPUT block in a GetRawInputBuffer result, returns the address
        /// of the next block.
        /// </summary>
        public static IntPtr GetNextRawInputBlock(IntPtr pRawInput)
        {
            RAWINPUTHEADER rih = (RAWINPUTHEADER)Marshal.PtrToStructure(pRawInput, typeof(RAWINPUTHEADER));
            // dwSize covers the header plus the payload of this block.
            long next = pRawInput.ToInt64() + rih.dwSize;
            // Because + binds tighter than &, this is (next + Size - 1) & ~(Size - 1), which
            // rounds up to a multiple of the pointer size. For example, a block at 0x1000 with
            // dwSize 45 and 8-byte pointers gives 0x102D, then 0x1034 & ~7 = 0x1030.
            next = next + IntPtr.Size - 1 & ~(IntPtr.Size - 1);
            return new IntPtr(next);
        }
    }
}
