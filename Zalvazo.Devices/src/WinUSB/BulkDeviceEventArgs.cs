using System;

namespace Zalvazo.Devices.BulkDevice
{
    /// <summary>
    /// Progress of a bulk transfer: BytesSent of TotalBytes have gone over the pipe.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public int BytesSent { get; set; }
        public int TotalBytes { get; set; }
    }

    /// <summary>
    /// Carries the data a bulk download received.
    /// </summary>
    public class DownloadFinishedEventArgs : EventArgs
    {
        public DownloadFinishedEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
