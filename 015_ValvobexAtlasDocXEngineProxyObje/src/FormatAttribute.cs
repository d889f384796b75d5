using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Used by the DocumentReport to anotate float type properties for converting values to string for updateing a document.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class FormatAttribute : Attribute
    {
        /// <summary>
        /// Constructor taking a standared C# string.format string.
        /// </summary>
        /// <param name="format">String.format string containing formating rules</param>
        public FormatAttribute(string format)
        {
            // The format is stored unvalidated; an invalid pattern only fails when string.Format
            // is later called with it.
            Format = format;
        }

        /// <summary>
        /// Format string
        /// </summary>
        public string Format { get; set; }
    }
}
