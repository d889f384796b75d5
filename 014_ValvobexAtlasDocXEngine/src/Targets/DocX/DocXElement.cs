/*
 * Wraps an Open XML element together with its WordprocessingDocument and a flatten flag, giving
 * the engine one element type for cloning, removing and walking up to parent rows and tables.
 * Create picks the wrapper subclass from the element's kind. The navigation methods pass the same
 * flag on, so related elements keep this element's flatten setting. Clone and CloneParentRow
 * change the document tree in place.
 */
using Valvobex.Atlas.DocXEngine.Extensions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{

    public class DocXElement : IDocElement
    {
        #region Private Members

        
        private bool flatten;

        private WordprocessingDocument document;

        #endregion

        /// <summary>
        /// Null in gives null out, so GetParent on a root element returns null.
        /// </summary>
        public static DocXElement Create(OpenXmlElement element, WordprocessingDocument document, bool flatten = false)
        {
            if(element == null) return null;

            var sdtElem = element as SdtElement;

            if (sdtElem != null)
            {
                return new DocXContentControl(sdtElem, document, flatten);
            }

            var tableElem = element as Table;

            if (tableElem != null)
            {
                return new DocXTableElement(element, document, flatten);
            }

            var brkElem = element as Break;

            // Only page breaks get their own wrapper; line and column breaks fall through to a
            // plain DocXElement.
            if (brkElem != null && brkElem.Type == BreakValues.Page)
            {
                return new DocXPageBreak(element, document, flatten);
            }

            return new DocXElement(element, document, flatten);
        }

        public DocXElement(OpenXmlElement element, WordprocessingDocument document, bool flatten = false)
        {
            this.Specific = element;
            this.document = document;
            this.flatten = flatten;
        }

        #region Members

        protected bool FillFlat { get { return flatten; } }

        /// <summary>
        /// Clones come back as raw OpenXmlElement objects in an object array, not as DocXElement
        /// wrappers.
        /// </summary>
        public object Clone(int numberOfTimes = 1)
        {
            OpenXmlElement parent = Specific.Parent;

            //
            // Clone X number of times, and insert at the start of the parent
            //
            var clones = new object[numberOfTimes];

            for (int i = 0; i < numberOfTimes; ++i)
            {
                OpenXmlElement cc = Specific.CloneNode(true);

                // Each clone goes to index 0, ahead of every existing sibling, so the clone made
                // last ends up first; with numberOfTimes 0 the tree is unchanged and the array is
                // empty.
                parent.InsertAt(cc, 0);

                clones[i] = cc;
            }

            return clones;
        }

        public object CloneParentRow(int numberOfTimes = 1)
        {
            TableRow specificRow = Specific.FindSelfOrFirstAncestor<TableRow>();

            var clones = new object[numberOfTimes];

            for (int i = 0; i < numberOfTimes; ++i)
            {
                // Each clone is inserted directly after the original row, so three clones end up
                // in the order original, clones[2], clones[1], clones[0].
                var newSpecificRow = (TableRow) specificRow.CloneNode(true);

                specificRow.InsertAfterSelf(newSpecificRow);

                // Wrapped as plain DocXElement even when the row would map to another subclass
                // through Create.
                clones[i] = new DocXElement(newSpecificRow, Document, flatten);
            }

            return clones;
        }

        public void RemoveParentRow()
        {
            TableRow specificRow = Specific.FindSelfOrFirstAncestor<TableRow>();

            // Does nothing when the element is not inside a table row or the row is already
            // detached.
            if(specificRow == null) return;

            if(specificRow.Parent != null) specificRow.Remove();
        }

        public void Remove()
        {
            if(Specific.Parent != null) Specific.Remove();
        }

        public OpenXmlElement Specific { get; set; }

        /// <summary>
        /// Setting a value that is not an OpenXmlElement throws InvalidCastException.
        /// </summary>
        public object Object { get { return Specific; } set { Specific = (OpenXmlElement) value; } }

        public IDocElement GetParent()
        {
            return Create(Specific.Parent, document, FillFlat);
        }

        public IDocElement GetParentTable()
        {
            Table tableElem = Specific.FindSelfOrFirstAncestor<Table>();

            if(tableElem == null) return null;

            return Create(tableElem, document, FillFlat);
        }

        public IDocElement GetParentRow()
        {
            TableRow rowElem = Specific.FindSelfOrFirstAncestor<TableRow>();

            if (rowElem == null) return null;

            return Create(rowElem, document, FillFlat);
        }

        public IEnumerable<IContentControl> GetDescendantContentControls()
        {
            // A new wrapper is made for each control on every enumeration, all sharing this
            // element's flatten setting.
            return Specific.Descendants<SdtElement>().Select(x => new DocXContentControl(x, document, FillFlat)).Cast<IContentControl>();
        }

        public WordprocessingDocument Document
        {
            get {return document; }
        }

        #endregion
    }
}
