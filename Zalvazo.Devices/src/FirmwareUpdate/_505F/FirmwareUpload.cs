using System;
using Zalvazo.Exceptions;
using System.IO;
using System.Threading;
using System.Globalization;

namespace Zalvazo.Devices.FirmwareUpdate._505F
{
	public class FirmwareUpload
	{
		public FirmwareUpload()
		{
		}

		#region Public Events
		public event EventHandler UploadComplete;
		public event EventHandler<FirmwareEventArgs> UploadFailed;
		public event EventHandler UploadStarted;
		public event EventHandler<ProgressInfoEventArgs> UploadProgress;
		#endregion Public Events

		#region static methods

		public static bool FirmwareStreamVidPid(Stream stream, out ushort vid, out ushort pid)
		{
			return FirmwareStreamVidPid(new StreamReader(stream), out vid, out pid);
		}


		public static bool FirmwareFileVidPid(string filename, out ushort vid, out ushort pid)
		{
			bool bResult = false;
			vid = 0;
			pid = 0;
			// A null or empty name returns false with vid and pid left at 0.
			if (string.IsNullOrEmpty(filename)) return bResult;
			return FirmwareStreamVidPid(new StreamReader(filename), out vid, out pid);
		}
		public static bool FirmwareStreamVidPid(StreamReader stream, out ushort vid, out ushort pid)
		{
			bool bResult = false;
			vid = 0;
			pid = 0;
			try
			{
				if (stream.BaseStream.CanSeek)
				{
					stream.BaseStream.Seek(0, SeekOrigin.Begin);
					stream = new StreamReader(stream.BaseStream);
				}
				string foundVid, foundPid;
				// Read 1 line from stream
				String line = stream.ReadLine();
				// The VID is the 4 hex characters at index 4 of the first line,
				// the PID the 4 hex characters at index 8
				foundVid = line.Substring(4, 4);
				foundPid = line.Substring(8, 4);

				vid = ushort.Parse(foundVid, System.Globalization.NumberStyles.HexNumber);
				pid = ushort.Parse(foundPid, System.Globalization.NumberStyles.HexNumber);
				// Either id being zero counts as not found.
				if (vid > 0 && pid > 0) bResult = true;
				
			}
			catch (System.Exception)
			{
			}

			return bResult;
		}
		#endregion static methods


		// stack data
		ZalvazoDevice m_device;
		StreamReader m_firmwareStream;
		System.Threading.Thread m_downloadThread;
		FirmwareBurningDevice m_burningDevice;
		DeviceList m_burnableDevices;

		MemoryStream m_fromByteArray;

		public void StartFirmwareUpload(ZalvazoDevice device, Stream firmware)
		{
			StartFirmwareUpload(device, new StreamReader(firmware));
		}

		public void StartFirmwareUpload(ZalvazoDevice device, string firmwareFile)
		{
			StartFirmwareUpload(device, new StreamReader(firmwareFile));
		}

		public void StartFirmwareUpload(ZalvazoDevice device, byte[] firmware)
		{
			// The memory stream is kept so CloseBurnableDevice can dispose it after the upload.
			m_fromByteArray = new MemoryStream(firmware);
			StartFirmwareUpload(device, new StreamReader(m_fromByteArray));
		}

