using System;
using System.Runtime.InteropServices;

namespace Zalvazo.WindowsHook
{
    /// <summary>
    /// The Windows hook kinds (WH_* values) a Hook can install.
    /// </summary>
    public enum HookType
    {
        KeyboardLowLevel = 13,
        MouseLowLevel = 14
    }

    /// <summary>
    /// One call of a hook procedure: wParam is the message, lParam points at the hook's structure.
    /// Setting Handled stops the input from going on to the other hooks and the program in front.
    /// </summary>
    public class HookEventArgs : EventArgs
    {
        public HookEventArgs(UIntPtr wParam, IntPtr lParam)
        {
            this.wParam = wParam;
            this.lParam = lParam;
        }

        public UIntPtr wParam { get; private set; }
        public IntPtr lParam { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A Windows hook (user32 SetWindowsHookEx) that raises HookInvoked for every call while
    /// installed. A global hook covers all processes, a local one only this thread.
    /// </summary>
    public class Hook
    {
        private readonly HookType m_type;
        private readonly HookScope m_scope;
        // Kept in a field so that the collector does not free the callback while Windows holds it.
        private readonly HookProc m_proc;
        private IntPtr m_handle = IntPtr.Zero;

        public Hook(HookType type, HookScope scope)
        {
            m_type = type;
            m_scope = scope;
            m_proc = HookCallback;
        }

        public event EventHandler<HookEventArgs> HookInvoked;

        public bool IsInstalled
        {
            get { return m_handle != IntPtr.Zero; }
        }

        public void Install()
        {
            if (IsInstalled)
                return;

            bool global = m_scope == HookScope.Global;
            m_handle = NativeMethods.SetWindowsHookEx((int)m_type, m_proc,
                global ? Marshal.GetHINSTANCE(typeof(Hook).Module) : IntPtr.Zero,
                global ? 0 : (uint)AppDomain.GetCurrentThreadId());
        }

        public void Uninstall()
        {
            if (!IsInstalled)
                return;

            NativeMethods.UnhookWindowsHookEx(m_handle);
            m_handle = IntPtr.Zero;
        }

        private IntPtr HookCallback(int code, UIntPtr wParam, IntPtr lParam)
        {
            // A negative code must be passed straight on to the next hook.
            if (code >= 0 && HookInvoked != null)
            {
                HookEventArgs e = new HookEventArgs(wParam, lParam);
                HookInvoked(this, e);
                if (e.Handled)
                    return (IntPtr)1;
            }

            return NativeMethods.CallNextHookEx(m_handle, code, wParam, lParam);
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

            [DllImport("user32.dll")]
            internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, UIntPtr wParam, IntPtr lParam);
        }
    }
}
