using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using Zalvazo.Devices.NativeMethods;
using System.Globalization;
using Zalvazo.Helpers;

namespace Zalvazo.Devices
{
    /// <summary>
    /// Handles talking to the device
    /// </summary>
    public class Device
    {
        #region Private members

        // [ VID_00008290&PID_0401&MI_00#000900000011#{7ca07bb3-6700-4576-bf78-d538b18417b9} ]

        string m_link;
        /// <summary>
        /// Guid.Empty when the link name has no GUID in its second segment, which ToString treats
        /// as USB.
        /// </summary>
        Guid m_transportGuid;
        ushort m_interface; // MI_00
        ushort m_interfaceColumn; // COL1 _ number is a method of distinguishing between multiple devices with the same VID and PID within the same composite device interface, but are supposed to have different functionalities.
        ushort m_portNo; // This is from "&0000&0000" and then after the bit mask windows assigns "000000" to the last four hext numbers which does not allow us to use unique port numbers without parsing each device's hardware registry key to find its location.

        // Note that details of the following have not been confirmed yet.
        uint m_interfaceAddress;
        /// <summary>
        /// These three, with m_portNo and m_interfaceAddress, come from the four '&amp;' fields of
        /// the second-to-last '#' segment and stay 0 when that segment is absent or short.
        /// </summary>
        ushort m_endpointType;
        ushort m_columnAddress;


        /// <summary>
        /// Sync and async handles are kept apart because overlapped I/O needs a handle opened with
        /// FILE_FLAG_OVERLAPPED; both may be open at once.
        /// </summary>
        SafeFileHandle m_deviceHandleSync;
        SafeFileHandle m_deviceHandleAsync;
        bool m_isAsyncHandle;

        ushort m_vid;
        ushort m_pid;
        ushort m_rev;

        /// <summary>
        /// Milliseconds, used only by the overlapped read and write paths.
        /// </summary>
        int m_readTimeout = 4000;
        int m_writeTimeout = 4000;

        /// <summary>
        /// Separate locks let one read and one write run at the same time; m_deviceCommsLock guards
        /// opening, closing and IOCTLs.
        /// </summary>
        private object m_writeLock = new object();
        private object m_readLock = new object();

        /// <summary>
        /// Auto-reset, so one signal cancels exactly one pending wait and is then consumed.
        /// </summary>
        AutoResetEvent m_abortRead = new AutoResetEvent(false);
        AutoResetEvent m_abortWrite = new AutoResetEvent(false);

        object m_deviceCommsLock = new object();

        Guid m_id = Guid.NewGuid();

        #endregion

        public Device(string link)
        {
            m_link = link;
            PR("ID: " + m_id);
            // Fills all parsed fields; anything not found keeps its default (0, or UInt16.MaxValue
            // for the interface and column).
            ParseLinkName(
                m_link,
                out m_transportGuid,
                out m_vid,
                out m_pid,
                out m_interfaceColumn,
                out m_interface,
                out m_rev,
                out m_portNo,
                out m_interfaceAddress,
                out m_endpointType,
                out m_columnAddress
            );
        }

        protected Device()
        {
        }

        /// <summary>
        /// The finalizer closes both handles if the owner did not.
        /// </summary>
        ~Device()
        {
            Close();
        }

        #region Public Properties

        public ushort Interface
        {
            get
            {
                return m_interface;
            }
        }

        public bool IsInterfacePresent
        {
            get
            {
                // UInt16.MaxValue marks "no MI_ field in the link name".
                return Interface != UInt16.MaxValue;
            }
        }

        public ushort InterfaceColumn
        {
            get
            {
                return m_interfaceColumn;
            }
        }

        public bool IsInterfaceColumnPresent
        {
            get
            {
                // UInt16.MaxValue marks "no COL field in the link name".
                return InterfaceColumn != UInt16.MaxValue;
            }
        }
        public ushort Vid
        {
            get
            {
                return m_vid;
            }
            protected set
            {
                m_vid = value;
            }
        }

