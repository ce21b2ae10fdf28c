namespace Zalvazo.Devices
{
	/// <summary>
	/// One control of a HID device: its last value and the largest value it can take.
	/// </summary>
	public class HidControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HidControl"/> class
		/// </summary>
		/// <param name="max">Largest value</param>
		public HidControl(int max)
		{
			Max = max;
		}

		/// <summary>
		/// Gets the last value read
		/// </summary>
		public int Value { get; internal set; }

		/// <summary>
		/// Gets the largest value
		/// </summary>
		public int Max { get; private set; }
	}
}
