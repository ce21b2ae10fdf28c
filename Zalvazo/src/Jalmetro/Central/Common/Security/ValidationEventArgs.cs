/*
 * Event data for validation that carries a message, empty by default, and an optional exception,
 * null unless a constructor or setter supplies one.
 */
using System;

namespace Jalmetro.Central.Common.Security
{
    public sealed class ValidationEventArgs : EventArgs
    {
        private Exception _Error;
        /// <summary>
        /// Starts empty so the parameterless constructor yields a non-null Message, though a later
        /// constructor or the setter can store null.
        /// </summary>
        private string _Message = string.Empty;

        public ValidationEventArgs()
        {

        }

        public ValidationEventArgs(string message)
        {
            _Message = message;
        }

        public ValidationEventArgs(string message, Exception error)
        {
            _Message = message;
            _Error = error;
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        /// <summary>
        /// This is null when no exception was passed.
        /// </summary>
        public Exception Error
        {
            get { return _Error; }
            set { _Error = value; }
        }
    }
}
