using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BraveRia.Schema.SD;
using Zalvazo.WindowsHook;

namespace AldeRia.Utils
{
	/// <summary>
	/// A message filter of this application that Hook adds and Unhook removes.
	/// </summary>
	public abstract class MessageHook : IMessageFilter
	{
		bool m_hooked;

		public void Hook()
		{
			if (!m_hooked)
				Application.AddMessageFilter(this);
			m_hooked = true;
		}

		public void Unhook()
		{
			if (m_hooked)
				Application.RemoveMessageFilter(this);
			m_hooked = false;
		}

		public abstract bool PreFilterMessage(ref Message m);

		/// <summary>
		/// An input reported as HID usage, page and value.
		/// </summary>
		public abstract class UsageEventArgs : EventArgs
		{
			protected UsageEventArgs(uint usage, uint page, uint value)
			{
				Usage = usage;
				Page = page;
				Value = value;
			}

			public uint Usage { get; private set; }
			public uint Page { get; private set; }
			public uint Value { get; private set; }
		}
	}

	/// <summary>
	/// While hooked, reports the key presses and releases that reach this application's message
	/// loop as keyboard usages (page 7; value 1 pressed, 0 released). The messages go on as usual.
	/// </summary>
	public sealed class KeyboardHook : MessageHook
	{
		const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

		public sealed class KeyboardHookEventArgs : UsageEventArgs
		{
			public KeyboardHookEventArgs(uint usage, uint page, uint value) : base(usage, page, value) { }
		}

		public event EventHandler<KeyboardHookEventArgs> KeyboardHookEvent;

		// The virtual keys held down.
		readonly HashSet<int> m_held = new HashSet<int>();

		public override bool PreFilterMessage(ref Message m)
		{
			bool down = m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN;

			if (!down && m.Msg != WM_KEYUP && m.Msg != WM_SYSKEYUP)
				return false;

			// The key is the virtual key in wParam (under Mono lParam holds the X key code, with the repeat
			// bit always set). A key-down of a held key is an auto-repeat: only the first press and its
			// release are reported.
			int vk = m.WParam.ToInt32();
			if (down ? !m_held.Add(vk) : !m_held.Remove(vk))
				return false;

			uint usage = Zalvazo.Helpers.Keyboard.ScanCodeToUsage(Zalvazo.Helpers.Keyboard.VirtualKeyToScanCode(vk));

			if (usage != 0 && KeyboardHookEvent != null)
				KeyboardHookEvent(this, new KeyboardHookEventArgs(usage, (uint)Event.EnumPageType.Key, down ? 1u : 0u));

			return false;
		}
	}

	/// <summary>
	/// While hooked, reports the mouse buttons (page 9, usage = button number, value 1 pressed,
	/// 0 released) and wheel steps (page 1, usage 0x38, value 1 up, 0xFF down) that reach this
	/// application's message loop.
	/// </summary>
	public sealed class MouseHook : MessageHook
	{
		public sealed class MouseHookEventArgs : UsageEventArgs
		{
			public MouseHookEventArgs(uint usage, uint page, uint value) : base(usage, page, value) { }
		}

		const uint MousePage = (uint)Event.EnumPageType.Mouse;

		public event EventHandler<MouseHookEventArgs> MouseHookEvent;

		public override bool PreFilterMessage(ref Message m)
		{
			// The high word of wParam holds the X button number and the wheel delta.
			int high = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);

			switch (m.Msg)
			{
				case (int)MouseHookCallbackEvent.WM_LBUTTONDOWN: Raise((uint)Event.EnumMouseButton.Button1, MousePage, 1); break;
				case (int)MouseHookCallbackEvent.WM_LBUTTONUP: Raise((uint)Event.EnumMouseButton.Button1, MousePage, 0); break;
				case (int)MouseHookCallbackEvent.WM_RBUTTONDOWN: Raise((uint)Event.EnumMouseButton.Button2, MousePage, 1); break;
				case (int)MouseHookCallbackEvent.WM_RBUTTONUP: Raise((uint)Event.EnumMouseButton.Button2, MousePage, 0); break;
				case (int)MouseHookCallbackEvent.WM_MBUTTONDOWN: Raise((uint)Event.EnumMouseButton.Button3, MousePage, 1); break;
				case (int)MouseHookCallbackEvent.WM_MBUTTONUP: Raise((uint)Event.EnumMouseButton.Button3, MousePage, 0); break;
				case (int)MouseHookCallbackEvent.WM_XBUTTONDOWN: Raise((uint)(Event.EnumMouseButton.Button3 + high), MousePage, 1); break;
				case (int)MouseHookCallbackEvent.WM_XBUTTONUP: Raise((uint)(Event.EnumMouseButton.Button3 + high), MousePage, 0); break;
				case (int)MouseHookCallbackEvent.MouseWheel: Raise((uint)Event.EnumMouseButton.Wheel, (uint)Event.EnumPageType.Generic_Desktop, high > 0 ? 1u : 0xFFu); break;
			}

			return false;
		}

		void Raise(uint usage, uint page, uint value)
		{
			if (MouseHookEvent != null)
				MouseHookEvent(this, new MouseHookEventArgs(usage, page, value));
		}
	}
}
