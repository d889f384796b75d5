/*
 * Declares table orientation and template section enums.
 */
using Valvobex.Atlas.DocXEngine.Helpers;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.TemplateParts {
    public enum TableOrientation {
        Vertical,
        Horizontal
    }

    public enum DefinedSections {
        /// <summary>
        /// Zero, so an unset DefinedSections defaults to Unknown.
        /// </summary>
        Unknown = 0,
        Starting,
        Repeatable,
        Ending
    }
}
