/*
 * Declares setupapi.dll imports, structs and constants for device information sets: enumerating
 * device interfaces and instance IDs, and building, enumerating and reading driver lists. Several
 * imports come in pairs that differ only in taking an IntPtr where the other form takes a struct
 * or Guid, so a caller can pass IntPtr.Zero. The one managed method, the
 * SetupDiGetDriverInfoDetail overload taking SP_DRVINFO_DETAIL_DATA_Ex, runs the native detail
 * query twice (size, then data). It then unpacks the variable-length character tail of
 * SP_DRVINFO_DETAIL_DATA into a hardware ID string and an array of compatible IDs. Sets returned
 * by SetupDiGetClassDevs or SetupDiCreateDeviceInfoList are released with
 * SetupDiDestroyDeviceInfoList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.InteropServices.ComTypes;

namespace Zalvazo.Devices.NativeMethods
{
    internal static class SetupAPI
    {
        /// <summary>
        /// Character counts used as SizeConst for the fixed ByValTStr buffers below; ANYSIZE_ARRAY
        /// marks the first character of a variable-length tail.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int LINE_LEN = 256;
        private const int ANYSIZE_ARRAY = 1;

        /// <summary>
        /// Compared with Marshal.GetLastWin32Error: ERROR_NO_MORE_ITEMS ends an enumeration by
        /// index, and ERROR_INSUFFICIENT_BUFFER means a size query has reported the needed length.
        /// </summary>
        internal const int ERROR_NO_MORE_ITEMS = 0x00000103;
        internal const int ERROR_INSUFFICIENT_BUFFER = 122;
        internal const int ERROR_INVALID_DATA = 0xD;

        /// <summary>
        /// These bits select which devices SetupDiGetClassDevs returns and can be combined;
        /// DIGCF_DEVICEINTERFACE makes the GUID an interface class rather than a setup class.
        /// </summary>
        internal const int DIGCF_PRESENT = (0x00000002);
        internal const int DIGCF_DEVICEINTERFACE = (0x00000010);
        internal const int DIGCF_DEFAULT = (0x00000001);
        internal const int DIGCF_ALLCLASSES = (0x00000004);
        internal const int DIGCF_PROFILE = (0x00000008);

        /// <summary>
        /// Codes naming a device registry property to read.
        /// </summary>
        internal const int SPDRP_DEVICEDESC = (0x00000000);
        internal const int SPDRP_CAPABILITIES = (0x0000000F);
        internal const int SPDRP_CLASS = (0x00000007);
        internal const int SPDRP_CLASSGUID = (0x00000008);
        internal const int SPDRP_FRIENDLYNAME = (0x0000000C);

        /* Flag definitions for SP_DEVINSTALL_PARAMS.FlagsEx field (Vista and later) */
        internal const UInt32 DI_FLAGSEX_RESERVED2 = 0x00000001;
        internal const UInt32 DI_FLAGSEX_RESERVED3 = 0x00000002;
        internal const UInt32 DI_FLAGSEX_CI_FAILED = 0x00000004;     // Class Installer has indicated failure
        internal const UInt32 DI_FLAGSEX_FINISHINSTALL_ACTION = 0x00000008;     // Class/co-installer wishes to get a DIF_FINISH_INSTALL action
                                                                                // in this install session
        internal const UInt32 DI_FLAGSEX_DIDINFOLIST = 0x00000010;     // Did the Class Info List
        internal const UInt32 DI_FLAGSEX_DIDCOMPATINFO = 0x00000020;     // Did the Compat Info List
        internal const UInt32 DI_FLAGSEX_FILTERCLASSES = 0x00000040;
        internal const UInt32 DI_FLAGSEX_SETFAILEDINSTALL = 0x00000080; // DIF_INSTALLDEVICE returned ERROR_FAILED_INSTALL
        internal const UInt32 DI_FLAGSEX_DEVICECHANGE = 0x00000100; // Device is doing a DIF_PROPERTYCHANGE
        internal const UInt32 DI_FLAGSEX_ALWAYSWRITEIDS = 0x00000200; // Always write IDS, even if they haven't changed
        internal const UInt32 DI_FLAGSEX_PROPCHANGE_PENDING = 0x00000400; // One or more device property sets have been
                                                                          // queued for processing by the installer
        internal const UInt32 DI_FLAGSEX_ALLOWEXCLUDEDDRVS = 0x00000800;
        internal const UInt32 DI_FLAGSEX_NOUIONQUERYREMOVE = 0x00001000; // Device is doing a DIF_PROPERTYCHANGE
        internal const UInt32 DI_FLAGSEX_USECLASSFORCOMPAT = 0x00002000; // Use class installer for Compat INFs
        internal const UInt32 DI_FLAGSEX_RESERVED4 = 0x00004000;
        internal const UInt32 DI_FLAGSEX_NO_DRVREG_MODIFY = 0x00008000; // Don't run AddReg and DelReg for device's software (driver) key.
        internal const UInt32 DI_FLAGSEX_IN_SYSTEM_SETUP = 0x00010000; // Installation is occurring during initial system setup
        internal const UInt32 DI_FLAGSEX_INET_DRIVER = 0x00020000; // Driver came from Windows Update
        internal const UInt32 DI_FLAGSEX_APPENDDRIVERLIST = 0x00040000; // Cause the SetupDiBuildDriverInfoList routine to append
                                                                        // new drivers to the driver info list.
        internal const UInt32 DI_FLAGSEX_PREINSTALLBACKUP = 0x00080000; // not used
        internal const UInt32 DI_FLAGSEX_BACKUPONREPLACE = 0x00100000; // not used
        internal const UInt32 DI_FLAGSEX_DRIVERLIST_FROM_URL = 0x00200000; // build driver list from INF(s) retrieved from URL specified in
                                                                           // SP_DEVINSTALL_DATA.DriverPath (Windows XP and later).
        internal const UInt32 DI_FLAGSEX_RESERVED1 = 0x00400000;
        internal const UInt32 DI_FLAGSEX_EXCLUDE_OLD_INET_DRIVERS = 0x00800000; // Don't include old Internet drivers when building a driver list.
                                                                                // Ignored on Windows Vista and later.
        internal const UInt32 DI_FLAGSEX_POWERPAGE_ADDED = 0x01000000; // class installer added their own power page
        internal const UInt32 DI_FLAGSEX_FILTERSIMILARDRIVERS = 0x02000000; // only include similar drivers in class list
        internal const UInt32 DI_FLAGSEX_INSTALLEDDRIVER = 0x04000000; // only add the installed driver to the class or compat driver list.
                                                                       // Used in calls to SetupDiBuildDriverInfoList
        internal const UInt32 DI_FLAGSEX_NO_CLASSLIST_NODE_MERGE = 0x08000000; // Sorting the node under "Other Devices" would prevent
                                                                               // a corresponding class driver list to be created.
        internal const UInt32 DI_FLAGSEX_ALTPLATFORM_DRVSEARCH = 0x10000000; // Supplied DriverPath is the path to a catalog file to
                                                                             // be used in searching for matching driver INF files.
        internal const UInt32 DI_FLAGSEX_RESTART_DEVICE_ONLY = 0x20000000; // Only restart the device drivers indicated by the driver nodes
        internal const UInt32 DI_FLAGSEX_RECURSIVESEARCH = 0x40000000; // Recursively search the DriverPath for all INF files
        internal const UInt32 DI_FLAGSEX_SEARCH_PUBLISHED_INFS = 0x80000000; // Search for drivers from Published INFs (In the %Windir%\INF directory)

        /// <summary>
        /// DriverType selectors for the driver-list calls: class drivers versus drivers compatible
        /// with one specific device.
        /// </summary>
        internal const uint SPDIT_NODRIVER = 0x00000000;
        internal const uint SPDIT_CLASSDRIVER = 0x00000001;
        internal const uint SPDIT_COMPATDRIVER = 0x00000002;

        #region PInvoke signatures

        /// <summary>
        /// Returns nonzero on success. With a null detail buffer and size 0 it fails with
        /// ERROR_INSUFFICIENT_BUFFER and reports requiredSize; CharSet.Auto binds the Unicode entry
        /// point on current Windows.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetail", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern UInt32 SetupDiGetDeviceInterfaceDetail(
            IntPtr deviceInfo,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
            IntPtr deviceInterfaceDetailData,
            UInt32 deviceInterfaceDetailDataSize,
            out UInt32 requiredSize,
            ref SP_DEVINFO_DATA deviceInfoData
            );

        /// <summary>
        /// Returns a device information set, or INVALID_HANDLE_VALUE (-1) on failure rather than
        /// IntPtr.Zero; release the set with SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiGetClassDevs")]
        internal static extern IntPtr SetupDiGetClassDevs(
            ref Guid classGuid,
            IntPtr enumerator,
            IntPtr hwndParent,
            DIGCF flags
            );

        /// <summary>
        /// Call with memberIndex 0, 1, 2 and so on until it returns 0 and GetLastWin32Error is
        /// ERROR_NO_MORE_ITEMS; deviceInterfaceData.Size must be set before the first call.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern UInt32 SetupDiEnumDeviceInterfaces(
            IntPtr deviceInfoSet,
            IntPtr deviceInfoData,
            ref Guid interfaceClassGuid,
            UInt32 memberIndex,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData
            );

        /// <summary>
        /// deviceInstanceIdSize is the StringBuilder capacity in characters; when it is too small,
        /// requiredSize reports the length needed.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiGetDeviceInstanceId", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern UInt32 SetupDiGetDeviceInstanceId(
            IntPtr deviceInfoSet,
            ref SP_DEVINFO_DATA deviceInfoData,
            StringBuilder deviceInstanceId,
            UInt32 deviceInstanceIdSize,
            out UInt32 requiredSize
            );

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiCreateDeviceInfoList", SetLastError = true)]
        internal static extern IntPtr SetupDiCreateDeviceInfoList(Guid classGuid, IntPtr hwndParent);

        /// <summary>
        /// Passing IntPtr.Zero as classGuid creates a set that is not tied to any setup class.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiCreateDeviceInfoList", SetLastError = true)]
        internal static extern IntPtr SetupDiCreateDeviceInfoList(IntPtr classGuid, IntPtr hwndParent);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiSetDeviceInstallParams", SetLastError = true)]
        internal static extern bool SetupDiSetDeviceInstallParams(IntPtr deviceInfoSet, SP_DEVINFO_DATA deviceInfoData, SP_DEVINSTALL_PARAMS deviceInstallParams);

        /// <summary>
        /// The ref form passes the params struct, with its cbSize set, by address; IntPtr.Zero for
        /// deviceInfoData associates the params with the set as a whole.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiSetDeviceInstallParams", SetLastError = true)]
        internal static extern bool SetupDiSetDeviceInstallParams(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref SP_DEVINSTALL_PARAMS deviceInstallParams);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiBuildDriverInfoList", SetLastError = true)]
        internal static extern bool SetupDiBuildDriverInfoList(IntPtr DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData, UInt32 DriverType);

        /// <summary>
        /// With IntPtr.Zero for DeviceInfoData the list is built for the set itself, and then
        /// DriverType must be SPDIT_CLASSDRIVER.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiBuildDriverInfoList", SetLastError = true)]
        internal static extern bool SetupDiBuildDriverInfoList(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, UInt32 DriverType);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiDestroyDriverInfoList", SetLastError = true)]
        internal static extern bool SetupDiDestroyDriverInfoList(IntPtr DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData, UInt32 DriverType);

        /// <summary>
        /// Releases a list built by SetupDiBuildDriverInfoList; pass the same DeviceInfoData and
        /// DriverType that were used to build it.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiDestroyDriverInfoList", SetLastError = true)]
        internal static extern bool SetupDiDestroyDriverInfoList(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, UInt32 DriverType);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiEnumDriverInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiEnumDriverInfo(IntPtr DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData, UInt32 DriverType, UInt32 MemberIndex, ref SP_DRVINFO_DATA DriverInfoData);

        /// <summary>
        /// Enumerate by MemberIndex until the call returns false with ERROR_NO_MORE_ITEMS;
        /// DriverInfoData.cbSize must be set first. CharSet.Unicode matches the UTF-16 strings in
        /// SP_DRVINFO_DATA.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiEnumDriverInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiEnumDriverInfo(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, UInt32 DriverType, UInt32 MemberIndex, ref SP_DRVINFO_DATA DriverInfoData);

        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiGetDriverInfoDetail", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDriverInfoDetail(IntPtr DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData, SP_DRVINFO_DATA DriverInfoData, IntPtr DriverInfoDetailData, UInt32 DriverInfoDetailDataSize, out UInt32 RequiredSize);

        /// <summary>
        /// Raw form used by the managed wrapper below: DriverInfoDetailData is an unmanaged buffer
        /// whose first field, cbSize, holds the fixed structure size.
        /// </summary>
        [DllImport(@"setupapi.dll", EntryPoint = "SetupDiGetDriverInfoDetail", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDriverInfoDetail(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, ref SP_DRVINFO_DATA DriverInfoData, IntPtr DriverInfoDetailData, UInt32 DriverInfoDetailDataSize, out UInt32 RequiredSize);

        /// <summary>
        /// Returns the native result. DriverInfoDetailData is left unchanged unless both queries
        /// run and the second one succeeds. InfDate, SectionName, InfFileName and DrvDescription
        /// come from the fixed fields; HardwareID and CompatIDs come from the character tail that
        /// starts at the HardwareID field.
        /// </summary>
        internal unsafe static bool SetupDiGetDriverInfoDetail(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, SP_DRVINFO_DATA DriverInfoData, ref SP_DRVINFO_DETAIL_DATA_Ex DriverInfoDetailData)
        {
            bool ret;
            UInt32 requiredSize;

            // Calculating space is needed to store DriverInfoDetailData.
            ret = SetupDiGetDriverInfoDetail(DeviceInfoSet, DeviceInfoData, ref DriverInfoData, IntPtr.Zero, 0, out requiredSize);
            // The size query is expected to fail with ERROR_INSUFFICIENT_BUFFER. Any other
            // outcome, including an unexpected success, is returned as-is with
            // DriverInfoDetailData untouched.
            if (ret || !(Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER))
                return ret;

            // requiredSize covers the fixed part plus the whole hardware-ID and compatible-ID
            // character tail, so it can exceed Marshal.SizeOf of the struct.
            IntPtr pDI = Marshal.AllocHGlobal((int)requiredSize);
            SP_DRVINFO_DETAIL_DATA di = new SP_DRVINFO_DETAIL_DATA();
            // cbSize must be the fixed structure size, not requiredSize, because the native call
            // checks it to recognise the layout.
            di.cbSize = Marshal.SizeOf(typeof(SP_DRVINFO_DETAIL_DATA));
            // Only cbSize needs to land in the buffer; fDeleteOld is false because newly allocated
            // memory holds no previously marshaled strings to free.
            Marshal.StructureToPtr(di, pDI, false);

            // Retrieve driver information detail for a device information set and a particular device information element or * for a selected driver.
            ret = SetupDiGetDriverInfoDetail(DeviceInfoSet, DeviceInfoData, ref DriverInfoData, pDI, requiredSize, out requiredSize);

            // The buffer is freed on this early exit as well as at the end of the method.
            if (!ret)
            {
                Marshal.FreeHGlobal(pDI);
                return ret;
            }

            // Copies the fixed fields only; the tail beyond HardwareID's one-character buffer is
            // read by address below.
            di = (SP_DRVINFO_DETAIL_DATA)Marshal.PtrToStructure(pDI, typeof(SP_DRVINFO_DETAIL_DATA));

            DriverInfoDetailData.InfDate = di.InfDate;
            DriverInfoDetailData.SectionName = di.SectionName;
            DriverInfoDetailData.InfFileName = di.InfFileName;
            DriverInfoDetailData.DrvDescription = di.DrvDescription;

            // Address of the first tail character, found with OffsetOf so it follows the marshaled
            // layout.
            IntPtr pHardwareID = new IntPtr((Int64)pDI + (Int64)Marshal.OffsetOf(typeof(SP_DRVINFO_DETAIL_DATA), "HardwareID"));
            char* aHardwareID = (char*)pHardwareID;
            int len = 0;
            // Counts characters up to the first NUL, giving the hardware ID length without its
            // terminator.
            for (int i = 0; aHardwareID[i] != 0; i++)
                len++;

            // Characters to copy: the hardware ID, its NUL, then the CompatIDsLength characters of
            // the compatible-ID list. For example, hardware ID 'ABC' with the list 'X1\0Y22\0\0'
            // (8 characters) gives 3 + 1 + 8 = 12.
            int aWholeLen = len + 1 + (int)di.CompatIDsLength;
            char[] aWhole = new char[aWholeLen];
            Marshal.Copy(pHardwareID, aWhole, 0, aWholeLen);

            // CompatIDsOffset counts characters from the start of HardwareID; a value of 0 or 1 is
            // taken to mean there is no hardware ID, so the result is null rather than an empty
            // string.
            if (di.CompatIDsOffset <= 1)
                DriverInfoDetailData.HardwareID = null;
            else
            {
                char[] a = new char[len];
                Array.Copy(aWhole, a, len);
                DriverInfoDetailData.HardwareID = new string(a);
            }

            // An empty compatible-ID list yields null, not an empty array.
            if (di.CompatIDsLength == 0)
                DriverInfoDetailData.CompatIDs = null;
            else
            {
                // In the example CompatIDsOffset is 4, the index just past 'ABC' and its NUL.
                int CompatIDsOffset = (int)di.CompatIDsOffset;
                int lastOffset = CompatIDsOffset;

                List<string> all = new List<string>();
                // Scans every list character except the last, which is the extra NUL ending the
                // list; each earlier NUL closes one ID. In the example, i = 2 finds the NUL at
                // index 6 and adds 'X1' (size 4 + 2 - 4 = 2), and i = 6 finds index 10 and adds
                // 'Y22' (size 4 + 6 - 7 = 3).
                for (int i = 0; i < di.CompatIDsLength - 1; ++i)
                {
                    if (aWhole[CompatIDsOffset + i] == '\0')
                    {
                        int size = CompatIDsOffset + i - lastOffset;
                        char[] a = new char[size];
                        Array.Copy(aWhole, lastOffset, a, 0, size);
                        all.Add(new string(a));
                        // The next ID starts just after the NUL that was just found.
                        lastOffset = CompatIDsOffset + i + 1;
                    }
                }
                DriverInfoDetailData.CompatIDs = all.ToArray();
            }

            // All strings have already been copied into managed memory, so the native buffer can
            // be released.
            Marshal.FreeHGlobal(pDI);
            return ret;
        }

        /// <summary>
        /// Size must be set to Marshal.SizeOf of this struct before SetupDiEnumDeviceInterfaces
        /// uses it; the value differs between 32- and 64-bit processes because of the IntPtr field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            internal UInt32 Size;
            internal Guid InterfaceClassGuid;
            internal UInt32 Flags;
            internal IntPtr Reserved;
        }

        /// <summary>
        /// The same Size rule applies; DevInst is the device instance handle of the element.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_DEVINFO_DATA
        {
            internal UInt32 Size;
            internal Guid ClassGuid;
            internal UInt32 DevInst;
            internal IntPtr Reserved;
        }

        /// <summary>
        /// cbSize must hold the marshaled size, and FlagsEx takes the DI_FLAGSEX_* bits above. No
        /// CharSet is given, so DriverPath marshals as ANSI text of up to MAX_PATH characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_DEVINSTALL_PARAMS
        {
            internal int cbSize;
            internal uint Flags;
            internal uint FlagsEx;
            internal IntPtr hwndParent;
            internal IntPtr InstallMsgHandler;
            internal IntPtr InstallMsgHandlerContext;
            internal IntPtr FileQueue;
            internal UIntPtr ClassInstallReserved;
            internal uint Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string DriverPath;
        }

        /// <summary>
        /// CharSet.Unicode makes each ByValTStr an inline buffer of LINE_LEN UTF-16 characters;
        /// cbSize must be set to Marshal.SizeOf of this struct before enumerating.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DRVINFO_DATA
        {
            internal int cbSize;
            internal uint DriverType;
            internal UIntPtr Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            internal string Description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            internal string MfgName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            internal string ProviderName;
            internal System.Runtime.InteropServices.ComTypes.FILETIME DriverDate;
            internal UInt64 DriverVersion;
        }

        /// <summary>
        /// Fixed header of the detail buffer. HardwareID is the first character of a
        /// variable-length tail holding the hardware ID, its NUL and the compatible-ID list.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DRVINFO_DETAIL_DATA
        {
            internal int cbSize;
            internal System.Runtime.InteropServices.ComTypes.FILETIME InfDate;
            /// <summary>
            /// Position of the compatible-ID list, in characters from the start of HardwareID.
            /// </summary>
            internal UInt32 CompatIDsOffset;
            /// <summary>
            /// Length in characters of the compatible-ID list, counted here to include the final
            /// extra NUL that ends the list.
            /// </summary>
            internal UInt32 CompatIDsLength;
            internal UIntPtr Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            internal string SectionName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string InfFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            internal string DrvDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ANYSIZE_ARRAY)]
            internal string HardwareID;
        }

        /// <summary>
        /// Managed result of the wrapper: plain strings instead of fixed buffers, with the
        /// compatible IDs split into an array; it is not marshaled.
        /// </summary>
        internal struct SP_DRVINFO_DETAIL_DATA_Ex
        {
            internal System.Runtime.InteropServices.ComTypes.FILETIME InfDate;
            internal string SectionName;
            internal string InfFileName;
            internal string DrvDescription;
            internal string HardwareID;
            internal string[] CompatIDs;
        }
        #endregion PInvoke signatures
    }
}