		public void StartFirmwareUpload(ZalvazoDevice device, StreamReader firmware)
		{
			// A stream that cannot seek is read into memory first, so the VID/PID checks do not use up its lines.
			if (!firmware.BaseStream.CanSeek)
			{
				m_fromByteArray = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(firmware.ReadToEnd()));
				firmware = new StreamReader(m_fromByteArray);
			}
			// prepare to be burned..
			m_device = device;
			m_firmwareStream = firmware;
			// See which device it is
			if (m_device as FirmwareFlammableDevice != null)
			{
				// check that the firmware file is for this type of devices first..
				if (!StreamValidForVidPid(firmware, m_device.Vid, m_device.Pid))
				{
					string message = "StartFirmwareUpload: stream not valid for vid: 0x" + m_device.Vid.ToString("x", CultureInfo.InvariantCulture) + " pid: 0x" + m_device.Pid.ToString("x", CultureInfo.InvariantCulture);
					PR(message);
					throw new DeviceException(message);
				}

				// listen for the burnable device, switch into that mode..
				FirmwareFlammableDevice fFDevice = m_device as FirmwareFlammableDevice;
				m_burnableDevices = new DeviceList(FirmwareBurningDevice.InterfaceGuid);
				//  We await the device to arrive
				RegisterForBurnableDeviveEvents();
				// Once the device is available, we can start the upload
				if (fFDevice.SwitchToFirmwareBurningDevice())
				{
					PR("StartFirmwareUpload: Sent SwitchToFirmwareBurningDevice: Success");
				}
				else
				{
					string message = "StartFirmwareUpload: Sent SwitchToFirmwareBurningDevice: Failed";
					PR(message);
					// Stops listening before throwing so a failed switch leaves no handler behind.
					UnregisterForBurnableDeviceEvents();
					throw new DeviceException(message);
				}
			}

			// work with the burning device..
			if (m_device as FirmwareBurningDevice != null)
			{
				// A device already in bootloader mode is checked against ids read from its memory,
				// not its reported ids.
				if (!StreamValidForVidPid(firmware, m_device.GetVidFromDeviceMemory(), m_device.GetPidFromDeviceMemory()))
				{
					string message = "StartFirmwareUpload: File not valid for vid: 0x" + m_device.Vid.ToString("x", CultureInfo.InvariantCulture) + " pid: 0x" + m_device.Pid.ToString("x", CultureInfo.InvariantCulture);
					PR(message);
					throw new DeviceException(message);
				}

				m_burnableDevices = null;
				m_burningDevice = m_device as FirmwareBurningDevice;
				TryUpload();
			}
		}
		// A burnable device has arrived: take it and try the upload
		private void Event_BurnableDevices_OnDeviceAdded(object sender, DeviceChangeEventArgs e)
		{
			try
			{
				if (m_burningDevice == null)
				{
					PR("Event_BurnableDevices_OnDeviceAdded: Burnable device found: " + e.Device.LinkName);

					// Only the first arrival is used; a second arrival while one is held is
					// reported as a failure.
					m_burningDevice = new FirmwareBurningDevice(e.Device.LinkName);
					// Now then, we have a device,
					// check it's identity, v.p.
					// then upload the thing...
					TryUpload();
				}
				else
				{
					EmitUploadFailed("Event_BurnableDevices_OnDeviceAdded: Device already added?");
				}
			}
			catch (Exception ex)
			{
				EmitUploadFailed("Event_burnableDevices_OnDeviceAdded: " + ex.Message);
			}
		}

		private void RegisterForBurnableDeviveEvents()
		{
			if (m_burnableDevices != null)
			{
				m_burnableDevices.OnDeviceAdded += new EventHandler<DeviceChangeEventArgs>(Event_BurnableDevices_OnDeviceAdded);
				m_burnableDevices.StartListen();
			}
		}

		private void UnregisterForBurnableDeviceEvents()
		{
			if (m_burnableDevices != null)
			{
				m_burnableDevices.OnDeviceAdded -= new EventHandler<DeviceChangeEventArgs>(Event_BurnableDevices_OnDeviceAdded);
			}
		}
		private void CloseBurnableDevice()
		{
			if (m_fromByteArray != null)
			{
				m_fromByteArray.Dispose();
			}
			if (m_burningDevice != null)
			{
				m_burningDevice.Close();
				m_burningDevice = null;
			}
		}

		// updated, pass the progress through
		private void Event_OnProgressUpdated(object sender, ProgressInfoEventArgs e)
		{
			EmitUploadProgress(e);
		}