        public ushort Pid
        {
            get
            {
                return m_pid;
            }
            protected set
            {
                m_pid = value;
            }
        }

        public ushort Rev
        {
            get
            {
                return m_rev;
            }
            protected set
            {
                m_rev = value;
            }
        }

        public ushort PortNo
        {
            get
            {
                return m_portNo;
            }
        }

        public uint InterfaceAddress
        {
            get
            {
                return m_interfaceAddress;
            }
        }

        public ushort EndpointType
        {
            get
            {
                return m_endpointType;
            }
        }

        public ushort ColumnAddress
        {
            get
            {
                return m_columnAddress;
            }
        }

        public string RevString
        {
            get
            {
                return RevisionToString(m_rev);
            }
        }

        public SafeFileHandle DeviceHandleSync
        {
            get
            {
                return m_deviceHandleSync;
            }
        }

        public SafeFileHandle DeviceHandleAsync
        {
            get
            {
                return m_deviceHandleAsync;
            }
        }

        /// <summary>
        /// Follows the mode of the most recent Open call, not necessarily the handle that is
        /// actually open.
        /// </summary>
        public SafeFileHandle DeviceHandle
        {
            get
            {
                if (m_isAsyncHandle)
                {
                    return DeviceHandleAsync;
                }
                else
                {
                    return DeviceHandleSync;
                }
            }
        }

        public int LastError
        {
            get
            {
                // Only meaningful right after a P/Invoke that sets the last error; any later
                // interop call can overwrite it.
                return Marshal.GetLastWin32Error();
            }
        }

        public bool IsAsyncHandle
        {
            get
            {
                return m_isAsyncHandle;
            }
        }

        public string LinkName
        {
            get
            {
                return m_link;
            }
        }

        public string LinkNameNoInterface
        {
            get
            {
                // Throws if the link holds no '#', since Remove(-1) is out of range.
                int index = m_link.LastIndexOf('#');
                return m_link.Remove(index);
            }
        }

        public Guid LinkGuid
        {
            get
            {
                return m_transportGuid;
            }
        }

        public int ReadTimeout
        {
            get
            {
                return m_readTimeout;
            }
            set
            {
                m_readTimeout = value;
            }
        }

        public int WriteTimeout
        {
            get
            {
                return m_writeTimeout;
            }
            set
            {
                m_writeTimeout = value;
            }
        }

        public bool IsOpen
        {
            get
            {
                return IsHandleOpen(m_deviceHandleSync) || IsHandleOpen(m_deviceHandleAsync);
            }
        }
        #endregion

        #region Public Methods

        public static bool IsHandleOpen(SafeHandle handle)
        {
            if (handle == null)
                return false;
            // SafeHandle can be invalid without being closed, so both flags are checked.
            return !handle.IsClosed && !handle.IsInvalid;
        }

        /// <summary>
        /// Opens a sync handle on demand; the call is serialized with Open and Close by
        /// m_deviceCommsLock.
        /// </summary>
        public bool SendIoctl(uint code, byte[] input, int inSize, byte[] output, int outsize)
        {
            bool result = false;
            int bytesReturned = 0;
            lock (m_deviceCommsLock)
            {
                // Open(false) also switches m_isAsyncHandle to sync, so DeviceHandle below is the
                // sync handle; the caller's mode is put back afterwards.
                bool async = m_isAsyncHandle;
                if (Open(false))
                {
                    result = Kernel32.DeviceIoControl(DeviceHandle, code, input, inSize, output, outsize, out bytesReturned, IntPtr.Zero);
                    if (result == false)
                    {
                        PR("SendIoctl: Error code: 0x" + LastError.ToString("x", CultureInfo.InvariantCulture) + " Vendor cmd: 0x" + Kernel32.CtlCodeToCode(code).ToString("x"));
                    }
                }
                else
                {
                    PR("SendIoctl: Handle failed to open");
                }
                m_isAsyncHandle = async;
            }
            return result;
        }

