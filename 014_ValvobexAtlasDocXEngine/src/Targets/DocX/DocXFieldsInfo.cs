using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    /// <summary>
    /// Pairs template fields with their content controls in both directions. The setters are
    /// private and the constructor assigns nothing, so every property starts out null.
    /// </summary>
    internal class DocXFieldsInfo
    {
        public Dictionary<Field, SdtElement> FieldCCDict { get; private set; }                 //Dictionary of existing fields and their matching content controls
        public Dictionary<SdtElement, Field> CCFieldDict { get; private set; }                 //Dictionary of content controls and their matching template fields
        public List<Field> Fields { get; private set; }                                 //List of fields extracted from template (e.g. text, image, scale)
        public List<SdtElement> ContentControls { get; private set; }

        public DocXFieldsInfo()
        {

        }
    }
}
