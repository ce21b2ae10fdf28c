/*
 * Event data holding one message string, set by the constructor and read-only outside the class.
 */
using System;

namespace Zalvazo.Devices.FirmwareUpdate._505F
{
	public class FirmwareEventArgs : EventArgs
	{
		public FirmwareEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}
}
