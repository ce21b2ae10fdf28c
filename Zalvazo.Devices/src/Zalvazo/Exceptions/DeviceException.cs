using System;
using System.Runtime.Serialization;

namespace Zalvazo.Exceptions
{
    /// <summary>
    /// Serializable, with the protected serialization constructor, so it can cross application
    /// domain boundaries.
    /// </summary>
    [Serializable()]
    public class DeviceException : Exception
    {
        public DeviceException() : base() { }
        public DeviceException(string str) : base(str) { }
        public DeviceException(string str, Exception inner) : base(str, inner) { }

        protected DeviceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
