/*
 * Tags a wrapped page-type Break, as DocXElement.Create selects it, as a page break with unchanged
 * base behavior.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXPageBreak : DocXElement, IDocPageBreak
    {
        public DocXPageBreak(OpenXmlElement element, WordprocessingDocument document, bool flatten = false) : base(element, document, flatten)
        {
        }
    }
}
