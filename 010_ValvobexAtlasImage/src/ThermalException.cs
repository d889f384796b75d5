using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The object that describes an exception related to the thermal images that Atlas has raised.
    /// </summary>
    [Serializable]
    public class ThermalException : Exception, ISerializable
    {
        public ThermalException()
        {
        }

        public ThermalException(string message)
            : base(message)
        {
        }

        public ThermalException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized. Keeps the base exception data.
        /// </summary>
        protected ThermalException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }
    }
}
