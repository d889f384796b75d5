/*
 * Defines the serializable exception used for native errors. The native-error constructor copies
 * the error's state code and text into Data under the keys Code and Message. The other
 * constructors follow the standard Exception forms.
 */
using System;
using System.Security;
using System.Runtime.Serialization;

namespace Valvobex.Cronos.IRSdk.Adapter
{
    /// <summary>
    /// ValvobexIRException class
    /// </summary>
    [Serializable]
    public class ValvobexIRException : Exception
    {
        #region cstr's

        /// <summary>
        /// ValvobexIRException constructor methods
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ValvobexIRException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The error text is copied into a managed string, and Exception.Message keeps its default
        /// text, so the native details are found only in Data.
        /// </summary>
        internal unsafe ValvobexIRException(NativeError* d)
        {
            Data.Add("Code", ReturnIRCode(d));
            Data.Add("Message", new string(Module1.GetCharPointer((CharBuffer*)Module1.GetErrorText(d))));
        }

        public ValvobexIRException(string message, Exception e)
            : base(message, e)
        {
        }

        public ValvobexIRException(string message)
            : base(message)
        {
        }

        public ValvobexIRException()
            : base()
        {
        }

        #endregion //Done.

        /// <summary>
        /// Reads the same state code that ErrorHandler compares with zero.
        /// </summary>
        private static unsafe int ReturnIRCode(NativeError* d)
        {
            int code = (int)Module1.ReadStateCode(d);
            return code;
        }
    }
}
