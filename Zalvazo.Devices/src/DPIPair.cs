namespace Zalvazo.Devices
{
	/// <summary>
	/// DPI List object
	/// </summary>
	public class DpiPair
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DpiPair"/> class
		/// </summary>
		public DpiPair()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DpiPair"/> class
		/// </summary>
		/// <param name="x">X part</param>
		/// <param name="y">Y part</param>
		public DpiPair(int x, int y)
		{
			// No range is checked, so zero or negative values are kept as given.
			this.X = x;
			this.Y = y;
		}

		/// <summary>
		/// Gets or sets the X part of the xy pair.
		/// </summary>
		public int X
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the Y part of the xy pair.
		/// </summary>
		public int Y
		{
			get;
			set;
		}
	}
} // End of Name space
