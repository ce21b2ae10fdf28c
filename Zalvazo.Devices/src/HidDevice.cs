/*
 * Wraps a Windows HID device. The constructor opens the link, reads the vendor, product and
 * version attributes, and caches the report capabilities and feature value capabilities from the
 * preparsed data. Later calls reuse those cached lengths to size feature and output report
 * buffers. Every exchange first calls Open and then runs under m_commsLock, so calls from several
 * threads reach the device one at a time. The int-returning transfers give 0 on success, the Win32
 * error when the HID call fails, and -1 when the device cannot be opened; the string getters
 * return null on any failure.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using Zalvazo.Devices.NativeMethods;
using Zalvazo.Exceptions;

namespace Zalvazo.Devices
{
	public class HidDevice : Device, IDisposable
	{
		/// <summary>
		/// Serialises every handle operation in this class, including the constructor's attribute
		/// and capability reads.
		/// </summary>
		private object m_commsLock = new object();
		/// <summary>
		/// Prefix put on every debug message and on the open-failure exception text.
		/// </summary>
		private const string DebugHeader = "HidDevice: ";

		/// <summary>
		/// Characters of the buffer that takes a device instance id.
		/// </summary>
		public const int INSTANCE_BUFFER_SIZE = 256;

        /// <summary>
        /// Filled once by the constructor. If the preparsed data could not be read, or the
        /// protected constructor was used, it stays zeroed and every report length in it is 0.
        /// </summary>
        private HID.HIDP_CAPS m_caps;
        /// <summary>
        /// One entry per feature value capability; null unless the constructor read the preparsed
        /// data.
        /// </summary>
        private HID.HIDP_VALUE_CAPS[] m_featureValueCaps;

        #region Private member variables

		/// <summary>
		/// Cached product string. Empty means not yet read or last read failed, so the next call
		/// asks the device again.
		/// </summary>
		string m_productString = null;
		/// <summary>
		/// Cached manufacturer string, with the same rule that empty means retry.
		/// </summary>
		string m_manufacturer = null;
		/// <summary>
		/// Written on every serial number read but never served back as a cache.
		/// </summary>
		string m_serialNumber = null;

		#endregion

		#region Constructors

		public HidDevice(string linkName)
			: base(linkName)
		{
			// Failing to open is fatal here, unlike the query methods, which return null or -1
			// instead.
			if (Open())
			{
				lock (m_commsLock)
				{
					HID.HIDD_ATTRIBUTES attributes = new HID.HIDD_ATTRIBUTES();
					// HidD_GetAttributes requires Size to hold the structure size before the call.
					attributes.Size = Marshal.SizeOf(typeof(HID.HIDD_ATTRIBUTES));

					if (HID.HidD_GetAttributes(DeviceHandleSync, ref attributes))
					{
						PR("Vid = 0x" + attributes.VendorID.ToString("x") + ", Pid = 0x" + attributes.ProductID.ToString("x"));
                        // Zero attributes leave the values already set by the base class
                        // untouched.
                        if (attributes.VendorID > 0) Vid = attributes.VendorID;
                        if (attributes.ProductID > 0) Pid = attributes.ProductID;
                        if (attributes.VersionNumber > 0) Rev = attributes.VersionNumber;
					}

                    IntPtr preparsedData = IntPtr.Zero;
                    // HID.dll allocates the preparsed data; it is released with
                    // HidD_FreePreparsedData once both capability queries have used it.
                    if (HID.HidD_GetPreparsedData(DeviceHandleSync, out preparsedData))
                    {
                        m_caps = new HID.HIDP_CAPS();
                        HID.HidP_GetCaps(preparsedData, ref m_caps);

                        // bc goes in as the array length and comes back as the number of entries
                        // written.
                        ushort bc = (ushort)m_caps.NumberFeatureValueCaps;
                        m_featureValueCaps = new HID.HIDP_VALUE_CAPS[bc];
                        HID.HidP_GetValueCaps(HID.HidP_Report_Type.HidP_Feature, m_featureValueCaps, ref bc, preparsedData);
                        
                        HID.HidD_FreePreparsedData(preparsedData);
                    }
				}
			}
			else
			{
				throw new DeviceException(DebugHeader + "Failed to open the device");
			}
		}

		protected HidDevice()
		{}

        #endregion

        #region Public properties

        public static Guid InterfaceGuid
        {
            get 
            {
                Guid guid;
                // HidD_GetHidGuid supplies the device interface class GUID that HID devices
                // register under, for use in enumeration.
                HID.HidD_GetHidGuid(out guid);
                return guid;
            }
        }

        public HID.HIDP_CAPS Capabilities
        {
            get { return m_caps; }
        }

        public HID.HIDP_VALUE_CAPS[] FeatureValueCapabilities
        {
            get { return m_featureValueCaps;  }
        }

		public string FriendlyName
		{
			get
			{
				// Serves the cached product string when there is one, otherwise queries the
				// device.
				return GetNameFromDevice();
			}
		}

        public string SerialNumber
        {
            get
            {
                // Queries the device on every read, because the serial number is not taken from
                // the cache.
                return GetSerialNumberFromDevice();
            }
        }

        public string Manufacturer
        {
            get
            {
                return GetManufacturerStringFromDevice();
            }
        }

		#endregion

        #region IDispose interface functions

		/// <summary>
		/// Set once Dispose(bool) has closed the handle; derived classes can read it but not change
		/// it.
		/// </summary>
		protected bool IsDisposed
		{
			get;
			private set;
		}

		public void Dispose()
		{
			// Usual dispose pattern: release through the virtual overload, then skip finalization.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Public member functions

		/// <summary>
		/// Opens the synchronous handle that the report, string and attribute calls use.
		/// </summary>
		public bool Open()
		{
			return Open(false);
		}

		/// <summary>
		/// Reads into a 128-character buffer and trims surrounding whitespace. A failed call logs
		/// the Win32 error, stores an empty string and returns null. If the device will not open,
		/// it returns null and leaves the stored value alone.
		/// </summary>
		public string GetSerialNumberFromDevice()
		{
			if (Open())
			{
				lock(m_commsLock)
				{
					StringBuilder productString = new StringBuilder(128);
					if (HID.HidD_GetSerialNumberString(DeviceHandle, productString, (uint)productString.Capacity))
					{
						m_serialNumber = productString.ToString().Trim();
					}
					else
					{
						PR("GetSerialNumberFromDevice: HidD_GetSerialNumberString: Error: " + Marshal.GetLastWin32Error());
						m_serialNumber = string.Empty;
						return null;
					}
				}
				return m_serialNumber;
			}
			else
				return null;
		}

		public string GetManufacturerStringFromDevice()
		{
			// Only a non-empty cached value skips the device query; an empty one, left by a failed
			// read, causes a retry.
			if (string.IsNullOrEmpty(m_manufacturer) == false)
				return m_manufacturer;

			if (Open())
			{
				lock(m_commsLock)
				{
					StringBuilder manufacturerString = new StringBuilder(128);
					if (HID.HidD_GetManufacturerString(DeviceHandle, manufacturerString, (uint)manufacturerString.Capacity))
					{
						m_manufacturer = manufacturerString.ToString().Trim();
					}
					else
					{
						PR("GetManufacturerStringFromDevice: HidD_GetManufacturerString: Error: " + Marshal.GetLastWin32Error());
						m_manufacturer = string.Empty;
						return null;
					}
				}
				return m_manufacturer;
			}
			return null;
		}

		public string GetNameFromDevice()
		{
			// Same caching as the manufacturer string: only a non-empty product string is reused.
			if (string.IsNullOrEmpty(m_productString) == false)
				return m_productString;

			if (Open())
			{
				lock(m_commsLock)
				{
					StringBuilder productString = new StringBuilder(128);
					if (HID.HidD_GetProductString(DeviceHandle, productString, (uint)productString.Capacity))
					{
						m_productString = productString.ToString().Trim();
					}
					else
					{
						PR("GetNameFromDevice: HidD_GetProductString: Error: " + Marshal.GetLastWin32Error());
						m_productString = string.Empty;
						return null;
					}
				}
				return m_productString;
			}
			return null;

		}


		/// <summary>
		/// Reads the feature report whose id is in buffer[0] into the same buffer, using its full
		/// length. The delay, in milliseconds, runs only after a success and while the lock is
		/// still held, so it also holds back other callers.
		/// </summary>
		public int GetFeature(ref byte[] buffer, int delay)
		{
			int errorCode = -1;

			if (Open())
			{
				lock (m_commsLock)
				{
					if (!HID.HidD_GetFeature(DeviceHandle, buffer, buffer.Length))
					{
						errorCode = Marshal.GetLastWin32Error();
						PR("GetFeature: Id: " + buffer[0] + " Error: " + errorCode + "\n");
					}
					else
					{
						if (delay != 0)
							Thread.Sleep(delay);
						errorCode = 0;
					}
				}
			}
			return errorCode;
		}

		public int GetFeature(ref byte[] buffer)
		{	// 20ms is the default delay
			return GetFeature(ref buffer, 20);
		}

		public virtual byte[] GetFeature(byte featureId, int delay)
		{
			// Sized from the cached capabilities, so it depends on the constructor having read the
			// preparsed data. Byte 0 carries the report id and the rest are zero before the read.
			byte[] DataBuf = new byte[m_caps.FeatureReportByteLength];
			DataBuf[0] = featureId;

            // Any nonzero result, including -1 for a device that would not open, becomes a null
            // return.
            if (GetFeature(ref DataBuf, delay) != 0)
            {
                DataBuf = null;
            }
            return DataBuf;
		}

		public virtual byte[] GetFeature(byte featureId)
		{	// 20ms is the default delay
			return GetFeature(featureId, 20);
		}

		public byte[] GetFeature(FeatureIds.FeatureId id)
		{
			// Casts the enum to its report id and goes through the virtual overload with its 20 ms
			// delay.
			return GetFeature((byte)id);
		}

		public virtual int SetFeature(byte[] buffer, int delay)
		{
			int errorCode = -1;

			if (Open())
			{
				lock (m_commsLock)
				{
                    // Short buffers are zero-padded to the feature report length; for example, a
                    // 3-byte buffer with a length of 9 goes out as 9 bytes, the last 6 zero.
                    // Longer buffers are sent unchanged.
                    buffer = CorrectBufferSize(buffer, (int)this.Capabilities.FeatureReportByteLength);
					if (!HID.HidD_SetFeature(DeviceHandle, buffer, buffer.Length))
					{
						errorCode = Marshal.GetLastWin32Error();
						PR("SetFeature: Id: " + buffer[0] + " Error: " + errorCode.ToString(CultureInfo.InvariantCulture));
					}
					else
					{
						if (delay != 0)
							Thread.Sleep(delay);
						errorCode = 0;
					}
				}
			}
			return errorCode;
		}

		public virtual int SetFeature(byte[] buffer)
		{	// 20ms is the default delay
			return SetFeature(buffer, 20);
		}

		public int SetReport(byte[] buffer, int delay)
		{
			int errorCode = -1;

			if (Open())
			{
				lock (m_commsLock)
				{
					// Padded to the output report length in the same way as SetFeature pads
					// feature reports.
					buffer = CorrectBufferSize(buffer, (int)this.Capabilities.OutputReportByteLength);
					if (!HID.HidD_SetOutputReport(DeviceHandle, buffer, buffer.Length))
					{
						errorCode = Marshal.GetLastWin32Error();
						PR("SetReport: Error: " + errorCode.ToString(CultureInfo.InvariantCulture) + "\n");
					}
					else
					{
						if (delay != 0)
							Thread.Sleep(delay);
						errorCode = 0;
					}
				}
			}
			return errorCode;
		}

		public int SetReport(byte[] buffer)
		{	// 20ms is the default delay
			return SetReport(buffer, 20);
		}

		/// <summary>
		/// Unlike the other transfers, this one neither pads nor delays: the caller supplies a
		/// buffer of the input report length, with the report id in byte 0.
		/// </summary>
		public int GetReport(ref byte[] buffer)
		{
			int errorCode = -1;

			if (Open())
			{
				lock (m_commsLock)
				{
					if (!HID.HidD_GetInputReport(DeviceHandle, buffer, buffer.Length))
					{
						errorCode = Marshal.GetLastWin32Error();
						PR("GetReport: Id: " + buffer[0] + " Error: " + errorCode + "\n");
					}
					else
					{
						errorCode = 0;
					}
				}
			}
			return errorCode;
		}

        /// <summary>
        /// Sends the 16-byte GUID to the driver and reads back four bytes; any nonzero byte means
        /// supported. A failed IOCTL or a reply of four zero bytes gives false. Open is not called
        /// first.
        /// </summary>
        public bool SupportsInterface(Guid value)
        {
            byte[] iid = new byte[sizeof(int)];
            lock (m_commsLock)
            {
                if (SendIoctl(HidDeviceIoctls.SupportsInterface, value.ToByteArray(), 16, iid, iid.Length))
                {
                    if ((iid[0] != 0) || (iid[1] != 0) || (iid[2] != 0) || (iid[3] != 0))
                        return true;
                }
            }
            return false;
        }


		#endregion

		#region Protected/Internal member functions

		internal override void PR(string message)
		{
			// Routes messages through the shared Device logger with the HidDevice prefix.
			Device.PR(DebugHeader, message);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The IsDisposed guard means repeated Dispose calls close the handle only once.
			if (!IsDisposed) {
				Close();
				IsDisposed = true;
			}
		}

		#endregion

		#region Private member functions

		/// <summary>
		/// Returns a zero-padded copy when buffer is shorter than preferedSize. A null buffer, or
		/// one that is already long enough, comes back as the same reference.
		/// </summary>
		private byte[] CorrectBufferSize(byte[] buffer, int preferedSize)
		{
			if (buffer == null) return buffer;
			if (buffer.Length >= preferedSize) return buffer;
			byte[] newBuffer = new byte[preferedSize];
			Array.Copy(buffer, newBuffer, buffer.Length);
			return newBuffer;
		}

		#endregion

		#region Private/internal helper classes
		internal static class HidDeviceIoctls
		{
			static internal uint SupportsInterface
			{
				// Control code for the interface query, built by Kernel32.CtlCode from a single
				// function value.
				get { return Kernel32.CtlCode((uint)0xFFF); }
			}
		}


		#endregion
	}
}
