/*
 * Polls keyboard and mouse state through native calls and raises one event for each key, button or
 * wheel change since the previous poll. Initialize must run with a window handle before OnTimer is
 * called, and Dispose shuts the native input down. SetInitialKeyboardState and
 * ResetMouseScrollWheel set baselines so keys held, or wheel position reached, before polling
 * began don't produce events.
 */
using System;

using AldeRia.Properties;

namespace AldeRia
{
	internal sealed class DirectInputPoller : IDisposable
	{
		bool[] m_lastkeys = new bool[256];
		/// <summary>
		/// Last seen state of eight mouse buttons and the wheel position, compared on each poll.
		/// </summary>
		byte[]	m_lastbtns = new byte[8];
		int	m_lastz;

		/// <summary>
		/// While m_waitfornokeys is set, key changes are withheld; m_keyerrorcount counts the polls
		/// spent waiting.
		/// </summary>
		bool m_waitfornokeys;
		int m_keyerrorcount;
		
		public event EventHandler<KeyboardKeyChangeEventArgs> OnKeyboardKeyChange;
		public event EventHandler<MouseButtonChangeEventArgs> OnMouseButtonChange;
		public event EventHandler<MouseWheelChangeEventArgs> OnMouseWheelChange;

		public DirectInputPoller()
		{
		}

		public void Initialize(IntPtr hwnd)
		{
			Native.TorvavoInput_Initialize(hwnd);
		}

		public void ResetMouseScrollWheel()
		{
			int x,y,z;
			Native.TorvavoMouseButtons btn;
			btn = new Native.TorvavoMouseButtons();

			Native.TorvavoInput_GetMouseState(out x,out y, out z, out btn);

			m_lastz = z;
		}

		public void SetInitialKeyboardState()
		{
			m_waitfornokeys	= true;
			m_keyerrorcount = 0;
		}

		public void OnTimer()
		{
			Native.TorvavoKeyboardKeys k;
			k = new Native.TorvavoKeyboardKeys();

			//	See if the keyboard keys are dirty.
			if(Native.TorvavoInput_GetKeyboardState(out k) == 0)
			{
				// Waiting ends on the first poll where no key from index 1 up is down, or after
				// 1000 waiting polls, when the current keys are copied in as the baseline so the
				// loop below finds nothing to report.
				if(m_waitfornokeys)
				{
					bool anykeys = false;
					for(int i=1;i<m_lastkeys.Length;i++)
						if(k.keys[i]!=0)
						{
							anykeys = true;
							break;
						}
					if(anykeys==false)
						m_waitfornokeys = false;
					m_keyerrorcount++;
					if(m_keyerrorcount>1000)
					{
						m_waitfornokeys = false;
						for(int i=0;i<m_lastkeys.Length;i++)
							m_lastkeys[i]=(k.keys[i]>0);
					}
				}
				if(m_waitfornokeys==false)
					for(int i=0;i<m_lastkeys.Length;i++)
					{
						bool newkeydown = (k.keys[i]>0);
						if(m_lastkeys[i] != newkeydown)
						{
							m_lastkeys[i] = newkeydown;
							if(OnKeyboardKeyChange != null)
							{
								OnKeyboardKeyChange(this, new KeyboardKeyChangeEventArgs((byte)i, m_lastkeys[i]));
							}
						}
					}//[i]
			}//TorvavoInput_GetKeyboardState

			//	See if the mouse is dirty.
			Native.TorvavoMouseButtons btn;
			btn = new Native.TorvavoMouseButtons();

			int x, y, z;

			// Mouse changes are checked only when this call returns 0; buttons are reported
			// numbered from 1, so index 0 becomes button 1.
			if(Native.TorvavoInput_GetMouseState(out x,out y, out z, out btn) == 0)
			{
				//	Check mouse buttons
				for(int i=0;i<8;i++)
				{
					if(btn.buttons[i] != m_lastbtns[i])
					{
						m_lastbtns[i] = btn.buttons[i];
						if(OnMouseButtonChange != null)
						{
							OnMouseButtonChange(this, new MouseButtonChangeEventArgs((int)i+1, (m_lastbtns[i] > 0)));
						}
					}
				}

				//	Check the mouse wheel
				if(z != m_lastz)
				{
					m_lastz = z;
					if(OnMouseWheelChange != null)
					{
						// The event carries the new absolute wheel position, not the difference
						// from the last one.
						OnMouseWheelChange(this, new MouseWheelChangeEventArgs(m_lastz));
					}
				}
			}
		}

		public void Reacquire()
		{
			Native.TorvavoInput_ReacquireKeyboard();
		}

		public void Dispose()
		{
			Native.TorvavoInput_Deinitialize();
		}
	}

	public class KeyboardKeyChangeEventArgs : EventArgs
	{
		byte	m_key;
		bool	m_pressed;

		public KeyboardKeyChangeEventArgs(byte key, bool pressed)
		{
			m_key		= key;
			m_pressed	= pressed;
		}

		public byte Key			{get{return m_key;}}
		public bool Pressed		{get{return m_pressed;}}		
	}

	public class MouseButtonChangeEventArgs : EventArgs
	{
		int	m_button;
		bool	m_pressed;

		public MouseButtonChangeEventArgs(int button, bool pressed)
		{
			m_button	= button;
			m_pressed	= pressed;
		}

		public int		Button		{get{return m_button;}}
		public bool		Pressed		{get{return m_pressed;}}		
	}

	public class MouseWheelChangeEventArgs : EventArgs
	{
		int		m_value;

		public MouseWheelChangeEventArgs(int value)
		{
			m_value		= value;
		}

		public int		Value			{get{return m_value;}}
	}
}
