/*
 * Event data holding a 16-bit checksum, passed to the constructor and publicly settable.
 */
using System;

namespace Zalvazo.Devices.FirmwareUpdate._506C
{
	internal class UploadFinishedEventArgs : EventArgs
	{
		public UploadFinishedEventArgs(ushort checksum)
		{
			Checksum = checksum;
		}

		public ushort Checksum { get; set; }
	}
}
