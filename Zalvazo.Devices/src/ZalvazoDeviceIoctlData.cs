namespace Zalvazo.Devices
{
    using System;

    /// <summary>
    /// A vendor request as the driver takes it in the vendor in/out IOCTLs: request (1 byte),
    /// value and index (2 bytes each, little-endian), data length (2 bytes), then the data.
    /// </summary>
    internal class ZalvazoDeviceIoctlData
    {
        private byte m_request;
        private ushort m_value;
        private ushort m_index;
        private byte[] m_data;

        internal ZalvazoDeviceIoctlData(byte request, ushort value, ushort index)
            : this(request, value, index, null)
        {
        }

        internal ZalvazoDeviceIoctlData(byte request, ushort value, ushort index, byte[] data)
        {
            m_request = request;
            m_value = value;
            m_index = index;
            m_data = data;
        }

        internal byte[] Serialize()
        {
            int length = (m_data == null) ? 0 : m_data.Length;
            byte[] buffer = new byte[7 + length];
            buffer[0] = m_request;
            buffer[1] = (byte)m_value;
            buffer[2] = (byte)(m_value >> 8);
            buffer[3] = (byte)m_index;
            buffer[4] = (byte)(m_index >> 8);
            buffer[5] = (byte)length;
            buffer[6] = (byte)(length >> 8);
            if (length > 0)
                Array.Copy(m_data, 0, buffer, 7, length);
            return buffer;
        }
    }
}