		private void TryUpload()
		{
			if (m_burningDevice != null)
			{
				// confirm we have the right device 
				ushort vid = m_burningDevice.GetVidFromDeviceMemory();
				ushort pid = m_burningDevice.GetPidFromDeviceMemory();
				if (vid == 0 || pid == 0)
				{
					EmitUploadFailed("TryUpload: Vid or pid == 0 , vid = 0x" + vid.ToString("x") + " , pid = 0x" + pid.ToString("x"));
				}
				else
				{
					PR("TryUpload: Device VIP/PID detected");
					// if this is a flammable device, check the incoming device matches the flammable
					if (m_device as FirmwareBurningDevice == null)
					{
						// When started from a normal device, the bootloader that arrives must
						// carry the same ids; otherwise it is dropped and listening goes on.
						if (m_device.Vid != vid || m_device.Pid != pid)
						{
							PR("TryUpload: Vid or pid do not match flammable device , vid = 0x" + vid.ToString("x") + " , pid = 0x" + pid.ToString("x"));
							m_burningDevice = null;
							return;
						}
						PR("TryUpload: Device VIP/PID match firmware flammable device");
					}

					if (!StreamValidForVidPid(m_firmwareStream, vid, pid))
					{
						EmitUploadFailed("TryUpload: The download file is not for this device or currupt");
					}
					else
					{
						PR("TryUpload: Device VIP/PID match upload file VID/PID");
						// unregister the request for events now we know we are good
						UnregisterForBurnableDeviceEvents();
						// create our thread for the upload
						PR("TryUpload: Starting burning thread");
						// The burn runs on a background thread so the device-arrival handler
						// returns straight away; the thread does not keep the process alive.
						m_downloadThread = new Thread(Thread_UploadDldFile);
						m_downloadThread.IsBackground = true;
						m_downloadThread.Start();
					}
				}
			}
			else
			{
				EmitUploadFailed("TryUpload: m_burningDevice == null");
			}
		}
		private bool StreamValidForVidPid(StreamReader stream, ushort vid, ushort pid)
		{
			bool bResult = false;
			ushort streamVid, streamPid;
			// The return value is ignored: a stream that cannot be parsed yields ids of 0 and so
			// matches only zero ids.
			FirmwareStreamVidPid(stream, out streamVid, out streamPid);
			if (streamVid == vid && streamPid == pid) bResult = true;
			return bResult;
		}

		private void Thread_UploadDldFile()
		{
			EmitUploadStarted();
			try
			{
				if (!m_burningDevice.Open(true))
				{
					// A failed open is reported, but the upload is still attempted and may report
					// a second failure.
					EmitUploadFailed("LoadDldFile: Unable to open an async device handle. ErrorNo: " + m_burningDevice.LastError);
				}
				// register for progress updates
				m_burningDevice.OnProgressUpdated += new EventHandler<ProgressInfoEventArgs>(Event_OnProgressUpdated);
				m_burningDevice.UploadDldStream(m_firmwareStream);
				// unregister now we've finished with this upload
				m_burningDevice.OnProgressUpdated -= new EventHandler<ProgressInfoEventArgs>(Event_OnProgressUpdated);
				EmitUploadComplete();
			}
			catch (Exception ex)
			{
				EmitUploadFailed("LoadDldFile: " + ex.Message);
			}
		}

		private void EmitUploadComplete()
		{
			if (UploadComplete != null)
			{
				// Cleanup runs only when a listener is attached; with none, the device stays open
				// and listening.
				UnregisterForBurnableDeviceEvents();
				UploadComplete(this, null);
				CloseBurnableDevice();
			}
		}
		private void EmitUploadFailed(string message)
		{
			if (UploadFailed != null)
			{
				UnregisterForBurnableDeviceEvents();
				UploadFailed(this, new FirmwareEventArgs(message));
				CloseBurnableDevice();
			}
		}
		private void EmitUploadStarted()
		{
			if (UploadStarted != null)
			{
				UploadStarted(this, new EventArgs());
			}
		}
		private void EmitUploadProgress(ProgressInfoEventArgs progressArgs)
		{
			if (UploadProgress != null)
			{
				UploadProgress(this, progressArgs);
			}
		}

		/// <summary>
		/// Debugging message method.
		/// </summary>
		/// <param name="msg">The message to print</param>
		private static void PR(string msg)
		{
			Device.PR("FirmwareUpload: ", msg);
		}
	}
}
