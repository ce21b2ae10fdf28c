using System;

namespace Zalvazo.Devices
{
    /// <summary>
    /// Reports one device arrival or removal.
    /// </summary>
    public class DeviceChangeEventArgs : EventArgs
    {
        private Device m_device;
        private bool m_added;

        /// <summary>
        /// The device is stored as given; for a removal it may already be closed.
        /// </summary>
        public DeviceChangeEventArgs(Device device, bool added)
        {
            m_device = device;
            m_added = added;
        }

        /// <summary>
        /// Device
        /// </summary>
        public Device Device
        {
            get
            {
                return m_device;
            }
        }

        /// <summary>
        /// True if device has been added, false if removed
        /// </summary>
        public bool Added
        {
            get
            {
                return m_added;
            }
        }
    }
}
