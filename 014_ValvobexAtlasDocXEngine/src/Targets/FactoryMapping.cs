using System;

namespace Valvobex.Atlas.DocXEngine.Targets
{
    /// <summary>
    /// Describes how a base type maps to an implementation type for a given document/report format.
    /// </summary>
    public class FactoryMapping
    {
        /// <summary>
        /// Gets or sets the document/report format (e.g. DocX).
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the base type.
        /// </summary>
        public Type BaseType { get; set; }

        /// <summary>
        /// Gets or sets the implementation type.
        /// </summary>
        public Type ImplementationType { get; set; }
    }
}
