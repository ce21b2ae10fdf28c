namespace Zalvazo.Devices
{
	using System;

	/// <summary>
	/// Hid Control Event Args
	/// </summary>
	public class HidControlEventArgs : EventArgs
	{
		/// <summary>
		/// Control Id
		/// </summary>
		private uint m_id;

		/// <summary>
		/// Value
		/// </summary>
		private int m_value;

		/// <summary>
		/// Reference to this
		/// </summary>
		private HidControl m_me;

		/// <summary>
		/// Initializes a new instance of the <see cref="HidControlEventArgs"/> class
		/// </summary>
		/// <param name="id">Control Id</param>
		/// <param name="value">Value</param>
		/// <param name="me">me</param>
		[CLSCompliant(false)]
		public HidControlEventArgs(uint id, int value, HidControl me)
		{
			// No copying or checking is done; the values are only handed on to the handlers.
			m_id = id;
			m_value = value;
			m_me = me;
		}

		/// <summary>
		/// Gets Control Id
		/// </summary>
		[CLSCompliant(false)]
		public uint Id
		{
			// Keeps the id given at construction; it does not change afterwards.
			get { return m_id; }
		}

		/// <summary>
		/// Gets Value
		/// </summary>
		public int Value
		{
			get { return m_value; }
		}

		/// <summary>
		/// Gets Reference to this
		/// </summary>
		[CLSCompliant(false)]
		public HidControl Sender
		{
			// Sender returns the control that was passed to the constructor, and it may be null.
			get { return m_me; }
		}
	} // End of HidControlEventArgs
} // End of name space
