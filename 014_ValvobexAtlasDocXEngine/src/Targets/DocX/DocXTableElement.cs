/*
 * Adds row operations to a wrapped table, using a flattened list of rows found anywhere inside it.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXTableElement : DocXElement, IDocTable
    {
        public DocXTableElement(OpenXmlElement element, WordprocessingDocument document, bool flatten = false) : base(element, document, flatten)
        {
        }

        private IEnumerable<OpenXmlElement> GetRowsQuery()
        {
            // SdtRow and TableRow elements are counted at any depth, so the TableRow inside an
            // SdtRow and rows of nested tables also take indexes.
            return Specific.Descendants().Where(x => x is SdtRow || x is TableRow);
        }

        public IDocElement InsertRow(int rowNumber)
        {
            // InsertRow is 1-based while GetRow and DeleteRow are 0-based: InsertRow(1) clones row
            // index 0 and places the copy after it; 0 or an index past the end falls back to the
            // last row.
            OpenXmlElement createRow = GetRowsQuery().ElementAtOrDefault(rowNumber - 1);

            if (createRow == null) // Odd, but could happen.  Grab last
            {
                createRow = GetRowsQuery().LastOrDefault();
            }

            if (createRow == null) return null;
             
            // The chosen row may be an SdtRow or a TableRow; the clone keeps its type.
            var clone = (OpenXmlElement) createRow.CloneNode(true);

            createRow.InsertAfterSelf(clone);

            // Returns a plain DocXElement even when the cloned row is an SdtRow.
            return new DocXElement(clone, Document, FillFlat);
        }

        public IDocElement GetRow(int rowNumber)
        {
            // Goes through Create, so an SdtRow comes back as a content control wrapper.
            OpenXmlElement getRow = GetRowsQuery().ElementAtOrDefault(rowNumber);

            if (getRow == null) return null;

            return Create(getRow, Document, FillFlat);
        }

        public bool DeleteRow(int rowNumber)
        {
            OpenXmlElement deleteRow = GetRowsQuery().ElementAtOrDefault(rowNumber);

            // An index outside the row list removes nothing and returns false.
            if (deleteRow == null) return false;

            deleteRow.Remove();

            return true;
        }
    }
}
