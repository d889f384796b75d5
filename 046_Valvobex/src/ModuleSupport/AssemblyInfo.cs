using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ModuleSupport
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested =
            "A nested exception occurred after the primary exception " +
            "that caused the C++ module to fail to load.\n";
        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the exception class.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">An object that describes the source or destination of the serialized data.</param>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { /* empty */ }

        /// <summary>
        /// Constructor for creating an exception with an inner exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param> 
        public ModuleLoadException(String message, Exception innerException)
            : base(message, innerException)
        { /* empty */ }
        public ModuleLoadException(String message)
            : base(message)
        { /* empty */ }
        #endregion

    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        #region Fields
        private const string formatString =
            "\n{0}: {1}\n" +
            "--- Start of primary exception ---\n{2}\n" +
            "--- End of primary exception ---\n\n" +
            "--- Start of nested exception ---\n{3}\n" +
            "--- End of nested exception ---\n";
        private Exception nestedException;
        #endregion

        #region Serialization
        /// <summary>
        /// Initializes a new instance of the exception class and serializes it.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">An object that describes the source or destination of the serialized data.</param>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            String key = "NestedException";
            Type t = typeof(Exception);
            NestedException = (Exception)info.GetValue(key, t);
        }
        #endregion

        /// <summary>
        /// Constructor for creating a new exception.
        /// Both inner exception and StatusMessage exception are added.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException">exception that caused this exception</param>
        /// <param name="nestedException">the exception thrown while handling the innerException</param>
        public ModuleLoadExceptionHandlerException(String message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        #region Properties
        /// <summary>
        /// The exception that wraps the original exception that caused this exception to be thrown. 
        /// If the exception handles itself fine, then this is null.
        /// </summary>
        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Generates a user friendly string representing the data contained
        /// in this exception.
        /// </summary>
        public override String ToString()
        {
            String innerStr;
            if (InnerException != null)
                innerStr = InnerException.ToString();
            else
                innerStr = String.Empty;
            String nestedStr;
            if (NestedException != null)
                nestedStr = NestedException.ToString();
            else
                nestedStr = String.Empty;
            return String.Format(
                formatString, GetType(), Message, innerStr, nestedStr);
        }
        #endregion
        #region Serializable
        /// <summary>
        /// Adds data to the object that will be used when serialized.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            String key = "NestedException";
            Type t = typeof(Exception);
            Object value = NestedException;
            info.AddValue(key, value, t);
        }
        #endregion
    }
}
