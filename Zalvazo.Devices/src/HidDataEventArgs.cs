namespace Zalvazo.Devices
{
	using System;

	/// <summary>
	/// Hid Data Event Args
	/// </summary>
	public class HidDataEventArgs : EventArgs
	{
		/// <summary>
		/// Raw Byte data
		/// </summary>
		private byte[] m_data;

		/// <summary>
		/// Initializes a new instance of the <see cref="HidDataEventArgs"/> class
		/// </summary>
		/// <param name="data">Raw Hid Data</param>
		public HidDataEventArgs(byte[] data)
		{
			// The array is stored as it is, so changes made by the caller show through Data.
			m_data = data;
		}

		/// <summary>
		/// Gets Raw Byte Data
		/// </summary>
		public byte[] Data
		{
			get { return m_data; }
		}
	} // End of HidDataEventArgs
} // End of name space
