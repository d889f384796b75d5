/*
 * Defines the serializable exception raised when a C++ module fails to load, with message,
 * inner-exception and serialization constructors, plus a fixed text for a follow-on failure.
 */
using System;
using System.Runtime.Serialization;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadException: Exception
    {
        #region member
        /// <summary>
        /// Fixed message for a second exception that followed the primary load failure; it ends
        /// with a newline.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        #endregion
        #region ctor/dtor
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException) { }
        public ModuleLoadException(string message) : base(message)
        { }

        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion
    }
}
