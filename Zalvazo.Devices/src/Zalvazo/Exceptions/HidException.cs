using System;
using System.Runtime.Serialization;

namespace Zalvazo.Exceptions
{
    /// <summary>
    /// Serializable, with the protected serialization constructor, so it can cross application
    /// domain boundaries.
    /// </summary>
    [Serializable()]
    public class HidException : Exception
    {
        public HidException() : base() { }
        public HidException(string message) : base(message) { }
        public HidException(string message, Exception innerException) : base(message, innerException) { }

        protected HidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
