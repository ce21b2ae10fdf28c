namespace Zalvazo.Devices
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Windows.Interop;

	/// <summary>
	/// A window that is never shown, created on first use, that hands every message to the device
	/// lists added to it. Device lists use it for WM_DEVICECHANGE when there is no WPF main window.
	/// </summary>
	internal static class HiddenWindow
	{
		internal const string WpfApplication = "System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

		private static object s_window;
		private static readonly List<DeviceList> s_deviceLists = new List<DeviceList>();

		/// <summary>
		/// Zero without WPF (Mono): there is no window then, and device changes are not reported.
		/// </summary>
		internal static IntPtr WindowHandle
		{
			get
			{
				if (Type.GetType(WpfApplication) == null)
					return IntPtr.Zero;
				return WpfWindowHandle();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IntPtr WpfWindowHandle()
		{
			if (s_window == null)
			{
				HwndSourceParameters parameters = new HwndSourceParameters("HiddenWindow");
				parameters.WindowStyle = 0;
				s_window = new HwndSource(parameters);
				((HwndSource)s_window).AddHook(WindowProc);
			}
			return ((HwndSource)s_window).Handle;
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
				list.WndProcHook(msg, (int)wparam.ToInt64(), lparam);
			return IntPtr.Zero;
		}
	}
}
