using System;
using System.Runtime.Serialization;

namespace Zalvazo.Exceptions
{
    /// <summary>
    /// Thrown by a view that cannot be set up; ViewHelpers then gives no view.
    /// </summary>
    [Serializable()]
    public class ViewFailedException : Exception
    {
        public ViewFailedException() : base() { }
        public ViewFailedException(string str) : base(str) { }
        public ViewFailedException(string str, Exception inner) : base(str, inner) { }

        protected ViewFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
