using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Exif
{
    /// <summary>
    /// General Exceptions that may be thrown by this library.
    /// </summary>
    public class ExifLibException : Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExifLibException()
            : base()
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="ExifLibException"/> with a set error message.
        /// </summary>
        /// <param name="message">this exception's message</param>
        public ExifLibException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="ExifLibException"/> with a set error message and inner exception.
        /// </summary>
        /// <param name="message">this exception's message</param>
        /// <param name="innerException">inner exception that is referenced</param>
        public ExifLibException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
