using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System;
using System.Collections.Generic;
using System.Linq;
using OpenXmlPowerTools;
using Valvobex.Atlas.DocXEngine.Io;
using System.IO;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXBuilder : IDocBuilder
    {
        #region IDocBuilder implementation

        /// <summary>
        /// Builds the report at outputPath and returns false when the path is blank, no section
        /// range is found, or the output directory cannot be created. Disabled sections and
        /// sections whose range is missing are skipped and logged, not treated as failures.
        /// </summary>
        public bool Build(TemplateAnalysis analysis, List<DataSectionInfo> sectionsInfo, string outputPath)
        {
            if (string.IsNullOrWhiteSpace(outputPath))
            {
                Log.Message("Output path is empty!");
                return false;
            }

            var sectionList = new List<SectionRangeHelper>();

            for (int i = 0; i < analysis.Sections.Count; i++)
            {
                Section section = analysis.Sections[i];

                if (!section.IsEnabled)
                {
                    var repeatableSection = section as RepeatableSection;

                    if (repeatableSection == null)
                        Log.Message(section.SectionType + " is disabled!");
                    else
                        Log.Message(section.SectionType + " " + repeatableSection.Name + " is disabled!");

                    continue;
                }

                // Only repeatable sections carry a name; the other section types are looked up
                // with an empty name.
                string sectionName = (section.SectionType == DefinedSections.Repeatable) ? ((RepeatableSection)section).Name : string.Empty;
                DocXSectionElementsRange range = DocXSectionElementsRange.Find(analysis, section.SectionType, sectionName);

                if (range == null)
                {
                    Log.Message("Could not find section range with type: " + section.SectionType + ", name: " + sectionName);
                    continue;
                }

                var sectionRange = new SectionRangeHelper() { Name = sectionName, Range = range, Type = section.SectionType };

                // The page break flag goes only on a repeatable section that is the last entry in
                // analysis.Sections; a repeatable section earlier in the list never gets one.
                if (section.SectionType == DefinedSections.Repeatable && i == analysis.Sections.Count - 1)
                {
                    sectionRange.MayNeedPageBreak = true;
                }

                sectionList.Add(sectionRange);
            }

            if (sectionList.Count == 0)
            {
                Log.Message("No section ranges found in the template!");

                return false;
            }

            // All later edits happen on this temporary copy, so the template file itself is never
            // changed.
            string tempInputFile = analysis.CreateTempCopy();

            // If the template file has any repeatable sections and ending page sections
            // We need to put a page break before the ending page tag (so that the tag gets "pushed" to another page)
            if (sectionList.Any(x => x.MayNeedPageBreak))
            {
                using (var originalFile = WordprocessingDocument.Open(tempInputFile, true))
                {
                    // Get the sections that may need page breaks
                    var filesThatMayNeedPageBreak = sectionList.Where(x => x.MayNeedPageBreak);

                    foreach (var fileNeedingBreak in filesThatMayNeedPageBreak)
                    {
                        // The range is found again in the opened copy, because the ranges in
                        // sectionList belong to the analysis and not to this open document.
                        var endpageSectionRange = DocXSectionElementsRange.Find(originalFile, fileNeedingBreak.Type, fileNeedingBreak.Name);

                        if (endpageSectionRange != null)
                        {
                            // Scans the elements between the section borders for a page break, so
                            // that running Build more than once on the same content does not stack
                            // extra breaks.
                            var anyBreaks = endpageSectionRange.StartBorder.FindElementsAfter<OpenXmlElement>(endpageSectionRange.EndBorder)
                                .Where(x => x is Break)
                                .Select(x => (Break)x)
                                .Any(x => x.Type == BreakValues.Page);

                            if (!anyBreaks)
                            {
                                // Adding a paragraph with a page break before the end border
                                endpageSectionRange.EndBorder.InsertBeforeSelf(new Paragraph(new Run(new Break() { Type = BreakValues.Page })));
                            }
                        }
                    }

                    // Save
                    originalFile.MainDocumentPart.Document.Save();
                }
            }

            // The copy is loaded only after the page break edits above have been saved and the
            // document closed, so every Source sees the altered content.
            var inputFile = new WmlDocument(tempInputFile);
            var sourceSections = new List<Source>();

            // The final document is built by OpenXMLPowerTools's DocumentBuilder class
            // To build this one, we need a list of Source objects
            // We populate this list with the contents of all of our section ranges that we collected
            // Using the data provided by the DataSectionInfo (see what that class provides)
            // And we pass this list to the OpenXmlPowerTools' static method DocumentBuilder.BuildDocument(...)

            // Make sure to add the start section
            var startSection = sectionList
                .Where(x => x.Type == DefinedSections.Starting)
                .FirstOrDefault();

            if (startSection != null)
            {
                // Start, end and repeated ranges all come from the same inputFile, and the order
                // they are added to sourceSections is the order they appear in the output.
                sourceSections.Add(new Source(inputFile, startSection.Range.Start, startSection.Range.Count, false));
            }

            // Add the repeatable sections in order
            foreach (var sectionInfo in sectionsInfo.OrderBy(x => x.Order))
            {
                // Only the first matching range is used, so two repeatable sections with the same
                // name in the template leave the second one unused.
                var repeatableSectionRanges = sectionList.Where(x => x.Type == DefinedSections.Repeatable);

                // Find the right one by checking the repeatable section's name (preset in client code)
                // If no repeatable section name is preset, it should mean that the data belongs to sections that are not designated.
                // So it would take the "blank" names
                var relevantSectionRange = (
                        !string.IsNullOrWhiteSpace(sectionInfo.DataSection.Name) ?
                        repeatableSectionRanges.Where(x => x.Name == sectionInfo.DataSection.Name) :
                        repeatableSectionRanges.Where(x => string.IsNullOrWhiteSpace(x.Name))
                    ).FirstOrDefault();

                if (relevantSectionRange == null)
                {
                    // Data with no matching template section is logged and skipped, and the build
                    // still goes on.
                    TemplateAnalysis.LogAnomaly("Null section range for data with name: " + (string.IsNullOrWhiteSpace(sectionInfo.DataSection.Name) ? "(default)" : sectionInfo.DataSection.Name));
                }
                else
                {
                    // Now that we know which repeatable section info this data section is supposed to be bound to, we add it to our list of sources, so that it can get built
                    // In the final document
                    for (int i = 0; i < sectionInfo.SectionsCount; i++)
                    {
                        sourceSections.Add(new Source(inputFile, relevantSectionRange.Range.Start, relevantSectionRange.Range.Count, false));
                    }
                }
            }

            // Make sure to add the end section
            var endSection = sectionList
                .Where(x => x.Type == DefinedSections.Ending)
                .FirstOrDefault();

            if (endSection != null)
            {
                sourceSections.Add(new Source(inputFile, endSection.Range.Start, endSection.Range.Count, false));
            }

            // For a bare file name this is empty, and the directory check below is then skipped.
            string outputDirectory = Path.GetDirectoryName(outputPath);

            try
            {
                // Check if the given directory exists
                if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);

                // An exception is ignored if the directory exists anyway, for example when another
                // process created it at the same moment.
                if (!Directory.Exists(outputDirectory))
                {
                    Log.Message("Failed to create directory: " + outputDirectory);

                    // Problems with file/directory access are not the template's fault.
                    // Just return false so that the executable code knows something went wrong
                    return false;
                }
            }

            DocumentBuilder.BuildDocument(sourceSections, outputPath);
            // The temporary copy is removed only after a successful build; an exception from
            // BuildDocument leaves it on disk.
            IOHelpers.DeleteFileAndFolder(tempInputFile, true);

            return true;
        }

        #endregion
    }

    class SectionRangeHelper
    {
        public string Name { get; set; }
        public DefinedSections Type { get; set; }
        public DocXSectionElementsRange Range { get; set; }
        public bool MayNeedPageBreak { get; set; }
    }

    // No longer saving this as IDisposable, because some other Document Target implementation
    // ultimately might not need Word file IO capabilities
    // and a template analyzing program won't need the IDisposable implementation
    public class DocXContext : IDocContext
    {
        #region ctor

        /// <summary>
        /// Opens the document for editing without flattening.
        /// </summary>
        public DocXContext(string path)
            : this(path, true, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of the DocXContext class.
        /// </summary>
        /// <param name="path">Path to template file.</param>
        /// <param name="edit">True to edit, false to read only.</param>
        public DocXContext(string path, bool edit, bool flatten = false)
        {
            this.path = path;
            this.edit = edit;
            this.flatten = flatten;
        }

        public IDocContext Load()
        {
            // Load must be called before any member that uses doc; until then doc is null, and
            // only Commit and Release check for that.
            doc = WordprocessingDocument.Open(path, edit);
            return this;
        }

        #endregion

        #region Properties

        public string Path
        {
            get { return path; }
        }
        #endregion

        #region IDocContext functionality

        public void Commit()
        {
            if (doc == null) return;
            doc.MainDocumentPart.Document.Save();
        }

        public void Release()
        {
            // Release can be called more than once; Load can be called again after it to reopen
            // the file.
            if (doc != null)
                doc.Dispose();

            doc = null;
        }

        #endregion

        #region Additional Content Control methods

        public DocumentFormat.OpenXml.Packaging.WordprocessingDocument Document
        {
            get { return doc; }
        }

        public void FixRedundantPageBreaks()
        {
            doc.FixRedundantPageBreaks();
        }

        /// <summary>
        /// Replaces every content control with its content, innermost first.
        /// </summary>
        public void Flatten()
        {
            foreach (var sdtElement in doc.MainDocumentPart.Document.Descendants<SdtElement>().Reverse().ToList())
            {
                sdtElement.Flatten();
            }
        }

        /// <summary>
        /// Removes every bookmark and content control whose name or tag contains one of the default
        /// section names, so that the section markers do not show in the finished document.
        /// </summary>
        public void RemoveSectionBorders()
        {
            // Both queries are copied with ToList first, because removing elements while the live
            // Descendants query is being enumerated would break it.
            var bookmarks = doc.MainDocumentPart.Document.Descendants<BookmarkStart>().ToList();

            // Remove the sections restrictions
            foreach (var bookmark in bookmarks)
            {
                if (bookmark.Name.HasValue)
                {
                    string bookmarkName = bookmark.Name.Value;

                    if (Constants.DefaultSectionNames.Any(x => bookmarkName.Contains(x)))
                    {
                        bookmark.Remove();
                    }
                }
            }

            // Remove the section border content controls
            var sdtElements = doc.MainDocumentPart.Document.Descendants<SdtElement>().ToList();

            foreach (var element in sdtElements)
            {
                string ccTag = element.FindContentControlWordId();

                if (!string.IsNullOrWhiteSpace(ccTag) && Constants.DefaultSectionNames.Any(x => ccTag.Contains(x)))
                {
                    element.Remove();
                }
            }
        }

        /// <summary>
        /// Looks for ids after the reference control first, with a case-insensitive match. If
        /// nothing matches there, it searches the whole document once; with a null reference it
        /// stops after that first pass.
        /// </summary>
        IEnumerable<IContentControl> GetContentControlsByIdPriv(string id, IContentControl reference = null)
        {
            var cc = CommonQuery(reference);
            var index = 0;
            foreach (var cct in cc)
            {
                var wordId = cct.GetWordId();
                if (!string.Equals(wordId, id, StringComparison.InvariantCultureIgnoreCase))
                    continue;
                index++;
                yield return cct;
            }

            // Falling back only when nothing matched after the reference keeps the results from
            // being repeated.
            if (index > 0)
                yield break;

            if (reference == null)
                yield break;

            var acc = GetContentControlsByIdPriv(id);
            foreach (var cct in acc)
            {
                yield return cct;
            }
        }

        public IEnumerable<IContentControl> GetContentControlsById(string id)
        {
            return GetContentControlsByIdPriv(id, ReferenceControl);
        }

        IEnumerable<IContentControl> CommonQuery(IContentControl reference = null)
        {
            // Each enumeration creates new DocXContentControl wrappers, so two passes do not give
            // back the same instances.
            var query = reference == null
                ? doc.MainDocumentPart.Document.Descendants<SdtElement>()
                : ((DocXContentControl)reference).Specific.FindElementsAfter<SdtElement>();

            foreach (SdtElement sdtElement in query)
            {
                DocXContentControl docxContentControl = new DocXContentControl(sdtElement, doc, flatten);
                yield return docxContentControl;
            }
        }
        public IEnumerable<IContentControl> GetAllContentControlsQuery()
        {
            return CommonQuery();
        }
        public IEnumerable<IContentControl> GetContentControlsAfterReference(IContentControl reference)
        {
            return CommonQuery(reference);
        }

        #endregion

        #region Document variables/IProperties

        public string FindDocumentVariable(string name)
        {
            return doc.FindDocumentVariable(name);
        }
        public Dictionary<string, string> FindDocumentVariables(string query)
        {
            return doc.FindDocumentVariables(query);
        }

        public Dictionary<string, string> SearchDocumentVariables(string query)
        {
            return doc.SearchDocumentVariables(query);
        }
        public bool SetDocumentVariable(string name, string value)
        {
            return doc.SetDocumentVariable(name, value);
        }

        public DocumentProperty<T> FindDocumentProperty<T>(string name)
        {
            return doc.FindDocumentProperty<T>(name);
        }

        public bool SetDocumentProperty(string name, string value)
        {
            return doc.SetDocumentProperty<string>(name, value);
        }

        public bool RemoveDocumentVariable(string name)
        {
            return doc.RemoveDocumentVariable(name);
        }

        public bool RemoveDocumentProperty(string name)
        {
            return doc.RemoveDocumentProperty(name);
        }

        #endregion

        #region Fillables

        /// <summary>
        /// Writes the whole value into the field's last text element and leaves the earlier text
        /// elements as they are. Returns false if there is no text to write into.
        /// </summary>
        public bool FillWordField(WordField field, string value)
        {
            var lastText = field.Texts.LastOrDefault();

            if (lastText == null || lastText.Object == null)
                return false;

            var element = (DocXElement)lastText;
            var textObj = (global::DocumentFormat.OpenXml.Wordprocessing.Text)element.Specific;
            textObj.Text = value;

            return true;
        }

        #endregion

        #region Fields
        public IContentControl ReferenceControl { get; set; }
        List<ContentControlCache> contentControlsToRemove = null;
        public List<ContentControlCache> ContentControlsToRemove
        {
            get
            {
                if (contentControlsToRemove == null)
                    contentControlsToRemove = new List<ContentControlCache>();

                return contentControlsToRemove;
            }
        }

        List<ContentControlCache> contentControlsToReset = null;
        public List<ContentControlCache> ContentControlsToReset
        {
            get
            {
                if (contentControlsToReset == null)
                    contentControlsToReset = new List<ContentControlCache>();

                return contentControlsToReset;
            }
        }

        #endregion

        #region Fields

        private string path;
        private bool edit;
        private bool flatten;
        private WordprocessingDocument doc;

        #endregion
    }
}
