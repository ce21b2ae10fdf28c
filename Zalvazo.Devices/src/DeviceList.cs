namespace Zalvazo.Devices
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows;
	using System.Windows.Interop;
	using Microsoft.Win32.SafeHandles;
	using Zalvazo.Devices.NativeMethods;

	/// <summary>
	/// Device list for type of device
	/// </summary>
	public sealed class DeviceList : IDisposable
	{
		/// <summary>
		/// Device GUID
		/// </summary>
		private Guid m_guid;

		/// <summary>
		/// Notification handle
		/// </summary>
		private IntPtr m_notify;

		/// <summary>
		/// Window handle that is getting hooked.
		/// </summary>
		private IntPtr m_windowHandle = IntPtr.Zero;

		/// <summary>
		/// Hook we have placed in the Window's message loop (an HwndSourceHook, held as Delegate so
		/// the class loads where WPF is absent, as under Mono).
		/// </summary>
		private Delegate m_windowHook = null;

		/// <summary>
		/// Indicates if we are using the hidden window.
		/// </summary>
		private bool m_usingHiddenWindow = false;

		/// <summary>
		/// List of devices
		/// </summary>
		private Collection<Device> m_devices = new Collection<Device>();

		/// <summary>
		/// Notification mapping between device and notification handle
		/// </summary>
		private Dictionary<IntPtr,IntPtr> m_devNotify = new Dictionary<IntPtr,IntPtr>();

		/// <summary>
		/// The devices' own handles, by the value registered for each, so a removal closes them
		/// through their owner
		/// </summary>
		private Dictionary<IntPtr,SafeFileHandle> m_devHandles = new Dictionary<IntPtr,SafeFileHandle>();

		/// <summary>
		/// Indicates if we are listening or not
		/// </summary>
		private bool m_isListening = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceList"/> class.
		/// </summary>
		/// <param name="value">GUID of device type to list</param>
		public DeviceList(Guid value)
		{
			// The GUID is the device interface class, not a setup class; enumeration, notification
			// filtering and the link suffix all use it.
			m_guid = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceList"/> class.
		/// </summary>
		/// <param name="value">GUID of device type to list</param>
		public DeviceList(string value)
		{
			// A string that is not a valid GUID makes this constructor throw, so no list is
			// created.
			m_guid = new Guid(value);
		}

		/// <summary>
		/// Called when the device is added
		/// </summary>
		public event EventHandler<DeviceChangeEventArgs> OnDeviceAdded;

		/// <summary>
		/// Called when the device is removed
		/// </summary>
		public event EventHandler<DeviceChangeEventArgs> OnDeviceRemoved;

		/// <summary>
		/// Gets the list of devices
		/// </summary>
		public Collection<Device> Devices
		{
			get { return m_devices; }
		}

		/// <summary>
		/// Finilize Object
		/// </summary>
		~DeviceList()
		{
			// Make sure to cleanup
			UnregisterForChanges();

			// Unhooking comes after unregistering so no notification can reach a hook that has
			// already been removed.
			UninstallWndProcHook();
		}

		/// <summary>
		/// Dispose the device list
		/// </summary>
		public void Dispose()
		{
			// Releases what the finalizer releases, since it is suppressed here: the notification
			// registration and the window hook.
			GC.SuppressFinalize(this);
			UnregisterForChanges();
			UninstallWndProcHook();

			// Clean up re-entrancy errors
			if (OnDeviceAdded != null)
			{
				// The list is copied before removal, so unsubscribing inside the loop does not
				// disturb the enumeration.
				foreach (Delegate d in OnDeviceAdded.GetInvocationList())
					OnDeviceAdded -= d as EventHandler<DeviceChangeEventArgs>;
			}

			if (OnDeviceRemoved != null)
			{
				foreach (Delegate d in OnDeviceRemoved.GetInvocationList())
					OnDeviceRemoved -= d as EventHandler<DeviceChangeEventArgs>;
			}
		}

		/// <summary>
		/// Start Listening for devices being added or removed from this instance only.
		/// Warning will not raise events if running inside design mode within VS.
		/// Stops when the host exits.
		/// </summary>
		public void StartListen()
		{
			if (!m_isListening)
			{
				// The parameterless hook chooses the main WPF window or the hidden window, and
				// registration needs that handle first.
				RegisterForChanges(InstallWndProcHook());
				// The flag is set even when the handle was zero and nothing got registered, so a
				// later call will not try again.
				m_isListening = true;
			}
		}

		/// <summary>
		/// Start Listening for devices being added or removed from a specified window.
		/// Works inside design mode within VS.
		/// Stops when the host exits.
		/// </summary>
		/// <param name="window">Window to start listening with</param>
		public void StartListen(Window window)
		{
			if (!m_isListening)
			{
				// The window must already have a source (shown or its handle created), otherwise
				// the handle is zero and no registration happens.
				IntPtr wnd = new WindowInteropHelper(window).Handle;

				// The hook goes on before registering, so a message sent right after registration
				// is not lost.
				InstallWndProcHook(wnd);
				RegisterForChanges(wnd);
				m_isListening = true;
			}
		}

		/// <summary>
		/// Start Listening for when a specific device is removed from this instance only.
		/// Warning will not raise events if running inside design mode within VS.
		/// Stops when the host exits.
		/// </summary>
		/// <param name="dev">Device to listen for</param>
		public void StartListenDevice(Device dev)
		{
			// Only do this on open devices
			if (dev.IsOpen)
			{
				IntPtr wnd = InstallWndProcHook();
				// Notifications come per handle and are keyed by its raw value in m_devNotify, so
				// the same handle value has to be given to StopListenDevice.
				RegisterForDeviceChange(wnd, dev.DeviceHandle.DangerousGetHandle());
				m_devHandles[dev.DeviceHandle.DangerousGetHandle()] = dev.DeviceHandle;
			}
		}

		/// <summary>
		/// Stop Listening for devices being added or removed from this instance only.
		/// </summary>
		public void StopListen()
		{
			if (m_isListening)
			{
				// StopListen does the reverse of StartListen and unhooks before unregistering.
				UninstallWndProcHook();
				UnregisterForChanges();
				m_isListening = false;
			}
		}

		/// <summary>
		/// Stop Listening for when a specific device is removed.
		/// </summary>
		/// <param name="dev">Device to stop listen for</param>
		public void StopListenDevice(Device dev)
		{
			// An unknown handle is ignored, so calling this twice does nothing.
			UnregisterForDeviceChange(dev.DeviceHandle.DangerousGetHandle());
			m_devHandles.Remove(dev.DeviceHandle.DangerousGetHandle());
		}

		/// <summary>
		/// Add the exiting devices.  This should only be called once when the application starts.
		/// </summary>
		public unsafe void EnumerateExistingDevices()
		{
			// Meant to fill the list at start; links already present are not added twice but still
			// raise OnDeviceAdded.
			PR("EnumerateExistingDevices: Start: Guid: " + m_guid);

			// Get a handle to the list
			IntPtr deviceInfoSet = Zalvazo.Devices.NativeMethods.SetupAPI.SetupDiGetClassDevs(
				ref  m_guid,
				IntPtr.Zero,
				IntPtr.Zero,
				DIGCF.DIGCF_DEVICEINTERFACE | DIGCF.DIGCF_PRESENT );

			// SetupDiGetClassDevs reports failure as INVALID_HANDLE_VALUE (-1), not zero, so this
			// check may never catch a failure.
			if (deviceInfoSet == IntPtr.Zero)
			{
				PR("EnumerateExistingDevices: failed deviceInfoSet = 0");
				return;
			}

			// The loop ends only on ERROR_NO_MORE_ITEMS; any other failure throws and the info set
			// is not destroyed.
			for (uint memberIndex = 0;;memberIndex++)
			{
				SetupAPI.SP_DEVICE_INTERFACE_DATA data = new SetupAPI.SP_DEVICE_INTERFACE_DATA();
				// SetupAPI rejects the call unless Size matches the marshalled struct size.
				data.Size = (uint)Marshal.SizeOf(typeof(SetupAPI.SP_DEVICE_INTERFACE_DATA));

				if (SetupAPI.SetupDiEnumDeviceInterfaces(
					deviceInfoSet,
					IntPtr.Zero,
					ref m_guid,
					memberIndex,
					ref data) == (int)BOOL.False)
				{
					int err = Marshal.GetLastWin32Error();
					if (err != (int)Win32ErrorCode.ERROR_NO_MORE_ITEMS)
					{
						PR("EnumerateExistingDevices: SetupDiEnumDeviceInterfaces failed Error code: " + err);
						throw new Win32Exception(err);
					}

					PR("EnumerateExistingDevices: SetupDiEnumDeviceInterfaces: No more items");
					break;
				}

				// When you first get in the device you need to do an initial
				// call to get the size of the buffer.  
				SetupAPI.SP_DEVINFO_DATA devinfo = new SetupAPI.SP_DEVINFO_DATA();
				devinfo.Size = (uint)Marshal.SizeOf(typeof(SetupAPI.SP_DEVINFO_DATA));

				// Get required size
				uint requiredSize;
				// With no buffer this call fills devinfo and fails on purpose with
				// ERROR_INSUFFICIENT_BUFFER; the size it reports is not used afterwards.
				if (SetupAPI.SetupDiGetDeviceInterfaceDetail(
					deviceInfoSet,
					ref data,
					IntPtr.Zero,
					0,
					out requiredSize,
					ref devinfo ) == (int)BOOL.False)
				{
					int err = Marshal.GetLastWin32Error();
					if (err != (int)Win32ErrorCode.ERROR_INSUFFICIENT_BUFFER)
					{
						PR("EnumerateExistingDevices: SetupDiGetDeviceInterfaceDetail failed Error code: " + err);
						throw new Win32Exception(err);
					}

					PR("EnumerateExistingDevices: SetupDiGetDeviceInterfaceDetail: Insufficent data");
				}

				// The instance id goes into a fixed buffer of INSTANCE_BUFFER_SIZE characters; a
				// longer id makes the call fail and throw.
				uint requiredSize2 = (uint)HidDevice.INSTANCE_BUFFER_SIZE;
				StringBuilder stringBuilder = new StringBuilder(HidDevice.INSTANCE_BUFFER_SIZE);
				if (SetupAPI.SetupDiGetDeviceInstanceId(deviceInfoSet, ref devinfo, stringBuilder, requiredSize2, out requiredSize2 ) == (int)BOOL.False)
				{
					int err = Marshal.GetLastWin32Error();
					PR("EnumerateExistingDevices: SetupDiGetDeviceInstanceId failed Error code: " + err);
					throw new Win32Exception(err);
				}

				// The instance id is rebuilt into an interface path so it matches arrival links.
				// For example USB\VID_X\5 becomes \\?\USB#VID_X#5#{guid}.
				string link = @"\\?\" + stringBuilder.ToString().Replace('\\', '#') + @"#{" + this.m_guid.ToString() + @"}";
				PR("EnumerateExistingDevices: Device added: " + link.ToUpper(CultureInfo.CurrentCulture));

				// The link is upper-cased so it compares equal to the upper-cased links that
				// ExtractLink returns.
				AddNewDevice(link.ToUpper(CultureInfo.CurrentCulture));
			} // End Loop

			bool ret = SetupAPI.SetupDiDestroyDeviceInfoList(deviceInfoSet);
			if (!ret)
			{
				string msg = "EnumerateExistingDevices: SetupDiDestroyDeviceInfoList: error: 0x";
				int err = Marshal.GetLastWin32Error();
				msg += err.ToString("x", CultureInfo.InvariantCulture);
				PR(msg);
			}

			PR("EnumerateExistingDevices: Finish");
		}

		/// <summary>
		/// Register this device list for changes of class device.
		/// </summary>
		/// <param name="wnd">Where to send the message to</param>
		public void RegisterForChanges(IntPtr wnd)
		{
			// A zero window gives no registration, and m_notify keeps its old value.
			if (wnd != IntPtr.Zero)
			{
				User32.DEV_BROADCAST_DEVICEINTERFACE deviceAttributes = new User32.DEV_BROADCAST_DEVICEINTERFACE();
				deviceAttributes.Size = Marshal.SizeOf(typeof(User32.DEV_BROADCAST_DEVICEINTERFACE));
				deviceAttributes.DeviceType = User32.DBT_DEVTYP_DEVICEINTERFACE;
				deviceAttributes.ClassGuid = this.m_guid;

				// Notifications are filtered by interface class, so only arrivals of this GUID
				// come here; removals are still checked again in WndProcHook.
				m_notify = User32.RegisterDeviceNotification(
					wnd,
					ref deviceAttributes,
					User32.DEVICE_NOTIFY_WINDOW_HANDLE );
			}
		}

		/// <summary>
		/// Stop listening for changes on this guid.
		/// </summary>
		public void UnregisterForChanges()
		{
			if (m_notify != IntPtr.Zero)
			{
				User32.UnregisterDeviceNotification(m_notify);
				m_notify = IntPtr.Zero;
			}
		}

		/// <summary>
		/// A hook hook to monitor the USB Device Changed events.
		/// </summary>
		/// <param name="msg">Device change message</param>
		/// <param name="wparam">Parameter of the window message</param>
		/// <param name="lparam">Parameter of the window message</param>
		public void WndProcHook(int msg, int wparam, IntPtr lparam)
		{
			// Every window message goes through here, so anything other than WM_DEVICECHANGE
			// returns at once.
			if (msg == User32.WM_DEVICECHANGE)
			{
				switch (wparam)
				{
					case User32.DBT_DEVICEARRIVAL:
						// The link can contain padding after the terminating null, which is cut
						// off before the GUID is compared.
						string link = Helpers.RemoveNulls(ExtractLink(lparam));
						if (link != null)
						{
							if (m_guid == ExtractGuid(link))
							{
								AddNewDevice(link);
							}
						}
						break;

					case User32.DBT_DEVICEQUERYREMOVE:
						// Only handle-type notifications are acted on for a query-remove, so a
						// device open through RegisterForDeviceChange lets go of its handle.
						User32.DEV_BROADCAST_HDR hdr = (User32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
							lparam,
							typeof(User32.DEV_BROADCAST_HDR) );

						if (hdr.DeviceType == User32.DBT_DEVTYP_HANDLE)
						{
							User32.DEV_BROADCAST_HANDLE h = (User32.DEV_BROADCAST_HANDLE)Marshal.PtrToStructure(
								lparam,
								typeof(User32.DEV_BROADCAST_HANDLE) );

							UnregisterForDeviceChange(h.Handle);
							// Closing the handle lets the removal go ahead. It is closed through
							// the device's own SafeFileHandle, so nothing closes it again.
							CloseDeviceHandle(h.Handle);
						}
						break;

					case User32.DBT_DEVICEREMOVECOMPLETE:
						User32.DEV_BROADCAST_HDR hdrSrv = (User32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
							lparam,
							typeof(User32.DEV_BROADCAST_HDR) );

						switch (hdrSrv.DeviceType)
						{
							case User32.DBT_DEVTYP_HANDLE:
								User32.DEV_BROADCAST_HANDLE handle = (User32.DEV_BROADCAST_HANDLE)Marshal.PtrToStructure(
									lparam,
									typeof(User32.DEV_BROADCAST_HANDLE) );

								UnregisterForDeviceChange(handle.Handle);
								CloseDeviceHandle(handle.Handle);
								break;

							// Device interface
							case User32.DBT_DEVTYP_DEVICEINTERFACE:
								string removedLink = Helpers.RemoveNulls(ExtractLink(lparam));

								// A removal that has no link, or a different GUID, gives
								// Guid.Empty or a mismatch and is ignored.
								if (m_guid == ExtractGuid(removedLink))
								{
									foreach (Device d in m_devices)
									{
										if (d.LinkName == removedLink)
										{
											// It already exists
											m_devices.Remove(d);

											if (OnDeviceRemoved != null)
											{
												OnDeviceRemoved(
													this,
													new DeviceChangeEventArgs(d, false));
											} // End if event
											// The break comes right after Remove, which keeps the
											// foreach from going on over a collection that was
											// changed.
											break;
										} // End if link
									} // End foreach device
								} // End of there is a link
								break;
						}
						break;
				} // End of switch
			}
		}

		/// <summary>
		/// Extract link name from the link pointer
		/// </summary>
		/// <param name="linkPointer">linkPointer passed from WndProcHook</param>
		/// <returns>Link name</returns>
		static string ExtractLink(IntPtr linkPointer)
		{
			User32.DEV_BROADCAST_HDR name = (User32.DEV_BROADCAST_HDR)Marshal.PtrToStructure(
				linkPointer,
				typeof(User32.DEV_BROADCAST_HDR));

			if (name.DeviceType == User32.DBT_DEVTYP_DEVICEINTERFACE)
			{
				User32.DEV_BROADCAST_DEVICEINTERFACE endPointStruct = (User32.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(
					linkPointer,
					typeof(User32.DEV_BROADCAST_DEVICEINTERFACE) );

				string linkName = null;

				// The name begins at byte 28, the offset of dbcc_name after the header fields and
				// the class GUID; two bytes are dropped for the UTF-16 terminator. A Size of 100
				// gives 70 bytes, which is 35 characters.
				byte[] n = new byte[endPointStruct.Size - 28-2];
				for (int index = 0; index < n.Length; index++)
				{
					n[index] = Marshal.ReadByte(linkPointer, index + 28);
				}

				linkName = Encoding.Unicode.GetString(n);
				return linkName.ToUpper(CultureInfo.CurrentCulture);
			}
			else
			{
				// not what we are expecting in this case
				return null;
			}
		}

		/// <summary>
		/// Extract the guid out of a link
		/// </summary>
		/// <param name="link">Link from linkPointer</param>
		/// <returns>Guid of the device</returns>
		static Guid ExtractGuid(string link)
		{
			Guid guid = Guid.Empty;
			if (String.IsNullOrEmpty(link))
			{
				return guid;
			}

			// The GUID is taken from the last '{' section, so braces earlier in the path do no
			// harm.
			string[] fields = link.Split(new char[] { '{' });

			if (fields.Length < 2)
				return guid;

			try
			{
				// A malformed GUID is swallowed and the result is Guid.Empty, which never equals a
				// real class GUID.
				guid = new Guid(fields[fields.Length - 1].Trim(new char[] { '{', '}' }));
			}
			catch (Exception)
			{
			}

			return guid;
		}

		/// <summary>
		/// Proxy so we can add the right prefix
		/// </summary>
		/// <param name="msg">Message to print</param>
		private static void PR(string msg)
		{
			Device.PR("DeviceList: ", msg);
		}

		/// <summary>
		/// Register this device list for changes of class device.
		/// </summary>
		/// <param name="wnd">Where to send the message to</param>
		/// <param name="dev">Which device to register for</param>
		private void RegisterForDeviceChange(IntPtr wnd, IntPtr dev)
		{
			if ((wnd != IntPtr.Zero) && (dev != IntPtr.Zero))
			{
				User32.DEV_BROADCAST_HANDLE deviceAttributes = new User32.DEV_BROADCAST_HANDLE();
				deviceAttributes.Size = Marshal.SizeOf(typeof(User32.DEV_BROADCAST_HANDLE));
				deviceAttributes.DeviceType = User32.DBT_DEVTYP_HANDLE;
				deviceAttributes.Handle = dev;

				IntPtr p = User32.RegisterDeviceNotification(
					wnd,
					ref deviceAttributes,
					User32.DEVICE_NOTIFY_WINDOW_HANDLE );

				if (p != IntPtr.Zero)
				{
					// Add throws if this handle is already registered, so a second
					// StartListenDevice on the same device fails.
					m_devNotify.Add(dev, p);
				}	
			}
		}

		/// <summary>
		/// Stop listening for changes on this device.
		/// </summary>
		/// <param name="dev">The device we are removing the iotification for.</param>
		private void UnregisterForDeviceChange(IntPtr dev)
		{
			IntPtr p;
			if (m_devNotify.TryGetValue(dev, out p))
			{
				if (p != IntPtr.Zero)
				{
					User32.UnregisterDeviceNotification(p);
				}

				// The entry is removed even when the stored notification was zero, so the map
				// holds no stale entries.
				m_devNotify.Remove(dev);
			}
		}

		/// <summary>
		/// Closes a handle given to StartListenDevice through the device's own SafeFileHandle; a
		/// handle this list was not given is not its to close.
		/// </summary>
		/// <param name="dev">The handle value the notification names.</param>
		private void CloseDeviceHandle(IntPtr dev)
		{
			SafeFileHandle handle;
			if (m_devHandles.TryGetValue(dev, out handle))
			{
				m_devHandles.Remove(dev);
				handle.Close();
			}
		}

		/// <summary>
		/// Installs the hook into the window procedure chain, so we can listen for WM_DEVICECHANGE messages.
		/// </summary>
		/// <returns>Window Handle</returns>
		private IntPtr InstallWndProcHook()
		{
			// Without a WPF main window fall back to the hidden window
			if ((Type.GetType(HiddenWindow.WpfApplication) == null) || !HasWpfMainWindow())
			{
				// Use the hidden window approach
				m_windowHandle =  HiddenWindow.WindowHandle;
				// The hidden window dispatches to the list itself, so m_windowHook stays null on
				// this path.
				HiddenWindow.AddDeviceList(this);

				m_usingHiddenWindow = true;
			}
			else
			{
				// Running inside WPF application
				m_windowHandle = WpfMainWindowHandle();
				InstallWndProcHook(m_windowHandle);
			}

			return m_windowHandle;
		}

		/// <summary>
		/// The WPF parts stand in methods of their own: Mono has no WPF and cannot compile them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool HasWpfMainWindow()
		{
			return (Application.Current != null) && (Application.Current.MainWindow != null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IntPtr WpfMainWindowHandle()
		{
			return new WindowInteropHelper(Application.Current.MainWindow).Handle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveWpfHook()
		{
			HwndSource.FromHwnd(m_windowHandle).RemoveHook((HwndSourceHook)m_windowHook);
		}

		/// <summary>
		/// Installs the hook into the window procedure chain, so we can listen for WM_DEVICECHANGE messages.
		/// </summary>
		/// <param name="handle">Handle to hook</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallWndProcHook(IntPtr handle)
		{
			// Only hook if this is the first time.
			if (m_windowHook == null)
			{
				// Hook the Window message pump.
				m_windowHook = new HwndSourceHook(WindowProc);
				// FromHwnd returns null when the handle has no HwndSource, and the call then
				// throws.
				HwndSource.FromHwnd(handle).AddHook((HwndSourceHook)m_windowHook);
			}
		}

		/// <summary>
		/// Removed the window hook.
		/// </summary>
		private void UninstallWndProcHook()
		{
			// Only unhook if have a window handle
			if (m_windowHandle != IntPtr.Zero)
			{
				// Which unhook to use depends on the flag set at install time, not on whether a
				// WPF window is there now.
				if (m_usingHiddenWindow)
				{
					HiddenWindow.RemoveDeviceList(this);
				}
				else
				{
					// Unhook our window hook.
					try
					{
						// Running inside WPF application
						RemoveWpfHook();
					}
					catch (NullReferenceException)
					{
						// Suppresed as it means the window does not exist
					}
				}

				// Clean up
				m_windowHandle = IntPtr.Zero;
				// Clearing the hook lets a later StartListen put it back on.
				m_windowHook = null;
			}
		}

		/// <summary>
		/// Calls the WndProcHook method with the information in a standard manner for an actual hook.
		/// </summary>
		/// <param name="hwnd">The window handle of the calling method</param>
		/// <param name="msg">The message being passed to the hook</param>
		/// <param name="wparam">The W (Word) Param passed to the hook.</param>
		/// <param name="lparam">The L (Long) Param passed to the hook.</param>
		/// <param name="handled">If the hook handled this message.</param>
		/// <returns>Always returns IntPtr.Zero.</returns>
		private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
		{
			// wparam is cut to its low 32 bits, which hold the DBT_* codes; a wider value (a
			// wheel scroll down on 64-bit) must not throw. handled is never set, so other hooks
			// still see the message.
			WndProcHook(msg, (int)wparam.ToInt64(), (IntPtr)lparam);

			return IntPtr.Zero;
		}
	
		/// <summary>
		/// Add a new device if it does not exist
		/// </summary>
		/// <param name="link">Device to add</param>
		/// <returns>Returns true if added</returns>
		private bool AddNewDevice(string link)
		{
			// Make sure we do not have existing duplicates.
			foreach (Device d in m_devices)
			{
				// A duplicate still raises OnDeviceAdded, so subscribers must put up with repeated
				// events for the same device.
				if (d.LinkName == link)
				{
					// It already exists
					if (OnDeviceAdded != null)
					{
						OnDeviceAdded(
							this,
							new DeviceChangeEventArgs(d, true));
					} // End if event

					return false;
				}
			} // End loop

			// This is a new device/link so add it
			Device dev = new Device(link);
			// The device is stored before the event, so handlers already find it in Devices.
			m_devices.Add(dev);

			if (OnDeviceAdded != null)
			{
				OnDeviceAdded(
					this,
					new DeviceChangeEventArgs(dev, true));
			} // End if event

			return true;
		}
	}
} // End of name space
