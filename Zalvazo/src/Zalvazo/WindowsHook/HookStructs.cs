using System.Runtime.InteropServices;

namespace Zalvazo.WindowsHook
{
    /// <summary>
    /// The leading fields of KBDLLHOOKSTRUCT, which a low-level keyboard hook gets in lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KbDllHookStruct
    {
        public uint vkCode;
        public uint scanCode;
        public uint flags;

        private const uint LLKHF_EXTENDED = 0x01;
        private const uint LLKHF_UP = 0x80;

        public bool KeyPressed
        {
            get { return (flags & LLKHF_UP) == 0; }
        }

        /// <summary>
        /// The scan code as the keyboard usage table lists it: extended keys carry the 0xE0 prefix.
        /// </summary>
        public int ScanCode
        {
            get { return (int)(scanCode | ((flags & LLKHF_EXTENDED) != 0 ? 0xE000u : 0u)); }
        }

        public static KbDllHookStruct MarshalFromHookEventArgs(HookEventArgs e)
        {
            return (KbDllHookStruct)Marshal.PtrToStructure(e.lParam, typeof(KbDllHookStruct));
        }
    }

    /// <summary>
    /// The leading fields of MSLLHOOKSTRUCT, which a low-level mouse hook gets in lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookStructLowLevel
    {
        public int x;
        public int y;
        public uint mouseData;

        public static MouseHookStructLowLevel MarshalFromHookEventArgs(HookEventArgs e)
        {
            return (MouseHookStructLowLevel)Marshal.PtrToStructure(e.lParam, typeof(MouseHookStructLowLevel));
        }

        /// <summary>
        /// The X button of a WM_XBUTTON message (high word 1 or 2) as mouse button 4 or 5; 0 for any other.
        /// </summary>
        public static uint GetXButton(uint mouseData)
        {
            uint button = mouseData >> 16;
            return button == 1 || button == 2 ? button + 3 : 0;
        }

        /// <summary>
        /// The wheel step of a WM_MOUSEWHEEL message as the action value: 0x01 forward, 0xFF back.
        /// </summary>
        public static uint GetScrollValue(uint mouseData)
        {
            return (short)(mouseData >> 16) > 0 ? 0x01u : 0xFFu;
        }
    }

    /// <summary>
    /// The mouse messages a low-level mouse hook gets in wParam.
    /// </summary>
    public enum MouseHookCallbackEvent : uint
    {
        WM_LBUTTONDOWN = 0x201,
        WM_LBUTTONUP = 0x202,
        WM_RBUTTONDOWN = 0x204,
        WM_RBUTTONUP = 0x205,
        WM_MBUTTONDOWN = 0x207,
        WM_MBUTTONUP = 0x208,
        MouseWheel = 0x20A,
        WM_XBUTTONDOWN = 0x20B,
        WM_XBUTTONUP = 0x20C
    }

    /// <summary>
    /// The Delete keys as the keyboard usages (page 7) that the hooked scan codes translate to:
    /// Delete and the keypad's Del.
    /// </summary>
    public enum VKHookCodes : uint
    {
        VK_DELETE = 0x4C,
        VK_DEL = 0x63
    }
}
