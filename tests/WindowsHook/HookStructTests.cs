using System;
using System.Runtime.InteropServices;
using Xunit;
using Zalvazo.Helpers;
using Zalvazo.WindowsHook;

namespace Tests.WindowsHook
{
    public class HookStructTests
    {
        // The recorder takes the key from the hook's KBDLLHOOKSTRUCT: an extended key (Delete, scan
        // code 0x53 with LLKHF_EXTENDED) must reach the usage table as 0xE053, not as keypad Del.
        [Fact]
        public void ExtendedKeyFromTheHookIsTheDeleteUsage()
        {
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(KbDllHookStruct)));
            try
            {
                Marshal.StructureToPtr(new KbDllHookStruct { scanCode = 0x53, flags = 0x81 }, p, false);
                KbDllHookStruct key = KbDllHookStruct.MarshalFromHookEventArgs(new HookEventArgs(UIntPtr.Zero, p));

                Assert.False(key.KeyPressed);
                Assert.Equal((uint)VKHookCodes.VK_DELETE, Keyboard.ScanCodeToUsage(key.ScanCode));
                Assert.Equal((uint)VKHookCodes.VK_DEL, Keyboard.ScanCodeToUsage(new KbDllHookStruct { scanCode = 0x53 }.ScanCode));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }
}
