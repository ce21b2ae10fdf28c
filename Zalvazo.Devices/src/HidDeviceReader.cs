namespace Zalvazo.Devices
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using NativeMethods;

	/// <summary>
	/// Reads the input reports of a HID device on a background thread and raises the value of each
	/// control that changed; a control's first value is always raised. Controls are the input
	/// values, keyed (usage page &lt;&lt; 16) | usage.
	/// </summary>
	public sealed class HidDeviceReader : IDisposable
	{
		private HidDevice m_device;
		private IntPtr m_preparsedData;
		private HID.HIDP_VALUE_CAPS[] m_valueCaps;
		private Dictionary<uint, HidControl> m_controls = new Dictionary<uint, HidControl>();
		private Thread m_thread;
		private volatile bool m_stop;
		private const int ReadTimeout = 100;

		/// <summary>
		/// Initializes a new instance of the <see cref="HidDeviceReader"/> class; throws
		/// DeviceException when the device does not open.
		/// </summary>
		/// <param name="link">Link name of the HID device</param>
		public HidDeviceReader(string link)
		{
			m_device = new HidDevice(link);
		}

		/// <summary>
		/// Raised on the read thread for each control whose value changed
		/// </summary>
		public event EventHandler<HidControlEventArgs> ControlValueChanged;

		/// <summary>
		/// Opens the device for overlapped reads and starts reading
		/// </summary>
		/// <returns>False if the device could not be opened or described</returns>
		public bool StartReadThread()
		{
			if (m_thread != null || !m_device.Open(true) || !HID.HidD_GetPreparsedData(m_device.DeviceHandleAsync, out m_preparsedData))
				return false;

			ushort count = m_device.Capabilities.NumberInputValueCaps;
			m_valueCaps = new HID.HIDP_VALUE_CAPS[count];
			HID.HidP_GetValueCaps(HID.HidP_Report_Type.HidP_Input, m_valueCaps, ref count, m_preparsedData);

			// Short timed reads let the thread see a stop request soon.
			m_device.ReadTimeout = ReadTimeout;
			m_thread = new Thread(ReadThread);
			m_thread.IsBackground = true;
			m_thread.Start();
			return true;
		}

		/// <summary>
		/// Stops reading, waits for the read thread to end (unless called on it) and closes the device.
		/// </summary>
		public void Dispose()
		{
			m_stop = true;
			if (m_thread != null && m_thread != Thread.CurrentThread)
				m_thread.Join();
			m_device.Dispose();
		}

		private void ReadThread()
		{
			byte[] report = new byte[m_device.Capabilities.InputReportByteLength];
			int bytesRead;

			// A timed-out read gives -1 bytes and is tried again.
			while (!m_stop && m_device.Read(report, out bytesRead, true))
			{
				if (bytesRead <= 0 || m_stop)
					continue;

				foreach (HID.HIDP_VALUE_CAPS caps in m_valueCaps)
				{
					uint value;
					ushort usage = caps.Union.NotRange.Usage;
					if (caps.ReportId != report[0] || HID.HidP_GetUsageValue(HID.HidP_Report_Type.HidP_Input, caps.UsagePage, caps.LinkCollection,
						usage, out value, m_preparsedData, report, (uint)report.Length) != HID.HIDP_STATUS_SUCCESS)
						continue;

					uint id = ((uint)caps.UsagePage << 16) | usage;
					HidControl control;
					if (m_controls.TryGetValue(id, out control) && control.Value == (int)value)
						continue;

					if (control == null)
						m_controls[id] = control = new HidControl(caps.LogicalMax);
					control.Value = (int)value;

					EventHandler<HidControlEventArgs> handler = ControlValueChanged;
					if (handler != null)
						handler(this, new HidControlEventArgs(id, control.Value, control));
				}
			}

			HID.HidD_FreePreparsedData(m_preparsedData);
		}
	}
}