        public override string ToString()
        {
            string text = String.Empty;

            if (LinkGuid == BluetoothDevice.TransportGuid)
            {
                text += "BTH: ";
            }
            else if (LinkGuid == BtleDevice.TransportGuid)
            {
                text += "BLE: ";
            }
            else
            {
                text += "USB: ";
            }

            // Zero-valued IDs are left out; without both VID and PID the raw link name is returned
            // instead.
            if (m_portNo > 0)
                text += "Port:0x" + m_portNo.ToString("x", CultureInfo.InvariantCulture) + " ";
            if (m_vid > 0)
                text += "Vid:0x" + m_vid.ToString("x", CultureInfo.InvariantCulture) + " ";
            if (m_pid > 0)
                text += "Pid:0x" + m_pid.ToString("x", CultureInfo.InvariantCulture) + " ";
            if (m_interfaceColumn != UInt16.MaxValue)
                text += "Col:0x" + m_interfaceColumn.ToString("x", CultureInfo.InvariantCulture) + " ";
            if (m_interface != UInt16.MaxValue)
                text += "MI:0x" + m_interface.ToString("x", CultureInfo.InvariantCulture);

            if (m_vid > 0 && m_pid > 0)
            {
                return text;
            }
            else
            {
                return m_link;
            }
        }

