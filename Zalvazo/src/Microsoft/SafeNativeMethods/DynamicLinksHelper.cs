/*
 * Declares native entry points and constants for two components, one static class per component.
 * Each class binds user32's FindWindow and SendMessage plus a DPGComponentMain export from its own
 * DLL, and holds a window class name and command values. The two classes have the same shape, so a
 * caller picks the class for the component it wants to drive.
 */
using System;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

namespace Microsoft.SafeNativeMethods
{
  /// <summary>
  /// Imports InstantViewer native methods, constants and parameters.
  /// </summary>
  internal static class InstantViewer
  {
    public const uint DCM_STARTUP = 0x0001;

    public const uint DCM_SHUTDOWN = 0x0002;

    public const uint MSG_COMMAND = 0x0534;

    public const uint INSTANTVIEWER_COMMAND = 0x019f;

    /// <summary>
    /// Window class name in the form FindWindow takes as its className argument.
    /// </summary>
    public const string INSTANTVIEWER_CMDSRV_NAME = "DPGHntCmdSrvWnd";

    private const uint WM_USER = 0x0400;

    [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
    public static extern IntPtr FindWindow(string className, string windowName);

    /// <summary>
    /// SetLastError = true lets a caller read the Win32 error code through
    /// Marshal.GetLastWin32Error after a failed call.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
    public static extern Int32 SendMessage(IntPtr hWnd,
      UInt32 msg,
      UInt32 wParam,
      UInt32 lParam);

    /// <summary>
    /// The DLL is loaded on the first call, and DllNotFoundException is thrown if it cannot be
    /// found; the caption is marshalled as LPTStr, so its character width follows the platform
    /// default.
    /// </summary>
    [DllImport("DPGHnt.dll", EntryPoint = "DPGComponentMain", SetLastError = true)]
    public static extern Int32
      DPGComponentMain([MarshalAs(UnmanagedType.U4)]
                        UInt32 command,
                       [MarshalAs(UnmanagedType.LPTStr)]
                        String caption);
  }

  /// <summary>
  /// Imports Magnify native methods, constants and parameters.
  /// </summary>
  internal static class Magnify
  {
    public const uint DCM_STARTUP = 0x0001;

    public const uint DCM_SHUTDOWN = 0x0002;

    public const string COMPONENT_MAIN = "DPGComponentMain";

    public const uint MSG_COMMAND = 0x0534;

    public const uint MAGNIFY_COMMAND = 0x019d;

    public const uint EVENT_INFO_NOINFO = 0x0000;

    public const uint EVENT_INFO_KEYDOWN = 0x0001;

    public const uint EVENT_INFO_KEYUP = 0x0002;

    public const string MAGNIFY_CMDSRV_NAME = "DPGMgyCmdSrvWnd";

    private const uint WM_USER = 0x0400;

    [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
    public static extern IntPtr FindWindow(string className, string windowName);

    [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
    public static extern Int32 SendMessage(IntPtr hWnd,
      UInt32 msg,
      UInt32 wParam,
      UInt32 lParam);

    /// <summary>
    /// This is the same export name as InstantViewer's but bound to a different DLL, which is why
    /// each component keeps its own class.
    /// </summary>
    [DllImport("DPGMgy.dll", EntryPoint = "DPGComponentMain", SetLastError = true)]
    public static extern Int32
      DPGComponentMain([MarshalAs(UnmanagedType.U4)]
                       UInt32 flags,
                       [MarshalAs(UnmanagedType.LPTStr)]
                       String caption);
  }
}
