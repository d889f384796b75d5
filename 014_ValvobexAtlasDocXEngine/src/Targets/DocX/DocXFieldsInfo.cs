using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Extensions;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    /// <summary>
    /// Pairs template fields with their content controls in both directions. The setters are
    /// private: <see cref="Create"/> fills them.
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

        /// <summary>
        /// Reads every content control of the main document; a control whose tag names a field is paired
        /// with it (GUID tags are looked up in the document variables).
        /// </summary>
        public static DocXFieldsInfo Create(WordprocessingDocument doc)
        {
            var info = new DocXFieldsInfo
            {
                FieldCCDict = new Dictionary<Field, SdtElement>(),
                CCFieldDict = new Dictionary<SdtElement, Field>(),
                Fields = new List<Field>(),
                ContentControls = doc.MainDocumentPart.Document.Descendants<SdtElement>().ToList()
            };

            foreach (var contentControl in info.ContentControls)
            {
                var field = FieldFactory.CreateFromWordId(contentControl.FindContentControlWordId(), doc.FindDocumentVariable);
                if (field == null) continue;

                info.Fields.Add(field);
                info.FieldCCDict[field] = contentControl;
                info.CCFieldDict[contentControl] = field;
            }

            return info;
        }
    }
}
