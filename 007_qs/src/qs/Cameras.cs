using System;

namespace qs
{
    [Serializable]
    internal class Exception : System.Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Exception(string message, System.Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Exception(string message) : base(message) { }
    }

    /// <summary>
    /// Exception thrown when a module fails to load.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModuleLoadException(string message, System.Exception inner) : base(message, inner) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ModuleLoadException(string message) : base(message) { }

        /// <summary>
        /// Prefixed to a message when cleanup after a failed load throws again.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
    }

    /// <summary>
    /// Nested exception thrown when an exception is generated while handling a module load exception.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : qs.ModuleLoadException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception)); }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nested">Exception that was thrown by the failure handling code.</param>
        public ModuleLoadExceptionHandlerException(string message, System.Exception inner, System.Exception nested) : base(message, inner) { NestedException = nested; }
        /// <summary>
        /// Exception that was thrown by the failure handling code.
        /// </summary>
        public System.Exception NestedException { get; set; }

        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored so the nested exception survives crossing an application domain boundary.
            info.AddValue("NestedException", this.NestedException, typeof(System.Exception));
        }

        public override string ToString()
        {
            string inner = string.Empty;
			if (InnerException != null) {
				inner = InnerException.ToString();
			}
            string nested = string.Empty;
			if (NestedException != null) {
				nested = NestedException.ToString();
			}
            // Lays out the type, message, primary and nested exceptions as labelled sections;
            // missing parts become empty text.
            return string.Format(formatString, this.GetType(), this.Message ?? string.Empty, inner ?? string.Empty, nested ?? string.Empty);
        }
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OpenMPWithMultipleAppdomainsException() { }
    }
}
