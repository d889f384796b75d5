using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Valvobex.Cronos
{
    /// <summary>
    /// Raised for licensing failures; it adds no members beyond the standard exception
    /// constructors.
    /// </summary>
    [Serializable()]
    public class LicenceException : Exception, ISerializable
    {
        public LicenceException()
            : base() { }

        public LicenceException(string message)
            : base(message) { }

        public LicenceException(string message, System.Exception inner)
            : base(message, inner) { }

        // A constructor is needed for serialization when an
        // exception propagates from a remoting server to the client. 
        protected LicenceException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

    }
}
