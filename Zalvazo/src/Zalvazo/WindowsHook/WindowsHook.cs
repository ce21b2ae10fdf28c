/*
 * Declares a Win32-style hook callback signature and a local or global scope choice.
 */
using System;

namespace Zalvazo.WindowsHook
{
    public delegate IntPtr HookProc(int code, UIntPtr wParam, IntPtr lParam);
    public enum HookScope
    { Local = 0, Global = 1 };
}
