using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Extensions;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    /// <summary>
    /// DocX Section Elements Range helper class.
    /// </summary>
    internal class DocXSectionElementsRange
    {
        /// <summary>
        /// Gets or sets the start index.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Gets or sets the number of elements (incl. start element).
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the element representing the start bookmark.
        /// </summary>
        public DocumentFormat.OpenXml.OpenXmlElement StartBorder { get; set; }

        /// <summary>
        /// Gets or sets the element representing the end bookmark.
        /// </summary>
        public DocumentFormat.OpenXml.OpenXmlElement EndBorder { get; set; }

        /// <summary>
        /// Finds element(s) within document that mark section borders.
        /// </summary>
        /// <param name="analysis">Analysis for the template document.</param>
        /// <param name="sectionType">Type of section.</param>
        /// <param name="sectionName">Named section name.</param>
        /// <param name="templateFilePath">Template file path. May be <c>null</c> in which analysis will be used to generate a temp copy of document.</param>
        /// <returns>Returns an instance of <see cref="DocXSectionElementsRange"/> is the elements have been found.</returns>
        public static DocXSectionElementsRange Find(TemplateAnalysis analysis, TemplateParts.DefinedSections sectionType, string sectionName = null, string templateFilePath = null)
        {
            // Maps the section type and name to a pair of start and end Word IDs, then searches by
            // those identifiers.
            Tuple<string, string> wordIdPair = TemplateAnalysis.FindSectionBorders(sectionType, sectionName);

            return Find(analysis, wordIdPair.Item1, wordIdPair.Item2, templateFilePath);
        }

        /// <summary>
        /// Finds element(s) within document that mark section borders.
        /// </summary>
        /// <param name="analysis">Analysis for the template document.</param>
        /// <param name="startIdentifier">Start identifier.</param>
        /// <param name="endIdentifier">End identifier.</param>
        /// <param name="templateFilePath">Template file path. May be <c>null</c> in which analysis will be used to generate a temp copy of document.</param>
        /// <returns>Returns an instance of <see cref="DocXSectionElementsRange"/> is the elements have been found.</returns>
        public static DocXSectionElementsRange Find(TemplateAnalysis analysis, string startIdentifier, string endIdentifier, string templateFilePath = null)
        {
            // Without a path, a temporary copy is made from the analysis and removed after the
            // search. A file passed by the caller is opened read-only and left in place.
            string tempCopy = templateFilePath ?? analysis.CreateTempCopy();

            DocXSectionElementsRange range = null;
            using (WordprocessingDocument doc = WordprocessingDocument.Open(tempCopy, false))
            {
                range = Find(doc, startIdentifier, endIdentifier);
            }

            if (templateFilePath == null)
            {
                // Only the copy created here is deleted.
                Io.IOHelpers.DeleteFileAndFolder(tempCopy, true);
            }

            return range;
        }

        /// <summary>
        /// Finds element(s) within document that mark section borders.
        /// </summary>
        /// <param name="sectionType">Type of section.</param>
        /// <param name="sectionName">Named section name.</param>
        /// <param name="doc">Word document object instance.</param>
        /// <returns>Returns an instance of <see cref="DocXSectionElementsRange"/> is the elements have been found.</returns>
        public static DocXSectionElementsRange Find(WordprocessingDocument doc, TemplateParts.DefinedSections sectionType, string sectionName = null)
        {
            Tuple<string, string> wordIdPair = TemplateAnalysis.FindSectionBorders(sectionType, sectionName);

            return Find(doc, wordIdPair.Item1, wordIdPair.Item2);
        }

        /// <summary>
        /// Finds element(s) within document that mark section borders.
        /// </summary>
        /// <param name="startIdentifier">Start identifier.</param>
        /// <param name="endIdentifier">End identifier.</param>
        /// <param name="doc">Word document object instance.</param>
        /// <returns>Returns an instance of <see cref="DocXSectionElementsRange"/> is the elements have been found.</returns>
        public static DocXSectionElementsRange Find(WordprocessingDocument doc, string startIdentifier, string endIdentifier)
        {
            int start, end;

            // Searches the content controls of the main document part at any depth. Headers and
            // footers are separate parts and are not searched.
            var mainChildren = doc.MainDocumentPart.Document.Descendants<SdtElement>();

            //Check for SDT (Content Control) pair
            OpenXmlElement startRef = mainChildren.Where(x => string.Equals(x.FindContentControlWordId(), startIdentifier)).FirstOrDefault();
            OpenXmlElement endRef = mainChildren.Where(x => string.Equals(x.FindContentControlWordId(), endIdentifier)).FirstOrDefault();

            // Content controls take precedence. If either one is missing, both borders are
            // searched again as bookmarks, so start and end always come from the same kind of
            // marker.
            if (startRef == null || endRef == null)
            {
                //Check for Bookmark pair
                startRef = doc.FindBookmark(startIdentifier);
                endRef = doc.FindBookmark(endIdentifier);

                if (startRef == null || endRef == null)
                {
                    // Every failure path logs both identifiers and returns null rather than
                    // throwing.
                    Maintenance.Log.Message(typeof(DocXSectionElementsRange).Name + ": Find: Section borders(s) not found [identifier: " + startIdentifier + " // " + endIdentifier + "]");
                    return null;
                }
            }
            
            //Bookmarks may be more deeply nested
            OpenXmlElement startElement = startRef.FindParentInBody();
            // Each border is lifted to its ancestor at body level so that body indices can be
            // taken for it.
            OpenXmlElement endElement = endRef.FindParentInBody();

            if (startElement == null || endElement == null)
            {
                Maintenance.Log.Message(typeof(DocXSectionElementsRange).Name + ": Find: Section element(s) not found [identifier: " + startIdentifier + " // " + endIdentifier + "]");
                return null;
            }

            System.Tuple<int, int> indices = doc.FindBodyRangeIndeces(startElement, endElement);
            if (indices == null)
            {
                Maintenance.Log.Message(typeof(DocXSectionElementsRange).Name + ": Find: Unable to find element(s) indices [identifier: " + startIdentifier + " // " + endIdentifier + "]");
                return null;
            }

            start = indices.Item1;
            end = indices.Item2;

            // Count is the difference of the body indices: start 4 and end 9 give Count 5. When
            // both borders share one body element the difference is 0, and Count becomes 1.
            int elementCount = end - start;
            if (elementCount == 0)
            {
                elementCount = 1;   //1 = start and end are same element
            }

            // The borders kept here are the content controls or bookmarks themselves, not their
            // body-level ancestors.
            return new DocXSectionElementsRange()
            {
                Start = start,
                Count = elementCount,
                StartBorder = startRef,
                EndBorder = endRef
            };
        }
    }
}
