// same as ModuleLoadException, but contains the nested exception
using System;
using System.Runtime.Serialization;
using System.Security;

namespace CrtImplementationDetails
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Layout for ToString: {0} is the runtime type, {1} the message, {2} the primary (inner)
        /// exception text and {3} the nested exception text; each exception sits between start and
        /// end marker lines.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        /// <summary>
        /// Second exception kept beside the primary one held in InnerException; may be null.
        /// </summary>
        private Exception _nestedException;

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        /// <summary>
        /// Deserialization constructor; it reads the "NestedException" entry that GetObjectData
        /// writes, so the two key strings must stay equal.
        /// </summary>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public Exception NestedException
        {
            get
            {
                return this._nestedException;
            }
            set
            {
                this._nestedException = value;
            }
        }

        /// <summary>
        /// Builds the text from formatString instead of the base format. A missing message, inner
        /// exception or nested exception becomes an empty string, so that section is left empty
        /// rather than failing.
        /// </summary>
        public override string ToString()
        {
            object[] a;
            string text;

            string text2;
            if (base.InnerException != null)
            {
                text = base.InnerException.ToString();
            }
            else
            {
                text = string.Empty;
            }
            if (this.NestedException != null)
            {
                text2 = this.NestedException.ToString();
            }
            else
            {
                text2 = string.Empty;
            }
            a = new object[]
			{
				base.GetType(),
				(base.Message != null) ? base.Message : string.Empty,
				(text != null) ? text : string.Empty,
				(text2 != null) ? text2 : string.Empty
			};
            return string.Format(formatString, a);
        }

        /// <summary>
        /// Adds the nested exception under "NestedException" after the base fields, so the
        /// serialization constructor can restore it.
        /// </summary>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }
}
