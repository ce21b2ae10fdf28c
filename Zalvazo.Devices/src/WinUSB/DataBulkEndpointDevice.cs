/*
 * Moves blocks of data to and from a WinUSB bulk endpoint on background threads, cutting them into
 * PacketSize pieces. UploadData and DownloadData each start a new thread and return at once.
 * Progress, completion and failure are reported only through the events, which run on that worker
 * thread. Each transfer loop keeps a running byte total and ends when the total equals the
 * requested length or a pipe call fails. One progress args object per direction is reused for
 * every progress event.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Zalvazo.Devices.BulkDevice;
using Zalvazo.Devices.NativeMethods;
using Zalvazo.Exceptions;
using System.Security.Permissions;

namespace Zalvazo.Devices.WinUSB
{
    public class DataBulkEndpointDevice : WinUSBDevice
    {
        /// <summary>
        /// Initial PacketSize. An upload reads PacketSize again for every chunk, while a download
        /// sizes its packet buffer once, when it starts.
        /// </summary>
        private const int DefaultPacketSize = 64;
        /// <summary>
        /// Reused for every download progress event, so a handler that keeps the object will see
        /// later totals overwrite it.
        /// </summary>
        private ProgressEventArgs m_downloadProgressEventArgs = new ProgressEventArgs();
        /// <summary>
        /// Reused in the same way for every upload progress event.
        /// </summary>
        private ProgressEventArgs m_uploadProgressEventArgs = new ProgressEventArgs();

        public event EventHandler UploadStarted;
        public event EventHandler<ProgressEventArgs> UploadProgressUpdated;
        public event EventHandler<System.IO.ErrorEventArgs> UploadFailed;
        public event EventHandler UploadFinished;

        public event EventHandler<ProgressEventArgs> DownloadProgressUpdated;
        public event EventHandler<System.IO.ErrorEventArgs> DownloadFailed;
        public event EventHandler<DownloadFinishedEventArgs> DownloadFinished;

        public DataBulkEndpointDevice(string linkName)
            : base(linkName)
        {
            PacketSize = DefaultPacketSize;
            // The device is opened as soon as the object is built.
            Open();
        }

        public static Guid InterfaceGuid
        {
            get
            {
                // Fixed device interface class GUID used to find devices of this kind.
                return new Guid("C418553E-0E0A-4D2F-AAB7-29C52D1163E4");
            }
        }

        /// <summary>
        /// Bytes per Write call during an upload, and the buffer size for each Read during a
        /// download.
        /// </summary>
        public int PacketSize { get; set; }

        public void UploadData(string filename)
        {
            // Reads the whole file into memory before the upload thread starts, so a missing or
            // unreadable file throws here, on the caller's thread.
            UploadData(File.ReadAllBytes(filename));
        }

        public void UploadData(byte[] data)
        {
            // Each call starts its own thread. The array reference is handed over as the thread
            // parameter, not a copy of the data.
            Thread uploadData = new Thread(new ParameterizedThreadStart(Thread_UploadData));
            uploadData.Start(data);
        }

        /// <summary>
        /// Reads size bytes in PacketSize chunks on its own thread, as UploadData writes them.
        /// </summary>
        public void DownloadData(int size)
        {
            Thread downloadData = new Thread(new ParameterizedThreadStart(Thread_DownloadData));
            // The size is boxed into the thread parameter and unboxed back to int by the worker.
            downloadData.Start(size);
        }

        internal static void PR(string message)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Get a copy of the subscribed events and remove them from the control
                    Delegate[] dels;
                    if (UploadStarted != null)
                    {
                        dels = UploadStarted.GetInvocationList();
                        foreach (Delegate del in dels)
                        {
                            UploadStarted -= del as EventHandler;
                        }
                    }
                    if (UploadProgressUpdated != null)
                    {
                        dels = UploadProgressUpdated.GetInvocationList();
                        foreach (Delegate del in dels)
                        {
                            UploadProgressUpdated -= del as EventHandler<ProgressEventArgs>;
                        }
                    }
                    if (UploadFailed != null)
                    {
                        dels = UploadFailed.GetInvocationList();
                        foreach (Delegate del in dels)
                        {
                            UploadFailed -= del as EventHandler<System.IO.ErrorEventArgs>;
                        }
                    }
                    if (UploadFinished != null)
                    {
                        dels = UploadFinished.GetInvocationList();
                        foreach (Delegate del in dels)
                        {
                            UploadFinished -= del as EventHandler;
                        }
                    }
                }
            }

            base.Dispose(disposing);
        }

        private void Thread_UploadData(object param)
        {
            byte[] data = param as byte[];
            int bytesTransfered;
            int totalBytes = 0;
            FireUploadStartedEvent();

            // Example with PacketSize 64 and 150 bytes: chunks of 64, 64 and 22, each sent from
            // offset totalBytes.
            while (totalBytes != data.Length)
            {
                int bytesLeft = data.Length - totalBytes;
                int dataSize;
                if (bytesLeft > PacketSize)
                    dataSize = PacketSize;
                else
                    dataSize = bytesLeft;

                // write data to device, starting from totalBytes position and of dataSize length
                if (Write(data, totalBytes, dataSize, true, out bytesTransfered) == false)
                {
                    // LastError is read right after the failed Write. After the break the total
                    // still falls short, so the check below also raises UploadFailed with the
                    // count of bytes sent.
                    FireUploadFailedEvent("Write failed with error: " + LastError);
                    break;
                }
                // Advances by what the device actually accepted, which can be less than dataSize;
                // the next chunk starts from there.
                totalBytes += bytesTransfered;
                FireUploadProgressEvent(totalBytes, data.Length);
            }
            if (totalBytes == data.Length)
            {
                FireUploadFinishedEvent();
            }
            else
            {
                FireUploadFailedEvent("Write failed " + totalBytes + " of " + data.Length + " bytes sent.");
            }
        }

        private void Thread_DownloadData(object param)
        {
            // The parameter must be the boxed int passed in by DownloadData.
            byte[] data = new byte[(int)param];
            byte[] packet = new byte[PacketSize];
            int bytesReceived;
            int totalBytes = 0;

            while (totalBytes != data.Length)
            {
                // A failed read and an empty read both end the download; DownloadFinished is not
                // raised in either case.
                if (Read(packet, out bytesReceived, true) == false || bytesReceived <= 0)
                {
                    PR("Download failed.");
                    if (DownloadFailed != null)
                    {
                        DownloadFailed(this, new ErrorEventArgs(new Exception("Read failed " + totalBytes + " of " + data.Length + " bytes received.")));
                    }
                    return;
                }
                // Clamps the last packet so surplus bytes never run past data. For example, with
                // 100 bytes wanted and 64 received so far, a second 64-byte packet adds only 36.
                bytesReceived = Math.Min(bytesReceived, data.Length - totalBytes);
                Array.Copy(packet, 0, data, totalBytes, bytesReceived);
                totalBytes += bytesReceived;
                if (DownloadProgressUpdated != null)
                {
                    m_downloadProgressEventArgs.BytesSent = totalBytes;
                    m_downloadProgressEventArgs.TotalBytes = data.Length;
                    DownloadProgressUpdated(this, m_downloadProgressEventArgs);
                }
            }
            // Raised only when exactly the requested number of bytes has arrived, and it carries
            // the assembled buffer.
            if (DownloadFinished != null)
            {
                DownloadFinished(this, new DownloadFinishedEventArgs(data));
            }
        }

        private void FireUploadStartedEvent()
        {
            PR("Upload started.");
            if (UploadStarted != null)
            {
                // Handlers receive null rather than EventArgs.Empty.
                UploadStarted(this, null);
            }
        }

        private void FireUploadProgressEvent(int bytesSent, int totalBytes)
        {
            if (UploadProgressUpdated != null)
            {
                m_uploadProgressEventArgs.BytesSent = bytesSent;
                m_uploadProgressEventArgs.TotalBytes = totalBytes;
                UploadProgressUpdated(this, m_uploadProgressEventArgs);
            }
        }

        private void FireUploadFailedEvent(string message)
        {
            FireUploadFailedEvent(new Exception(message));
        }

        private void FireUploadFailedEvent(Exception exception)
        {
            // Logs the message, then raises UploadFailed with the exception wrapped in
            // ErrorEventArgs.
            PR(exception.Message);
            if (UploadFailed != null)
            {
                UploadFailed(this, new ErrorEventArgs(exception));
            }
        }

        private void FireUploadFinishedEvent()
        {
            PR("Upload finished.");
            if (UploadFinished != null)
            {
                UploadFinished(this, null);
            }
        }

    } // class DataBulkEndpointDevice
} //namespace Zalvazo.Devices.WinUSB
