/*
 * Exception raised by DeviceCommand for unknown parameter names and failed XML building, with the
 * usual four exception constructors.
 */
using System;

namespace Valvobex.Atlas.Live.DeviceProtocols.Common
{
    internal class DeviceCommandException : System.Exception
    {
        public DeviceCommandException()
        {
        }

        public DeviceCommandException(string message)
            : base(message)
        {
        }

        public DeviceCommandException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data through the base constructor.
        /// </summary>
        protected DeviceCommandException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
