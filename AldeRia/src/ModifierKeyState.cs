/*
 * Tracks whether Control or Shift is down on either side, fed both by Windows Forms key events and
 * by recorded key usages through UpdateState.
 */
using System.Windows.Forms;

namespace AldeRia
{
	internal sealed class ModifierKeyState
	{
		bool m_left_ctrl;
		bool m_left_shift;
		bool m_right_ctrl;
		bool m_right_shift;

		//////////////////////////////////////////////////////////////////

		public ModifierKeyState()
		{
		}

		public bool Control {get {return m_left_ctrl || m_right_ctrl;}}
		public bool Shift	{get {return m_left_shift || m_right_shift;}}

		//////////////////////////////////////////////////////////////////

		public void OnKeyDown(KeyEventArgs args)
		{
			// Forms key events give only the combined modifier state, which is stored in the
			// left-side fields.
			m_left_ctrl		= args.Control;
			m_left_shift	= args.Shift;
		}

		public void OnKeyUp(KeyEventArgs args)
		{
			m_left_ctrl		= args.Control;
			m_left_shift	= args.Shift;
		}

		//////////////////////////////////////////////////////////////////

		public void UpdateState(uint usage,uint value)
		{
			bool pressed = (value == 0)	? false : true;

			switch(usage)
			{
				// Usages outside 0xE0 to 0xE7 return at once; the four not mapped to a field are
				// accepted and ignored.
				default:	return;
				case 0xE0:	m_left_ctrl		= pressed; break;
				case 0xE1:	m_left_shift	= pressed; break;
				case 0xE2:	break;
				case 0xE3:	break;
				case 0xE4:	m_right_ctrl	= pressed; break;
				case 0xE5:	m_right_shift	= pressed; break;
				case 0xE6:	break;
				case 0xE7:	break;
			}
		}
	}
}