        /// <summary>
        /// Sets the handle mode first, then returns early if a handle of that mode is already open,
        /// so repeated calls reuse one handle per mode.
        /// </summary>
        public virtual bool Open(bool async)
        {
            bool result = false;
            lock (m_deviceCommsLock)
            {
                int lastError = 0;
                m_isAsyncHandle = async;
                if (m_isAsyncHandle)
                {
                    if (IsHandleOpen(m_deviceHandleAsync))
                    {
                        return true;
                    }
                }
                else
                {
                    if (IsHandleOpen(m_deviceHandleSync))
                    {
                        return true;
                    }
                }

                // Some of the following has been defined in Visual Studio WDK\inc\api\winioctl.h
                // GENERIC_READ                 = 0x80000000L
                // GENERIC_WRITE                = 0x40000000L
                // GENERIC_EXECUTE              = 0x20000000L
                // GENERIC_ALL                  = 0x10000000L
                // FILE_SHARE_READ                 0x00000001  
                // FILE_SHARE_WRITE                0x00000002  
                // FILE_SHARE_DELETE               0x00000004  
                // CREATE_NEW          = 1;
                // CREATE_ALWAYS       = 2;
                // OPEN_EXISTING       = 3;
                // OPEN_ALWAYS         = 4;
                // TRUNCATE_EXISTING   = 5;
                // FILE_ATTRIBUTE_READONLY             0x00000001  
                // FILE_ATTRIBUTE_NORMAL               0x00000080  
                // FILE_ATTRIBUTE_TEMPORARY            0x00000100  
                // FILE_FLAG_OVERLAPPED   = 0x40000000;

                SafeFileHandle newDeviceHandle = Kernel32.CreateFile(

                    // "\\?\hid#vid_0738&pid_a215#6&2313ff5&2&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
                    m_link,

                    // GENERIC_READ | GENERIC_WRITE = (int)0xC0000000
                    -1073741824,

                    // FILE_READ_SHARE = FILE_WRITE_SHARE = 3 (THIS IS NEEDED)
                    3,

                    // lpSecurityAttributes = IntPtr.Zero (OPTIONAL)
                    IntPtr.Zero,

                    // dwCreationDisposition = OPEN_EXISTING (THIS IS NEEDED)
                    3,

                    // dwFlagsAndAttributes (THIS IS NEEDED)
                    // FILE_ATTRIBUTE_NORMAL | FILE_FLAG_OVERLAPPED
                    0x80 | (async ? 0x40000000 : 0),

                    // hTemplateFile = IntPtr.Zero (OPTIONAL)
                    IntPtr.Zero
                );

                // Read at once, before any other interop call can overwrite it.
                lastError = Marshal.GetLastWin32Error();

                if (IsHandleOpen(newDeviceHandle))
                {
                    PR("Open: " + (async ? "async" : "sync") + " handle for: " + LinkNameNoInterface);
                    result = true;
                }
                else
                {
                    PR("Handle for " + LinkNameNoInterface + " failed to open");
                }

                // Record the handle
                if (result)
                {
                    if (IsAsyncHandle)
                    {
                        m_deviceHandleAsync = newDeviceHandle;
                    }
                    else
                    {
                        m_deviceHandleSync = newDeviceHandle;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The IsOpen check sits outside the lock, so a handle opened concurrently after it may be
        /// left open.
        /// </summary>
        public virtual void Close()
        {
            if (IsOpen == false) return;
            PR("Close ID: " + m_id);
            lock (m_deviceCommsLock)
            {
                if (IsHandleOpen(m_deviceHandleSync))
                {
                    m_deviceHandleSync.Close();
                    // Marking the handle invalid after Close makes IsHandleOpen return false for
                    // it afterwards.
                    m_deviceHandleSync.SetHandleAsInvalid();
                    m_deviceHandleSync.Dispose();
                    PR("Close: Sync DeviceHandle for " + LinkNameNoInterface);
                }
                if (IsHandleOpen(m_deviceHandleAsync))
                {
                    m_deviceHandleAsync.Close();
                    m_deviceHandleAsync.SetHandleAsInvalid();
                    m_deviceHandleAsync.Dispose();
                    PR("Close: Async DeviceHandle for " + LinkNameNoInterface);
                }
            }
        }

        /// <summary>
        /// Synchronously or asynchronously read buffer from the hid device.
        /// Uses asynchronous operation if this device is configured for async by specifying as such in Open()
        /// </summary>
        public bool Read(byte[] data, out int bytesReceived)
        {
            return Read(data, out bytesReceived, IsAsyncHandle);
        }

        /// <summary>
        /// The timeout path reads on the async handle and does not open it; Open(true) must have
        /// succeeded first.
        /// </summary>
        public virtual bool Read(byte[] data, out int bytesRecieved, bool useTimeout)
        {
            bool result = false;
            bytesRecieved = 0;

            lock (m_readLock)
            {
                if (useTimeout)
                {
                    int iResult;
                    uint intBytesRead = 0;
                    // The overlapped struct lives on the stack and the buffer is pinned only
                    // inside the fixed block, so the wait must finish there.
                    NativeOverlapped ovlReadObj = new NativeOverlapped();
                    ManualResetEvent hReadEvent = new ManualResetEvent(false);
                    ovlReadObj.EventHandle = hReadEvent.SafeWaitHandle.DangerousGetHandle();
                    int waitReturnIndex;

                    unsafe
                    {
                        fixed (byte* numPtr = data)
                        {
                            //Perform Overlapped "Read"
                            Kernel32.ReadFile(DeviceHandleAsync, numPtr, data.Length, out iResult, &ovlReadObj);
                            WaitHandle[] waitHandles = { hReadEvent, m_abortRead };
                            waitReturnIndex = WaitHandle.WaitAny(waitHandles, ReadTimeout);
                            if (waitReturnIndex != 0)
                            {
                                Kernel32.CancelIo(DeviceHandleAsync);
                                Kernel32.GetOverlappedResult(DeviceHandleAsync, ref ovlReadObj, out intBytesRead, true);
                            }
                        }
                    }
                    switch (waitReturnIndex)
                    {
                        // A timeout counts as success with bytesRecieved = -1, so callers tell "no
                        // data" apart from a failure that returns false.
                        case WaitHandle.WaitTimeout:
                            //Device did not respond
                            Kernel32.CancelIo(DeviceHandleAsync);
                            result = true;
                            bytesRecieved = -1;
                            break;
                        case 0:
                            //We got a read
                            //Wait for the event to signal that the "Read" is complete
                            if (Kernel32.GetOverlappedResult(DeviceHandleAsync, ref ovlReadObj, out intBytesRead, true))
                            {
                                bytesRecieved = (int)intBytesRead;
                                result = true;
                            }
                            else
                            {
                                PR("ReadData: Failed NativeMethods.GetOverlappedResult: ErrorNo: " + LastError);
                            }
                            break;
                        // m_abortRead was signalled; the read is cancelled and reported as failed.
                        case 1:
                            //Read aborted
                            Kernel32.CancelIo(DeviceHandleAsync);
                            break;
                    }
                }
                else
                {
                    unsafe
                    {
                        fixed (byte* numPtr = data)
                        {
                            // Blocks with no timeout until the device delivers a report.
                            if (Kernel32.ReadFile(DeviceHandleSync, numPtr, data.Length, out bytesRecieved, null) == false)
                            {
                            }
                            else
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Synchronously or asynchronously write report data to the hid device.
        /// Uses asynchronous operation if this device is configured for async by specifying as such in Open().
        /// </summary>
        /// <param name="data">Report data</param>
        public bool Write(byte[] data, out int bytesWritten)
        {
            return Write(data, IsAsyncHandle, out bytesWritten);
        }

        public bool Write(byte[] data, bool useTimeout, out int bytesWritten)
        {
            return Write(data, 0, data.Length, useTimeout, out bytesWritten);
        }

        /// <summary>
        /// Opens the handle matching the chosen mode on demand, unlike Read.
        /// </summary>
        public virtual bool Write(byte[] data, int index, int length, bool useTimeout, out int bytesWritten)
        {
            bool result = false;
            lock (m_writeLock)
            {
                bytesWritten = 0;
                if (useTimeout)
                {
                    if (Open(true) == false) return false;
                    int iResult;
                    uint intBytesWritten = 0;
                    ManualResetEvent hWriteEvent = new ManualResetEvent(false);
                    NativeOverlapped ovlWriteObj = new NativeOverlapped();
                    ovlWriteObj.EventHandle = hWriteEvent.SafeWaitHandle.DangerousGetHandle();
                    int waitReturnIndex;

                    //Perform Overlapped "Write"
                    unsafe
                    {
                        // Pinning &data[index] throws when data is empty or index is outside the
                        // array.
                        fixed (byte* numPtr = &data[index])
                        {
                            bool success = Kernel32.WriteFile(DeviceHandleAsync, numPtr, length, out iResult, &ovlWriteObj);
                            WaitHandle[] waitHandles = { hWriteEvent, m_abortWrite };
                            waitReturnIndex = WaitHandle.WaitAny(waitHandles, WriteTimeout);
                            if (waitReturnIndex != 0)
                            {
                                Kernel32.CancelIo(DeviceHandleAsync);
                                Kernel32.GetOverlappedResult(DeviceHandleAsync, ref ovlWriteObj, out intBytesWritten, true);
                            }
                        }
                    }
                    switch (waitReturnIndex)
                    {
                        // A timeout returns false with bytesWritten = 0, unlike Read, which
                        // reports success.
                        case WaitHandle.WaitTimeout:
                            //Device did not respond
                            Kernel32.CancelIo(DeviceHandleAsync);
                            PR("Write: Failed: Write timed out.");
                            break;

                        case 0:
                            //We got a write
                            //Wait for the event to signal that the "Write" is complete
                            if (Kernel32.GetOverlappedResult(DeviceHandleAsync, ref ovlWriteObj, out intBytesWritten, true))
                            {
                                bytesWritten = (int)intBytesWritten;
                                result = true;
                            }
                            else
                            {
                                PR("Write: Failed NativeMethods.GetOverlappedResult: ErrorNo: " + LastError);
                            }
                            break;
                        case 1:
                            //Write aborted
                            Kernel32.CancelIo(DeviceHandleAsync);
                            break;
                    }
                }
                else
                {
                    if (Open(false) == false) return false;
                    unsafe
                    {
                        fixed (byte* numPtr = data)
                        {
                            // Pins the whole array and offsets the pointer by index, which equals
                            // pinning data[index].
                            if (Kernel32.WriteFile(DeviceHandleSync, numPtr + index, length, out bytesWritten, null) == false)
                            {
                                PR("Write Failed: ErrorNo: " + LastError + "\n");
                            }
                            else
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region Internal and private methods

        /// <summary>
        /// The GUID must be the first '_' or '&amp;' field of the second '#' segment; shorter or
        /// malformed text yields Guid.Empty.
        /// </summary>
        internal static Guid GetTransportGuid(string linkName)
        {
            Guid guid = Guid.Empty;
            string[] strParts = linkName.Split('#');
            if (strParts.Length < 2) return guid;
            strParts = strParts[1].Split('_', '&');
            try
            {
                // Compared against the length of a formatted GUID (36 characters) so short fields
                // are skipped without an exception.
                if (strParts[0].Length >= Guid.NewGuid().ToString().Length)
                {
                    guid = new Guid(strParts[0]);
                }
            }
            catch { }

            return guid;
        }

        internal static void ParseLinkName(string linkName, out Guid transportGuid, out ushort vid, out ushort pid, out ushort col, out ushort mi, out ushort rev,
            out ushort portNo, out uint interfaceAddress, out ushort endpointType, out ushort columnAddress)
        {
            ParseLinkName(linkName, out transportGuid, out vid, out pid, out col, out mi, out rev);
            ParseLinkName(linkName, out portNo, out interfaceAddress, out endpointType, out columnAddress);
        }

        internal static void ParseLinkName(string linkName, out ushort portNo, out uint interfaceAddress, out ushort endpointType, out ushort columnAddress)
        {
            portNo = 0;
            interfaceAddress = 0;
            endpointType = 0;
            columnAddress = 0;

            // [ VID_00008290&PID_0401&MI_00#000900000011#{7ca07bb3-6700-4576-bf78-d538b18417b9} ]

            string[] strParts = linkName.Split('#');
            if (strParts.Length < 4) return;

            // Takes the segment just before the trailing interface GUID, e.g. "1&2313ff5&0&0000"
            // gives port 1, address 0x2313ff5, type 0, column 0.
            string[] strParts2 = strParts[strParts.Length - 2].Split('&');
            if (strParts2.Length < 4) return;

            ushort.TryParse(strParts2[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out portNo);
            uint.TryParse(strParts2[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out interfaceAddress);
            ushort.TryParse(strParts2[2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out endpointType);
            ushort.TryParse(strParts2[3], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out columnAddress);
        }


        /// <summary>
        /// Both parsers run, and the second overwrites any field it finds, so with both formats
        /// present Type2 wins.
        /// </summary>
        internal static void ParseLinkName(string linkName, out Guid transportGuid, out ushort vid, out ushort pid, out ushort col, out ushort mi, out ushort rev)
        {
            transportGuid = GetTransportGuid(linkName);
            vid = 0;
            pid = 0;
            rev = 0;
            // UInt16.MaxValue rather than 0 because 0 is a valid MI and COL value.
            col = UInt16.MaxValue;
            mi = UInt16.MaxValue;
            ParseLinkNameType1(linkName, ref vid, ref pid, ref col, ref mi, ref rev);
            ParseLinkNameType2(linkName, ref vid, ref pid, ref col, ref mi, ref rev);
        }

        /// <summary>
        /// Splits on '_' first, so "vid_0738&amp;pid_2241&amp;mi_01" gives "0738&amp;pid",
        /// "2241&amp;mi", "01"; each value and the next key then share one '&amp;' piece.
        /// </summary>
        internal static void ParseLinkNameType2(string linkName, ref ushort vid, ref ushort pid, ref ushort col, ref ushort mi, ref ushort rev)
        {
            //\?\hid#vid_0738&pid_2241&mi_01#1&2313ff5&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}
            string[] strParts = linkName.Split('#');
            if (strParts.Length > 2)
            {
                string[] strIdParts = strParts[1].Split('_');

                if (strIdParts.Length != 0)
                {
                    foreach (string strIdPart in strIdParts)
                    {
                        string[] strIds = strIdPart.Split('&');
                        if (strIds.Length < 2) continue;
                        // Keys arrive as the second half of the previous piece, so this matches
                        // only when a part starts with VID.
                        if (strIds[0].StartsWith("VID", StringComparison.OrdinalIgnoreCase))
                        {
                            UInt32 tmp;
                            // Substring(2) drops two leading characters before parsing; it throws
                            // if the value is shorter than 2.
                            if (UInt32.TryParse(strIds[1].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmp) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIds[1].Substring(2) + " in to a hex number (VID)");
                            }
                            // Assigned even when parsing fails, so vid becomes 0, and values above
                            // 0xFFFF are truncated.
                            vid = (ushort)tmp;
                        }
                        if (strIds[0].StartsWith("PID", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIds[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIds[1] + " in to a hex number (PID)");
                            }
                        }
                        if (strIds[1].StartsWith("MI_", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIds[1].Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out mi) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIds[1].Substring(3) + " in to a hex number (MI)");
                            }
                        }
                        foreach (string strId in strIds)
                        {
                            if (strId.StartsWith("COL", StringComparison.OrdinalIgnoreCase))
                            {
                                if (UInt16.TryParse(strId.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out col) == false)
                                {
                                    PR("Device: ", "Failed to Parse: " + strId.Substring(3) + " in to a hex number (COL)");
                                }
                            }
                        }
                        if (strIds[0].StartsWith("REV", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIds[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rev) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIds[1] + " in to a hex number (REV)");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the form where every field is a "KEY_value" piece split on '&amp;', e.g.
        /// "VID_0738&amp;PID_2241&amp;MI_01" gives 0x738, 0x2241, 1.
        /// </summary>
        internal static void ParseLinkNameType1(string linkName, ref ushort vid, ref ushort pid, ref ushort col, ref ushort mi, ref ushort rev)
        {
            string[] strParts = linkName.Split('#');
            if (strParts.Length > 2)
            {
                string[] strIdParts = strParts[1].Split('&');

                if (strIdParts.Length != 0)
                {
                    foreach (string strIdPart in strIdParts)
                    {
                        if (strIdPart.StartsWith("VID_", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIdPart.Substring(4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vid) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIdPart.Substring(4) + " in to a hex number (VID)");
                            }
                        }
                        if (strIdPart.StartsWith("PID_", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIdPart.Substring(4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pid) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIdPart.Substring(4) + " in to a hex number (PID)");
                            }
                        }
                        if (strIdPart.StartsWith("MI_", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIdPart.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out mi) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIdPart.Substring(3) + " in to a hex number (MI)");
                            }
                        }
                        if (strIdPart.StartsWith("COL", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIdPart.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out col) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIdPart.Substring(3) + " in to a hex number (COL)");
                            }
                        }
                        if (strIdPart.StartsWith("REV_", StringComparison.OrdinalIgnoreCase))
                        {
                            if (UInt16.TryParse(strIdPart.Substring(4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rev) == false)
                            {
                                PR("Device: ", "Failed to Parse: " + strIdPart.Substring(4) + " in to a hex number (REV)");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logging sink; messages are currently discarded.
        /// </summary>
        internal static void PR(string header, string msg)
        {
        }

        internal virtual void PR(string msg)
        {
            PR("Device: ", msg);
        }

        static private string RevisionToString(ushort versionNumber)
        {
            String revNumberText = versionNumber.ToString("x", CultureInfo.InvariantCulture);
            return revNumberText;
        }
        #endregion
    }
}
