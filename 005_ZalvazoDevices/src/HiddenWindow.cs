namespace Zalvazo.Devices
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Interop;

	/// <summary>
	/// A window that is never shown, created on first use, that hands every message to the device
	/// lists added to it. Device lists use it for WM_DEVICECHANGE when there is no WPF main window.
	/// </summary>
	internal static class HiddenWindow
	{
		private static HwndSource s_window;
		private static readonly List<DeviceList> s_deviceLists = new List<DeviceList>();

		internal static IntPtr WindowHandle
		{
			get
			{
				if (s_window == null)
				{
					HwndSourceParameters parameters = new HwndSourceParameters("HiddenWindow");
					parameters.WindowStyle = 0;
					s_window = new HwndSource(parameters);
					s_window.AddHook(WindowProc);
				}
				return s_window.Handle;
			}
		}

		internal static void AddDeviceList(DeviceList list)
		{
			lock (s_deviceLists)
			{
				if (!s_deviceLists.Contains(list))
					s_deviceLists.Add(list);
			}
		}

		internal static void RemoveDeviceList(DeviceList list)
		{
			lock (s_deviceLists)
			{
				s_deviceLists.Remove(list);
			}
		}

		private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
		{
			DeviceList[] lists;
			lock (s_deviceLists)
			{
				lists = s_deviceLists.ToArray();
			}
			foreach (DeviceList list in lists)
				list.WndProcHook(msg, (int)wparam, lparam);
			return IntPtr.Zero;
		}
	}
}
