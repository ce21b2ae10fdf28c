namespace Zalvazo.ProfileControl
{
	using System;
	using System.Windows.Media.Imaging;
	using Zalvazo.Interfaces;

	/// <summary>
	/// A structure used to setup a command receiver object.
	/// </summary>
	public struct CommandReceiverSetup
	{
		/// <summary>
		/// An delegate to call when drag drop is starting.
		/// </summary>
		public EventHandler<DragDropEventArgs> StartDragDrop;

		/// <summary>
		/// An delegate to call when drag drop has stopped.
		/// </summary>
		public EventHandler<DragDropEventArgs> StopDragDrop;

		/// <summary>
		/// The add tool-tip event.
		/// </summary>
		public EventHandler AddToolTip;

		/// <summary>
		/// Gets or sets the Delete me object.
		/// </summary>
		public ISelfCreatingAdorner DeleteMeAdorner
		{
			// This struct is a value type, so assigning or passing it copies all of its members.
			// Changes made to a copy do not reach the original.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the fall back image to display.
		/// </summary>
		public BitmapSource FallbackImage
		{
			// Properties and delegates that are never set stay null.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the default command icon.
		/// </summary>
		public BitmapSource DefaultCommandIcon { get; set; }

		/// <summary>
		/// Gets or sets the mouse command icon.
		/// </summary>
		public BitmapSource MouseCommandIcon { get; set; }
	}
}
