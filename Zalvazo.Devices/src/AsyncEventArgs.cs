using System;

namespace Zalvazo.Devices
{
    /// <summary>
    /// Carries the result of an asynchronous transfer; Data holds the caller's buffer, and only the
    /// first BytesReceived bytes are meaningful.
    /// </summary>
    public class AsyncEventArgs : EventArgs
    {
        int m_bytesReceived;
        byte[] m_data;
        public AsyncEventArgs(int bytesReceived, byte[] data)
        {
            m_bytesReceived = bytesReceived;
            m_data = data;
        }

        public int BytesReceived
        {
            get
            {
                return m_bytesReceived;
            }
        }

        public byte[] Data
        {
            get
            {
                return m_data;
            }
        }
    }
}
