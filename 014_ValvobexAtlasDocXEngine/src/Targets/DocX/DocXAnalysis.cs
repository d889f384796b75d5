/*
 * Reads a Word package to find what a template contains: repeatable section names, disabled
 * sections, template fields per section, Word fields and custom document properties. If the path
 * constructor fails to create or load the document, it sets HasError, and every reading method
 * then returns null or an empty list without touching the document. Field data is built lazily.
 * GetAllFields rebuilds fieldsInfo and the prepared relations on each call, while GetSectionFields
 * builds them only when they are still missing, so the two can be called in either order. Release
 * disposes the package only when it was opened from a path here, then clears the cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    public class DocXAnalysis : IDocAnalysis
    {
        /// <summary>
        /// Either loaded here from filePath or handed in by the caller; Release sets it to null,
        /// after which the reading methods have no document to work on.
        /// </summary>
        private DocXContext docCtx;
        /// <summary>
        /// Set only by the path constructor; Release checks it to decide whether this instance
        /// disposes the document.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Filled on the first request for repeatable section names and reused afterwards.
        /// </summary>
        private List<string> dataSectionNames;

        private DocXFieldsInfo fieldsInfo;
        /// <summary>
        /// Holds the list returned by TemplateAnalysis.PrepareFieldRelations; GetSectionFields
        /// checks it for null so that relations are prepared once.
        /// </summary>
        private List<Valvobex.Atlas.DocXEngine.TemplateParts.Field> unusedFields;

        /// <summary>
        /// Becomes true only when the path constructor throws while creating or loading the
        /// context.
        /// </summary>
        public bool HasError { get; private set; }

        public DocXAnalysis(string filePath)
        {
            this.filePath = filePath;

            try
            {
                // Any exception from construction or Load is logged and swallowed, so callers must
                // check HasError rather than catch.
                docCtx = new DocXContext(filePath);

                docCtx.Load();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);

                HasError = true;
            }
        }

        /// <summary>
        /// The context is used as given and filePath stays null, so Release will not dispose a
        /// document this instance did not open.
        /// </summary>
        public DocXAnalysis(DocXContext docxContext)
        {
            docCtx = docxContext;
        }

        public string GetVariable(string variableName)
        {
            // Null on error, as distinct from whatever the variable lookup returns when the
            // variable is absent.
            if (HasError) return null;

            return docCtx.Document.FindDocumentVariable(variableName);
        }

        public List<string> GetSectionNames(DefinedSections sectionType)
        {
            if (HasError) return new List<string>();

            //
            // Find repeatable section names
            //
            if (sectionType == DefinedSections.Repeatable)
            {
                // The cached list itself is returned on later calls, so changes a caller makes to
                // it persist in the cache.
                if(dataSectionNames == null) dataSectionNames = FindDataSectionNames();

                return dataSectionNames;
            }

            //
            // The header, body, and footer are always available
            //
            return new List<string> {""};
        }

        public List<string> GetDisabledSectionNames()
        {
            var disabledSectionNames = new List<string>();

            if (HasError) return disabledSectionNames;

            // The variable holds section names separated by '|', e.g. "Orders|Notes" yields
            // "Orders" and "Notes".
            string names = docCtx.Document.FindDocumentVariable("VALVOBEX_DISABLED_SECTIONS");

            if (string.IsNullOrWhiteSpace(names)) return disabledSectionNames;

            // Split keeps empty entries, so "A||B" yields "A", "" and "B".
            disabledSectionNames.AddRange(names.Split('|'));

            return disabledSectionNames;
        }

        public List<Valvobex.Atlas.DocXEngine.TemplateParts.Field> GetAllFields()
        {
            if (HasError) return new List<Valvobex.Atlas.DocXEngine.TemplateParts.Field>();

            // Rebuilt on every call, replacing any field data built earlier by GetSectionFields.
            fieldsInfo = DocXFieldsInfo.Create(docCtx.Document);

            unusedFields = PrepareFieldRelations();

            return fieldsInfo.Fields;
        }

        public List<Valvobex.Atlas.DocXEngine.TemplateParts.Field> GetSectionFields(DefinedSections section, string sectionName = null)
        {
            if(HasError) return new List<Valvobex.Atlas.DocXEngine.TemplateParts.Field>();

            //
            // Set up the field data if GetAllFields was not called first.
            //
            if (fieldsInfo == null) fieldsInfo = DocXFieldsInfo.Create(docCtx.Document);
            // Relations are prepared here only when GetAllFields has not already done it.
            if (unusedFields == null) unusedFields = PrepareFieldRelations();

            //
            // Find range
            //
            DocXSectionElementsRange sectionElementsRange = DocXSectionElementsRange.Find(docCtx.Document, section, sectionName);

            // A missing section gives null, unlike the error case, which gives an empty list.
            if (sectionElementsRange == null) return null;

            //
            // Grab all controls between element range
            //
            List<SdtElement> ccElementsInRange = sectionElementsRange.StartBorder.FindElementsAfter<SdtElement>(sectionElementsRange.EndBorder);

            //
            // Grab all fields for the range of sdt elements
            //
            var orderedFieldsInRange = new List<Valvobex.Atlas.DocXEngine.TemplateParts.Field>();

            foreach (SdtElement element in ccElementsInRange)
            {
                Valvobex.Atlas.DocXEngine.TemplateParts.Field curField = null;

                // Controls with no entry in CCFieldDict are not template fields and are skipped.
                if(!this.fieldsInfo.CCFieldDict.TryGetValue(element, out curField)) continue;

                orderedFieldsInRange.Add(curField);
            }

            // Fields come back in the order FindElementsAfter returned their controls.
            return orderedFieldsInRange;
        }

        /// <summary>
        /// A border id is split on '_' and the fifth part is kept as the section name. For example,
        /// "VALVOBEX_SECTION_REPEAT_BEGIN_Orders" yields "Orders", and an id with fewer parts
        /// yields null.
        /// </summary>
        private List<string> FindDataSectionNames()
        {
            #region Content Control Sections

            // Only the main document part is searched; headers and footers live in separate parts.
            var ccElements = docCtx.Document.MainDocumentPart.Document.Descendants<SdtElement>();

            // Both BEGIN and END ids are collected, so each section appears twice until the
            // duplicates are removed below; a name that itself contains '_' keeps only its part
            // before that underscore.
            var resultIds = ccElements
                                 .Select(x => x.FindContentControlWordId())
                                 .Where(x => x.Contains("VALVOBEX_SECTION_REPEAT_BEGIN") || x.Contains("VALVOBEX_SECTION_REPEAT_END"))
                                 .Select(x=> x.Split('_').ElementAtOrDefault(4))
                                 .ToList();

            #endregion
            //
            // When no content control borders are found, the section borders are looked up as bookmarks.
            //
            #region Bookmark Sections

            if (resultIds.Count == 0)
            {
                // Bookmark names are read only when no content-control border was found at all.
                var bmStartElements = docCtx.Document.MainDocumentPart.Document.Descendants<BookmarkStart>();

                resultIds.AddRange(bmStartElements
                                        .Where(x => x.Name != null && x.Name.HasValue)
                                        .Select(x => x.Name.Value)
                                        .Where(x => x.Contains("VALVOBEX_SECTION_REPEAT_BEGIN") || x.Contains("VALVOBEX_SECTION_REPEAT_END"))
                                        .Select(x => x.Split('_').ElementAtOrDefault(4))
                                        .ToList());
            }

            if (resultIds.Count == 0)
            {
                // The message is prefixed with the DocXSectionElementsRange type name, not this
                // class's name.
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Message(typeof (DocXSectionElementsRange).Name + ": FindDataSectionNames: No data section borders found.");
            }

            #endregion

            // Null or blank names become "", duplicates keep their first position, and each name
            // is then percent-decoded, e.g. "My%20Orders" becomes "My Orders"; decoding happens
            // after duplicates are removed.
            var uniquedIds = resultIds.Select(x => string.IsNullOrWhiteSpace(x) ? string.Empty : x)
                                      .GroupBy(x => x)
                                      .Select(x => x.First())
                                      .Select(x => Uri.UnescapeDataString(x))
                                      .ToList();

            return uniquedIds;
        }

        private List<Valvobex.Atlas.DocXEngine.TemplateParts.Field> PrepareFieldRelations()
        {
            // TemplateAnalysis gets a copy of the list, so adding or removing entries there does
            // not change fieldsInfo.Fields.
            var fields = fieldsInfo.Fields.ToList();

            List<Valvobex.Atlas.DocXEngine.TemplateParts.Field> usedfields = TemplateAnalysis.PrepareFieldRelations(fields, docCtx);

            return usedfields;
        }

        public List<WordField> GetWordFields()
        {
            var wordFields = new List<WordField>();

            if(HasError) return wordFields;

            // Complex fields start with a FieldChar of type Begin; each one found here is paired
            // with an End below.
            var complexFieldStartElems = docCtx.Document
                                         .MainDocumentPart
                                         .Document
                                         .Descendants()
                                         .OfType<FieldChar>()
                                         .Where(x => x.FieldCharType != null && x.FieldCharType.HasValue && x.FieldCharType.Value == FieldCharValues.Begin).ToList();

            foreach (FieldChar fieldStart in complexFieldStartElems)
            {
                // The first End marker after the Begin is taken as its partner.
                FieldChar fieldEnd = fieldStart

                                     .FindElementsAfter<FieldChar>()

                                     .Where(x => x.FieldCharType != null && x.FieldCharType.HasValue && x.FieldCharType.Value == FieldCharValues.End)

                                     .FirstOrDefault();

                if(fieldEnd == null) continue;

                // Only the first FieldCode between the two markers is read as the field's
                // instruction.
                FieldCode fieldCode = fieldStart.FindElementsAfter<FieldCode>(fieldEnd).FirstOrDefault();

                if(fieldCode == null || string.IsNullOrWhiteSpace(fieldCode.Text)) continue;

                // E.g. ` DOCPROPERTY "Customer" \* MERGEFORMAT ` loses the keyword, the switch
                // marker, MERGEFORMAT and the quotes, and trims to "Customer".
                string propertyName = fieldCode.Text.Replace("DOCPROPERTY", "").Replace(@"\*", "").Replace("MERGEFORMAT", "").Replace("\"", "").Trim();

                var wordField = new WordField
                                {
                                    Start = DocXElement.Create(fieldStart, docCtx.Document),

                                    End = DocXElement.Create(fieldEnd, docCtx.Document),

                                    Code = DocXElement.Create(fieldCode, docCtx.Document),

                                    PropertyName = propertyName
                                };

                //
                // Add text nodes for eventual removal.
                //
                List<DocXElement> wordFieldTexts = fieldStart

                                                   .FindElementsAfter<Text>(fieldEnd)

                                                   .Select(x => DocXElement.Create(x, docCtx.Document))

                                                   .ToList();

                // A field with no Text between its markers is not reported.
                if (wordFieldTexts.Count == 0) continue;

                wordField.Texts.AddRange(wordFieldTexts);

                wordFields.Add(wordField);
            }
            
            //
            // Simple Word Fields
            //
            var simpleFieldElems = docCtx.Document
                                       .MainDocumentPart
                                       .Document
                                       .Descendants()
                                       .OfType<SimpleField>()
                                       .Where(x => x.Instruction != null && x.Instruction.HasValue && !string.IsNullOrWhiteSpace(x.Instruction.Value))
                                       .ToList();

            // Simple fields carry their instruction in an attribute instead of separate marker
            // runs.
            foreach (SimpleField simpleField in simpleFieldElems)
            {
                // Uses the same stripping as for complex fields, applied to the instruction
                // attribute's text.
                string propertyName = simpleField.Instruction.InnerText.Replace("DOCPROPERTY", "")
                                                                   .Replace(@"\*", "")
                                                                   .Replace("MERGEFORMAT", "")
                                                                   .Replace("\"", "")
                                                                   .Trim();

                // A simple field is a single element, so only Start is set; End and Code stay
                // unset.
                var wordField = new WordField
                                {
                                    Start = DocXElement.Create(simpleField, docCtx.Document),

                                    PropertyName = propertyName
                                };
                
                //
                // Add children Text's so they may be removed after data fill
                //
                List<DocXElement> textChildren = simpleField.Descendants()

                                                            .OfType<Text>()

                                                            .Select(x => DocXElement.Create(x, docCtx.Document))

                                                            .ToList();

                // As with complex fields, a field with no Text child is not reported.
                if (textChildren.Count == 0) continue;

                wordField.Texts.AddRange(textChildren);

                wordFields.Add(wordField);
            }

            return wordFields;
        }

        public List<UserProperty> GetUserProperties()
        {
            var userProps = new List<UserProperty>();

            if(HasError) return userProps;

            // Custom properties live in a separate package part, which a document may not have.
            var propPart = docCtx.Document.CustomFilePropertiesPart;

            if (propPart == null) return userProps;

            foreach (CustomDocumentProperty docProp in propPart.Properties)
            {
                // Content takes the property element's inner text, which is the text of its typed
                // value child.
                var userProp = new UserProperty
                               {
                                   Content = docProp.InnerText,

                                   Label = docProp.Name
                               };

                userProps.Add(userProp);
            }

            return userProps;
        }

        public void Release()
        {
            // The package is disposed only when this instance opened it from filePath; a context
            // supplied by the caller is just released.
            if(!string.IsNullOrWhiteSpace(filePath) && docCtx != null && docCtx.Document != null) docCtx.Document.Dispose();

            docCtx = null;

            fieldsInfo = null;

            unusedFields = null;
        }
    }
}
