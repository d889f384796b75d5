/*
 * Extracts template information from a Word document opened through the VSTO document wrapper:
 * template fields built from its content controls, raw Word fields, document variables and the
 * engine version. GetAllFields and GetSectionFields each rebuild the field list with
 * VstoFieldsInfo.Create and then link text fields to their enclosing fields through
 * PrepareFieldRelations, so their results reflect the document as it is at call time. The
 * document, the field info and the unused-field list are the shared state. Release drops all
 * three, after which any call that reaches the document fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Atlas.DocXEngine.Targets;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Document = Microsoft.Office.Tools.Word.Document;
using Field = Valvobex.Atlas.DocXEngine.TemplateParts.Field;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public class VstoAnalysis : IDocAnalysis
    {
        private Document doc = null;
        /// <summary>
        /// Rebuilt on each field query; PrepareFieldRelations reads its field-to-control map to
        /// find each field's enclosing control.
        /// </summary>
        private VstoFieldsInfo fieldsInfo = null;
        /// <summary>
        /// Fields that PrepareFieldRelations did not attach to a parent, refreshed with each field
        /// query.
        /// </summary>
        private List<Field> unusedFields = null;

        public VstoAnalysis(VstoDocContext docContext)
        {
            doc = docContext.Document;
        }

        public List<string> GetSectionNames(DefinedSections sectionType)
        {
            throw new NotImplementedException();
        }

        public string GetVariable(string variableName)
        {
            // GetVm may give null, in which case the variable is reported as null rather than
            // looked up.
            var vm = doc.GetVm();
            return vm != null ? vm.Variables.GetValue(variableName) : null;
        }

        public Version GetEngineVersion()
        {
            Version ver = null;
            // A missing variable or a value Version cannot parse leaves ver null, so the fallback
            // below applies; for example "2.3" gives 2.3, while "abc" gives 1.0.
            Version.TryParse(doc.InnerObject.FindDocumentVariable("VALVOBEX_ENGINEVERSION"), out ver);
            if (ver == null)
                ver = new Version(1, 0);
            return ver;
        }

        public List<Field> GetAllFields()
        {
            fieldsInfo = VstoFieldsInfo.Create(doc);
            unusedFields = PrepareFieldRelations();
            return fieldsInfo.Fields;
        }

        /// <summary>
        /// Splits the field list around the summary fields. With fields [S1, S2, A, S3, B, S4],
        /// where the S fields are SummaryFields, Starting gives [S1, S2], Repeatable gives [A, B]
        /// and Ending gives [S4], while S3, lying between main fields, falls in none. With no
        /// non-summary field, Starting and Ending are both empty, and any other section value
        /// yields an empty list.
        /// </summary>
        public List<Field> GetSectionFields(DefinedSections section, string sectionName = null)
        {
            fieldsInfo = VstoFieldsInfo.Create(doc);
            unusedFields = PrepareFieldRelations();

            var retVal = new List<Field>();

            var inMainContent = fieldsInfo.Fields.Where(x => !(x is SummaryField)).ToList();

            if (section == DefinedSections.Starting)
            {
                var firstInMainContent = inMainContent.FirstOrDefault();
                if (firstInMainContent != null)
                {
                    // IndexOf gives the position in the full list, so every field before it is a
                    // summary field.
                    var index = fieldsInfo.Fields.IndexOf(firstInMainContent);
                    for (var i = 0; i < index; i++)
                        retVal.Add(fieldsInfo.Fields[i]);
                }
            }
            else if (section == DefinedSections.Repeatable)
            {
                return inMainContent;
            }
            else if (section == DefinedSections.Ending)
            {
                var lastInMainContent = inMainContent.LastOrDefault();
                if (lastInMainContent != null)
                {
                    var index = fieldsInfo.Fields.IndexOf(lastInMainContent);
                    for (var i = index + 1; i < fieldsInfo.Fields.Count; i++)
                        retVal.Add(fieldsInfo.Fields[i]);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Attaches each TextField and TextForEachField to the field whose RefId matches, ignoring
        /// case, the tag of the content control directly enclosing its own control; the first match
        /// wins. Returns every field not so attached, which includes all fields of other types and
        /// text fields with no enclosing control or no matching parent.
        /// </summary>
        private List<Field> PrepareFieldRelations()
        {
            var _unusedFields = fieldsInfo.Fields.ToList();

            var _needsParent = new List<Field>();
            _needsParent.AddRange(fieldsInfo.Fields.OfType<TextField>());
            _needsParent.AddRange(fieldsInfo.Fields.OfType<TextForEachField>());

            foreach (var field in _needsParent)
            {
                // Create adds every field to FieldCCDict together with the Fields list, so this
                // lookup finds an entry for each field.
                var cc = fieldsInfo.FieldCCDict[field];
                var parentCC = cc.ParentContentControl;
                if (parentCC != null)
                {
                    var parentId = parentCC.Tag;
                    var parent = fieldsInfo.Fields.Where(x => String.Equals(parentId, x.RefId, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    // Parent is assigned even when no field matches, so any earlier value is
                    // overwritten with null.
                    field.Parent = parent;
                    if (parent != null)
                    {
                        // The check keeps a child from being listed twice if this runs again on
                        // the same field objects.
                        if (!parent.Children.Contains(field))
                            parent.Children.Add(field);
                        _unusedFields.Remove(field);
                    }
                }
            }
            return _unusedFields;
        }

        /// <summary>
        /// Wraps each Word field that WordDocElement.Create can represent and skips those it
        /// returns null for. Start, End and Code all point to the same element, and PropertyName is
        /// the raw field code text. FillWordField in the document context casts Start.Object back
        /// to a Word field.
        /// </summary>
        public List<WordField> GetWordFields()
        {
            var retVal = new List<WordField>();
            var needsDecoding = doc.Fields.Cast<Microsoft.Office.Interop.Word.Field>();
            foreach (var field in needsDecoding)
            {
                var de = WordDocElement.Create(field);
                if (de != null)
                {
                    var wf = new WordField()
                    {
                        Start = de,
                        End = de,
                        Code = de,
                        PropertyName = field.Code.Text
                    };
                    retVal.Add(wf);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Drops the references to the document and the field data; the object cannot be used for
        /// queries afterwards.
        /// </summary>
        public void Release()
        {
            doc = null;
            fieldsInfo = null;
            unusedFields = null;
        }

        public List<string> GetDisabledSectionNames()
        {
            throw new NotImplementedException();
        }

        public List<UserProperty> GetUserProperties()
        {
            throw new NotImplementedException();
        }

        public bool HasError { get { return false; } }
    }
}
