using System;
using System.Runtime.Serialization;

namespace Valvobex.Cronos.IR
{
    [Serializable]
    public class IRException : Exception, ISerializable
    {
        public IRException()
            : base()
        {
        }

        public IRException(string message)
            : base(message)
        {
        }
#if(!SILVERLIGHT)
        public IRException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected IRException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
#endif
        
    }
}
