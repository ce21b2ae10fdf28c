namespace Zalvazo.Devices.WinUSB
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Microsoft.Win32.SafeHandles;
    using Zalvazo.Devices.NativeMethods;

    /// <summary>
    /// Wraps a device whose base handle is opened for overlapped I/O and layers a WinUSB interface
    /// handle on it; IsOpen tracks only the WinUSB handle.
    /// </summary>
    public class WinUSBDevice : Device, IDisposable
    {
        #region Static

        public static readonly Guid UsbDeviceGuid = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        #endregion Static

        #region Constants

        /// <summary>
        /// In milliseconds. Applied as each pipe's transfer-timeout policy at open, and used by
        /// Close as the longest wait for a pending read.
        /// </summary>
        private const UInt32 DEFAULT_PIPE_TIMEOUT = 4000;   // 4 Seconds

        #endregion

        #region Enums

        public enum PipeType
        {
            Bulk=0,
            Interrupt
        }

        #endregion

        #region Members

        /// <summary>
        /// Zero means not open. IsOpen depends on it and Close resets it, so it must only be
        /// non-zero while the WinUSB handle is live.
        /// </summary>
        IntPtr m_handle = System.IntPtr.Zero;
        DeviceInfo m_deviceInfo = new DeviceInfo();
        /// <summary>
        /// Signalling one of these ends the current timed read or write wait, and the transfer is
        /// then cancelled. Being auto-reset, one signal releases one wait.
        /// </summary>
        readonly AutoResetEvent m_abortRead = new AutoResetEvent(false);
        readonly AutoResetEvent m_abortWrite = new AutoResetEvent(false);
        /// <summary>
        /// Reset when a read starts and set when it ends, so Close can block until an in-flight
        /// read has returned.
        /// </summary>
        readonly ManualResetEvent m_pendingRead = new ManualResetEvent(false);
        bool m_isReadPending = false;

        #endregion

        #region Constructor

        public WinUSBDevice(string linkName) : base(linkName)
        {
            // Must be set before Open, because InitializeDevice applies it as the pipe policy;
            // changing it later does not change the pipes already opened.
            PipeTimeout = DEFAULT_PIPE_TIMEOUT;
        }

        #endregion

        #region Properties

        public UInt32 PipeTimeout { get; set; }
        public bool IsOpen { get { return m_handle != System.IntPtr.Zero; } }
        protected bool IsDisposed { get; set; }

        #endregion

        #region Member Functions

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Open the WinUSB device with default buffers
        /// </summary>
        /// <returns>True is the device is ready</returns>
        public virtual bool Open()
        {
            bool ret = false;
            // The base handle is opened for overlapped I/O because the timed reads and writes
            // below pass an OVERLAPPED structure to WinUSB.
            if (base.Open(true))
            {
                ret = this.InitializeDevice(base.DeviceHandleAsync, ref m_handle, ref m_deviceInfo, PipeTimeout);
            }
            int iResult = 0;
            iResult = Marshal.GetLastWin32Error();
            return ret;
        }
        /// <summary>
        /// see <see cref="Zalvazo.Devices.Device"/>
        /// </summary>
        public override bool Open(bool async)
        {
            // A synchronous open is rejected, since Open always opens asynchronously.
            if (!async)
            {
                throw new InvalidOperationException("WinUSB devices can only be opened asyncronusly. Please used the Open() function.");
            }
            return this.Open();
        }
        
        /// <summary>
        /// see <see cref="Zalvazo.Devices.Device"/>
        /// </summary>
        public override void Close()
        {
            // Order matters: cancel and wait out any pending read, then free the WinUSB handle,
            // then close the base file handle the WinUSB handle was initialised from.
            if (m_handle != System.IntPtr.Zero)
            {
                #region Check Pending IO

                // Is there a bulk read pending?
                if (m_isReadPending)
                {
                    // If it has not closed then
                    // cancel the IO
                    if (!DeviceHandleAsync.IsClosed)
                    {
                        // This call forces the Kernel to stop pending IO
                        Zalvazo.Devices.NativeMethods.Kernel32.CancelIo(DeviceHandleAsync);
                    }

                    // Wait for read to end, better only blocking out the timeout for the pipe
                    this.m_pendingRead.WaitOne((Int32)this.PipeTimeout);
                }
                #endregion

                // A failed free is only reported; the handle is cleared anyway, so the object
                // always ends up closed.
                if (!NativeMethods.WinUSB.WinUsb_Free(m_handle))
                {
                    PR("Close: WinUsb_Free failed: ErrorNo: " + LastError);
                }

                // At this point we can no longer use the objects state data
                // The caller should check for Is Open and use old state data locally.
                m_handle = System.IntPtr.Zero;
            }

            // Close the base device
            base.Close();
        }

        /// <summary>
        /// see <see cref="Zalvazo.Devices.Device"/>
        /// </summary>
        public override bool Read(byte[] data, out Int32 bytesRecieved, bool useTimeout)
        {
            return Read(data, out bytesRecieved, useTimeout, PipeType.Bulk);
        }
        
        /// <summary>
        /// Special read function used when the read must happen on a 
        /// different endpoint.
        /// </summary>
        /// <param name="data">Buffer to store recieved data</param>
        /// <param name="bytesRecieved">Actalt number of bytes recieved</param>
        /// <param name="useTimeout">True will use the Device PipeTimeout</param>
        /// <param name="type">Pipe enumeration to specify Bulk or Interrput pipe</param>
        /// <returns>True is successful and data is valid</returns>
        public unsafe bool Read(byte[] data, out Int32 bytesRecieved, bool useTimeout, PipeType type)
        {
            bool success = false;

            bytesRecieved = 0;
            UInt32 slNumberOfBytesTransferred = 0;

            // Reset pending flag
            m_pendingRead.Reset();
            // The flag and event mark a read in flight for Close. Both are cleared on every exit
            // path at the end of this method.
            this.m_isReadPending = true;

            // Bulk IN by default. Pipe ids come from the endpoints found in InitializeDevice.
            byte pipe = m_deviceInfo.BulkInPipe;
            if (type == PipeType.Interrupt)
            {
                pipe = m_deviceInfo.InterruptInPipe;
            }

            if (useTimeout)
            {
                var overlapped = new System.Threading.NativeOverlapped();

                // The transfer signals this event when it completes, which is wait index 0 below.
                var memBlockOverlapped = new ManualResetEvent(false);
                overlapped.EventHandle = memBlockOverlapped.SafeWaitHandle.DangerousGetHandle();

                int waitIndex;
                fixed (byte* pbData = data)
                {
                    // Begin the read operation. This may return true, in 
                    // which case there is data ready to be processed.
                    var retVal = NativeMethods.WinUSB.WinUsb_ReadPipe(this.m_handle, pipe, pbData, (uint)data.Length, out slNumberOfBytesTransferred, &overlapped);

                    // Wait for the watch handle to be signaled or the read timeout to elapse.
                    waitIndex = ManualResetEvent.WaitAny(new WaitHandle[] { memBlockOverlapped, m_abortRead }, this.ReadTimeout);

                    // On abort or timeout, cancel and wait for the transfer to finish while the buffer is still pinned.
                    if (waitIndex != 0 && DeviceHandleAsync != null && !DeviceHandleAsync.IsClosed)
                    {
                        NativeMethods.Kernel32.CancelIo(this.DeviceHandleAsync);
                        NativeMethods.WinUSB.WinUsb_GetOverlappedResult(this.m_handle, ref overlapped, out slNumberOfBytesTransferred, true);
                    }
                }

                // Check state from the wait operation.
                switch (waitIndex)
                {
                    case 0: // DeviceHandle Read
                        // The event is already signalled, so waiting here returns at once with the
                        // transferred count.
                        if (!NativeMethods.WinUSB.WinUsb_GetOverlappedResult(this.m_handle, ref overlapped, out slNumberOfBytesTransferred, true))
                        {
                            PR("Read: Failed NativeMethods.GetOverlappedResult: ErrorNo: " + LastError);
                        }
                        else
                        {
                            success = true;
                        }
                        break;

                    // An abort or a timeout cancels the transfer and reports failure with zero
                    // bytes.
                    case 1: // m_abortRead
                        if (DeviceHandleAsync != null && !DeviceHandleAsync.IsClosed)
                        {
                            // Kill the transfer
                            NativeMethods.Kernel32.CancelIo(this.DeviceHandleAsync);
                        }
                        success = false;
                        slNumberOfBytesTransferred = 0;
                        break;

                    case WaitHandle.WaitTimeout:
                        if (DeviceHandleAsync != null && !DeviceHandleAsync.IsClosed)
                        {
                            // Kill the transfer
                            NativeMethods.Kernel32.CancelIo(this.DeviceHandleAsync);
                        }
                        success = false;
                       slNumberOfBytesTransferred = 0;
                        break;
                }
            }
            else
            {
                // Do a 'forever' blocking read.
                fixed (byte* pbData = data)
                {
                    // Param 6 null then call is blocking
                    if (!NativeMethods.WinUSB.WinUsb_ReadPipe(this.m_handle, pipe, pbData, (uint)data.Length, out slNumberOfBytesTransferred, null))
                    {
                    }
                    else
                    {
                        success = true;
                    }
                }
            }

            bytesRecieved = (Int32)slNumberOfBytesTransferred;

            // Signalled regardless of outcome, so a Close waiting on a pending read is released.
            m_pendingRead.Set();
            this.m_isReadPending = false;

            return success;
        }

        /// <summary>
        /// see <see cref="Zalvazo.Devices.Device"/>
        /// </summary>
        public override bool Write(byte[] data, int index, int length, bool useTimeout, out Int32 bytesWritten)
        {
            return Write(data, index, length, useTimeout, out bytesWritten, PipeType.Bulk);
        }

        /// <summary>
        /// Special write function used when the write must happen on a 
        /// different endpoint.
        /// </summary>
        /// <param name="data">Data to write</param>
        /// <param name="index">Zero configured index</param>
        /// <param name="length">Length of data to write</param>
        /// <param name="useTimeout">True to use default timeout</param>
        /// <param name="bytesWritten">Actual number of bytes written</param>
        /// <param name="type">The pipe to use</param>
        /// <returns></returns>
        public unsafe bool Write(byte[] data, int index, int length, bool useTimeout, out Int32 bytesWritten, PipeType type)
        {
            bool success = false;
            bytesWritten = 0;

            UInt32 slNumberOfBytesTransferred;

            UInt32 bSent = 0;

            // Bulk OUT by default; Interrupt selects the interrupt OUT endpoint found at open.
            byte pipe = m_deviceInfo.BulkOutPipe;
            if (type == PipeType.Interrupt)
            {
                pipe = m_deviceInfo.InterruptOutPipe;
            }

            if (useTimeout)
            {
                var memBlockOverlapped = new ManualResetEvent(false);
                int waitIndex;

                var overlapped = new System.Threading.NativeOverlapped();
                overlapped.EventHandle = memBlockOverlapped.SafeWaitHandle.DangerousGetHandle();

                // Pins from data[index], so index must lie inside data and index + length must not
                // exceed data.Length.
                fixed (byte* pbData = &data[index])
                {
                    // Begin the write operation. This operation may return 
                    // true, in which case the data was written.
                    var retVal = NativeMethods.WinUSB.WinUsb_WritePipe(m_handle, pipe, pbData, (uint)length, out slNumberOfBytesTransferred, &overlapped);

                    // Wait for the watch handle to be signaled or the write timeout to elapse.
                    waitIndex = ManualResetEvent.WaitAny(new WaitHandle[] { memBlockOverlapped, m_abortWrite }, this.WriteTimeout);

                    // On abort or timeout, cancel and wait for the transfer to finish while the buffer is still pinned.
                    if (waitIndex != 0)
                    {
                        NativeMethods.Kernel32.CancelIo(DeviceHandleAsync);
                        NativeMethods.Kernel32.GetOverlappedResult(DeviceHandleAsync, ref overlapped, out bSent, true);
                    }
                }

                // Check state from the wait operation.
                switch (waitIndex)
                {
                    case 0: // DeviceHandle Write
                        if (!NativeMethods.Kernel32.GetOverlappedResult(DeviceHandleAsync, ref overlapped, out bSent, true))
                        {
                            PR("Write: Failed NativeMethods.GetOverlappedResult: ErrorNo: " + LastError);
                        }
                        else
                        {
                            bytesWritten = (Int32)bSent;
                            success = true;
                        }
                        break;

                    // On abort or timeout the transfer is cancelled and the method returns false
                    // with bytesWritten 0.
                    case 1: // m_abortWrite
                        NativeMethods.Kernel32.CancelIo(DeviceHandleAsync);
                        break;

                    case WaitHandle.WaitTimeout:
                        NativeMethods.Kernel32.CancelIo(DeviceHandleAsync);
                        break;
                }
            }
            else
            {
                // Pins the whole array and offsets the pointer by index; the same bounds rule as
                // the timed path applies.
                fixed (byte* pbData = data)
                {
                    if (!NativeMethods.WinUSB.WinUsb_WritePipe(m_handle, pipe, pbData + index, (uint)length, out bSent, null))
                    {
                        PR("Write Failed: ErrorNo: " + LastError + "\n");
                    }
                    else
                    {
                        bytesWritten = (Int32)bSent;
                        success = true;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// see <see cref="Zalvazo.Devices.Device"/>
        /// </summary>
		public virtual bool InitializeDevice(		
            SafeFileHandle deviceHandle, 
            ref IntPtr winUsbHandle, 
            ref DeviceInfo myDeviceInfo, 
            UInt32 pipeTimeout)
        {
			bool status = false;
            try
            {
                #region Intialize Structures
                var interfaceDescriptor = new NativeMethods.WinUSB.USB_INTERFACE_DESCRIPTOR
                {
                    Length = 0,
                    DescriptorType = 0,
                    InterfaceNumber = 0,
                    AlternateSetting = 0,
                    NumEndpoints = 0,
                    InterfaceClass = 0,
                    InterfaceSubClass = 0,
                    InterfaceProtocol = 0,
                    Interface = 0
                };

                var pipeInformation = new NativeMethods.WinUSB.WINUSB_PIPE_INFORMATION
                {
                    PipeType = NativeMethods.WinUSB.USBD_PIPE_TYPE.UsbdPipeTypeControl,
                    PipeId = 0x0,
                    MaximumPacketSize = 0x0,
                    Interval = 0x0
                };
                #endregion

                // Initialize the interface.
                status = NativeMethods.WinUSB.WinUsb_Initialize(deviceHandle, ref winUsbHandle);
                if (status)
                {
                    // Get the first interface settings.
                    status = NativeMethods.WinUSB.WinUsb_QueryInterfaceSettings(winUsbHandle, 0, ref interfaceDescriptor);
                    if (status)
                    {
                        // Find the Bulk or Interrupt endpoint in the bulk IN and OUT pipes.
                        for (var pipeIndex = 0; pipeIndex <= (interfaceDescriptor.NumEndpoints - 1); pipeIndex++)
                        {
                            // Get information about the current endpoint.
                            NativeMethods.WinUSB.WinUsb_QueryPipe(winUsbHandle, 0, Convert.ToByte(pipeIndex), ref pipeInformation);

                            // Is it a Bulk or Interrupt pipe?
                            switch (pipeInformation.PipeType)
                            {
                                // Bulk
                                case NativeMethods.WinUSB.USBD_PIPE_TYPE.UsbdPipeTypeBulk:
                                    if (UsbEndpointDirectionIn(pipeInformation.PipeId))
                                    {
                                        // Is it an IN endpoint?
                                        myDeviceInfo.BulkInPipe = pipeInformation.PipeId;
                                        // MUST not have short packet or AbortPipe will fail.
                                        status = SetPipePolicy(winUsbHandle, myDeviceInfo.BulkInPipe, NativeMethods.WinUSB.POLICY_TYPE.IGNORE_SHORT_PACKETS, false);
                                        if (status)
                                        {   // Apply software timeout
                                            // The timeout is in milliseconds; WinUSB cancels a
                                            // transfer on this pipe that runs longer.
                                            status = SetPipePolicy(winUsbHandle, myDeviceInfo.BulkInPipe, NativeMethods.WinUSB.POLICY_TYPE.PIPE_TRANSFER_TIMEOUT, pipeTimeout);
                                        }
                                    }
                                    else
                                    {
                                        // Endpoint is an OUT endpoint.
                                        myDeviceInfo.BulkOutPipe = pipeInformation.PipeId;
                                        status = SetPipePolicy(winUsbHandle, myDeviceInfo.BulkOutPipe, NativeMethods.WinUSB.POLICY_TYPE.IGNORE_SHORT_PACKETS, false);
                                        if (status)
                                        {   // Apply software timeout
                                            status = SetPipePolicy(winUsbHandle, myDeviceInfo.BulkOutPipe, NativeMethods.WinUSB.POLICY_TYPE.PIPE_TRANSFER_TIMEOUT, pipeTimeout);
                                        }
                                    }
                                    break;

                                case NativeMethods.WinUSB.USBD_PIPE_TYPE.UsbdPipeTypeInterrupt:
                                    if (UsbEndpointDirectionIn(pipeInformation.PipeId))
                                    {
                                        // Is it an IN endpoint?
                                        myDeviceInfo.InterruptInPipe = pipeInformation.PipeId;
                                        // MUST not have short packet or AbortPipe will fail.
                                        status = SetPipePolicy(winUsbHandle, myDeviceInfo.InterruptInPipe, NativeMethods.WinUSB.POLICY_TYPE.IGNORE_SHORT_PACKETS, false);
                                        if (status)
                                        {   // Apply software timeout
                                            status = SetPipePolicy(winUsbHandle, myDeviceInfo.InterruptInPipe, NativeMethods.WinUSB.POLICY_TYPE.PIPE_TRANSFER_TIMEOUT, pipeTimeout);
                                        }
                                    }
                                    else
                                    {
                                        // Endpoint is an OUT endpoint.
                                        myDeviceInfo.InterruptOutPipe = pipeInformation.PipeId;
                                        status = SetPipePolicy(winUsbHandle, myDeviceInfo.InterruptOutPipe, NativeMethods.WinUSB.POLICY_TYPE.IGNORE_SHORT_PACKETS, false);
                                        if (status)
                                        {   // Apply software timeout
                                            status = SetPipePolicy(winUsbHandle, myDeviceInfo.InterruptOutPipe, NativeMethods.WinUSB.POLICY_TYPE.PIPE_TRANSFER_TIMEOUT, pipeTimeout);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                return status;
            }
            catch (Exception ex)
            {
                PR("InitializeDevice: " + ex);
                throw;
            }
        }
        
        static internal void PR(string message)
        {
        }

        #endregion
        #region Member Functions

        /// <summary>
        /// see <see cref="System.IDisposable"/>
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Safe to call more than once. Close runs only on the disposing path.
            if (this.IsDisposed)
                return;

            if (disposing)
            {
                Close();
            }
            this.IsDisposed = true;
        }

        /// <summary>
        /// For one-byte policies such as IGNORE_SHORT_PACKETS; sizeof(bool) is 1 in C#.
        /// </summary>
        static private bool SetPipePolicy(
            IntPtr winUsbHandle, 
            byte pipeId, 
            NativeMethods.WinUSB.POLICY_TYPE policyType, 
            bool value)
        {
            try
            {
                bool status = NativeMethods.WinUSB.WinUsb_SetPipePolicy(winUsbHandle, pipeId, policyType, (UInt32)sizeof(bool), ref value);
                return status;
            }
            catch (AccessViolationException)
            {
                return false;
            }
            catch (Exception ex)
            {
                PR("SetPipePolicy: " + ex);
                throw;
            }
        }

        /// <summary>
        /// For four-byte policies such as PIPE_TRANSFER_TIMEOUT.
        /// </summary>
        static private bool SetPipePolicy(
            IntPtr winUsbHandle, 
            byte pipeId, 
            NativeMethods.WinUSB.POLICY_TYPE policyType, 
            UInt32 value)
        {
            try
            {
                bool status = NativeMethods.WinUSB.WinUsb_SetPipePolicy1(winUsbHandle, pipeId, policyType, (UInt32)sizeof(UInt32), ref value);
                return status;
            }
            catch (AccessViolationException)
            {
                return false;
            }
            catch (Exception ex)
            {
                PR("SetPipePolicy: " + ex);
                throw;
            }
        }

        /// <summary>
        /// Bit 7 of a USB endpoint address gives the direction: 0x81 is IN, 0x01 is OUT.
        /// </summary>
        static private bool UsbEndpointDirectionIn(int endpointAddress)
        {
            try
            {
                bool result = false;

                if ((endpointAddress & 0x80) == 0x80)
                {
                    result = true;
                }

                return result;
            }
            catch (Exception ex)
            {
                PR("UsbEndpointDirectionIn: " + ex);
                throw;
            }
        }

        #endregion
    }
}
