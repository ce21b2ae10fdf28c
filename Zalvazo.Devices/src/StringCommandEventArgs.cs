using System;

namespace Zalvazo.Devices
{
    #region Event Classes

    /// <summary>
    /// Event payload pairing a string command body with a GUID that identifies its kind.
    /// </summary>
    public class StringCommandEventArgs : System.EventArgs
    {

        private string m_data;

        /// <summary>
        /// Stays Guid.Empty only if the constructor is given an empty GUID.
        /// </summary>
        private Guid m_type = Guid.Empty;

        /// <summary>
        /// Create a new StringCommandEventArgs.
        /// </summary>
        /// <param name="type">
        /// Indicator that determines what string command is attached.
        /// </param>
        /// <param name="data">String command body.</param>
        public StringCommandEventArgs(Guid type, string data)
        {
            this.m_type = type;
            this.m_data = data;
        }

        /// <summary>
        /// Type of the string command body.
        /// </summary>
        public Guid Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// The string command body.
        /// </summary>
        public string Data
        {
            get { return m_data; }
        }
    }

    #endregion
}
