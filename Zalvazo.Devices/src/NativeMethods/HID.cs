using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Zalvazo.Devices.NativeMethods
{
    /// <summary>
    /// P/Invoke declarations for hid.dll. The structures follow the native layouts.
    /// </summary>
    public static class HID
    {
        /// <summary>
        /// The HidP_ functions return a status code, not a bool. Compare the result with this
        /// value: zero is not success.
        /// </summary>
        public const int HIDP_STATUS_SUCCESS = 0x00110000;

        /// <summary>
        /// The members keep the native values 0, 1 and 2. Reordering them would send HidP_ calls
        /// the wrong report type.
        /// </summary>
        public enum HidP_Report_Type
        {
            HidP_Input,
            HidP_Output,
            HidP_Feature
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct HIDD_ATTRIBUTES
        {
            /// <summary>
            /// Set Size to the size of this struct before calling HidD_GetAttributes.
            /// </summary>
            public int Size;
            public ushort VendorID;
            public ushort ProductID;
            public ushort VersionNumber;
        }

        [StructLayout(LayoutKind.Sequential)]
        public unsafe struct HIDP_CAPS
        {
            public ushort Usage;
            public ushort UsagePage;
            public ushort InputReportByteLength;
            public ushort OutputReportByteLength;
            public ushort FeatureReportByteLength;
            /// <summary>
            /// These 17 reserved words keep the count fields below at their native offsets.
            /// </summary>
            public fixed ushort Reserved[17];
            public ushort NumberLinkCollectionNodes;
            public ushort NumberInputButtonCaps;
            public ushort NumberInputValueCaps;
            public ushort NumberInputDataIndices;
            public ushort NumberOutputButtonCaps;
            public ushort NumberOutputValueCaps;
            public ushort NumberOutputDataIndices;
            public ushort NumberFeatureButtonCaps;
            public ushort NumberFeatureValueCaps;
            public ushort NumberFeatureDataIndices;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct HidP_Range
        {
            public ushort UsageMin, UsageMax, StringMin, StringMax, DesignatorMin, DesignatorMax, DataIndexMin, DataIndexMax;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct HidP_NotRange
        {
            public ushort Usage, Reserved1, StringIndex, Reserved2, DesignatorIndex, Reserved3, DataIndex, Reserved4;
        }

        /// <summary>
        /// Range and NotRange overlay the same 16 bytes. IsRange says which view holds valid data.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct HidP_RangeUnion
        {
            [FieldOffset(0)] public HidP_Range Range;
            [FieldOffset(0)] public HidP_NotRange NotRange;
        }

        [StructLayout(LayoutKind.Sequential)]
        public unsafe struct HIDP_VALUE_CAPS
        {
            public ushort UsagePage;
            public byte ReportId;
            public byte IsAlias;
            public ushort BitField;
            public ushort LinkCollection;
            public ushort LinkUsage;
            public ushort LinkUsagePage;
            /// <summary>
            /// These flags are one-byte native booleans, so they are declared as byte rather than
            /// bool.
            /// </summary>
            public byte IsRange;
            public byte IsStringRange;
            public byte IsDesignatorRange;
            public byte IsAbsolute;
            public byte HasNull;
            public byte Reserved;
            public ushort BitSize;
            public ushort ReportCount;
            public fixed ushort Reserved2[5];
            public uint UnitsExp;
            public uint Units;
            public int LogicalMin;
            public int LogicalMax;
            public int PhysicalMin;
            public int PhysicalMax;
            /// <summary>
            /// The union must stay the last field to match the native size of each array element.
            /// </summary>
            public HidP_RangeUnion Union;
        }

        [DllImport("hid.dll")]
        public static extern void HidD_GetHidGuid(out Guid hidGuid);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetAttributes(SafeFileHandle device, ref HIDD_ATTRIBUTES attributes);

        /// <summary>
        /// Preparsed data obtained here must be released with HidD_FreePreparsedData once the caps
        /// and values have been read.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetPreparsedData(SafeFileHandle device, out IntPtr preparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_FreePreparsedData(IntPtr preparsedData);

        [DllImport("hid.dll")]
        public static extern int HidP_GetCaps(IntPtr preparsedData, ref HIDP_CAPS capabilities);

        /// <summary>
        /// On input valueCapsLength is the array length. On return it is the number of entries
        /// filled.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetValueCaps(HidP_Report_Type reportType, [In, Out] HIDP_VALUE_CAPS[] valueCaps, ref ushort valueCapsLength, IntPtr preparsedData);

        /// <summary>
        /// report must be a whole report of reportType, and reportLength is its length in bytes.
        /// </summary>
        [DllImport("hid.dll")]
        public static extern int HidP_GetUsageValue(HidP_Report_Type reportType, ushort usagePage, ushort linkCollection, ushort usage, out uint usageValue, IntPtr preparsedData, byte[] report, uint reportLength);

        /// <summary>
        /// The string functions fill a wide-character buffer; the length is in bytes.
        /// </summary>
        [DllImport("hid.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool HidD_GetSerialNumberString(SafeFileHandle device, StringBuilder buffer, uint bufferLength);

        /// <summary>
        /// Takes the same wide-character buffer, with its length in bytes, as the serial number
        /// call.
        /// </summary>
        [DllImport("hid.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool HidD_GetManufacturerString(SafeFileHandle device, StringBuilder buffer, uint bufferLength);

        [DllImport("hid.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool HidD_GetProductString(SafeFileHandle device, StringBuilder buffer, uint bufferLength);

        /// <summary>
        /// The first byte of reportBuffer is the report ID. reportBufferLength counts that byte
        /// too.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetFeature(SafeFileHandle device, byte[] reportBuffer, int reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_SetFeature(SafeFileHandle device, byte[] reportBuffer, int reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_SetOutputReport(SafeFileHandle device, byte[] reportBuffer, int reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetInputReport(SafeFileHandle device, byte[] reportBuffer, int reportBufferLength);
    }
}
