/*
 * Turns a template held in a package container into section objects. AnalyseTemplate exports the
 * template to a temporary file and asks TargetsFactory for an IDocAnalysis over it. It collects
 * user properties and unit variables, then builds sections in starting, repeatable, ending order
 * and skips any whose identifier is listed as disabled. Repeatable sections get their fields
 * grouped through CreateFieldGroups, and TemplateFileState must be set first. The static helpers
 * build and parse section identifier strings with URL-escaped names, and PrepareFieldRelations
 * links text fields to parent fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine
{
    public class TemplateAnalysis
    {
        /// <summary>
        /// Every anomaly goes straight to Log.Message, whereas LogIfRequired discards its message.
        /// </summary>
        internal static void LogAnomaly(string message)
        {
            Log.Message(message);
        }
        internal static void LogIfRequired(string message)
        {
        }

        /// <summary>
        /// Filled by AnalyseTemplate and never cleared here, so each run appends its properties
        /// after those of earlier runs.
        /// </summary>
        private List<UserProperty> userProperties = new List<UserProperty>();

        /// <summary>
        /// Cleared before each analysis reads sections, then filled in starting, repeatable, ending
        /// order.
        /// </summary>
        private readonly List<Section> sections = new List<Section>();

        /// <summary>
        /// Must be set before AnalyseTemplate runs, because its ParentContainer and Id are used to
        /// export the template to disk.
        /// </summary>
        public FileState TemplateFileState { get; set; }

        public List<UserProperty> UserProperties
        {
            get { return userProperties; }
        }

        /// <summary>
        /// Failures are logged rather than thrown, so callers have to inspect Sections; the
        /// temporary copy is removed at the end whenever one was created.
        /// </summary>
        public void AnalyseTemplate()
        {
            string tempFile = null;
            try
            {
                // The analysis works on a file path, so the part is first exported to a temporary
                // file that this method owns and deletes.
                tempFile = CreateTempCopy();
                FileInfo file = new FileInfo(tempFile);
                if (file.Exists)
                {
                    LogIfRequired("Template file name: " + TemplateFileState.Name);
                    // Clearing only happens once the copy exists, so a missing copy leaves earlier
                    // sections in place.
                    Sections.Clear();
                    var docAnalysis = TargetsFactory.Create<IDocAnalysis>(tempFile);
                    // An analysis that failed to open or reports an error adds nothing; it is
                    // still released below when it is not null.
                    if (docAnalysis != null && docAnalysis.HasError == false)
                    {
                        UserProperties.AddRange(docAnalysis.GetUserProperties());
                        ReadVariables(docAnalysis);

                        // Disabled names are compared with identifiers built by
                        // FindSectionIdentifier, so they must use the same escaped form.
                        var disabledSpans = docAnalysis.GetDisabledSectionNames();

                        // Fill sections
                        foreach (var sectionType in new[] { DefinedSections.Starting, DefinedSections.Repeatable, DefinedSections.Ending })
                        {
                            // The section types are visited in a fixed order, which becomes the
                            // order of entries in Sections.
                            List<string> sectionNames = docAnalysis.GetSectionNames(sectionType);
                            if (sectionNames.Count != 0)
                            {
                                foreach (var sectionName in sectionNames)
                                {
                                    // For a name like "My Part" on a repeatable section this gives
                                    // "VALVOBEX_SECTION_REPEAT_My%20Part".
                                    var spanId = FindSectionIdentifier(sectionType, sectionName);
                                    if (disabledSpans.Contains(spanId))
                                        continue;

                                    List<Field> fieldList = docAnalysis.GetSectionFields(sectionType, sectionName);
                                    // A null field list drops the section, while an empty list
                                    // still creates one with no fields.
                                    if (fieldList != null)
                                    {
                                        Section section = SectionFactory.Create(sectionType, sectionName);
                                        // SectionFactory returns null for types it cannot build;
                                        // those types are logged and skipped.
                                        if (section == null)
                                        {
                                            LogAnomaly("No implementation for: " + sectionType);
                                            continue;
                                        }

                                        // The cast relies on SectionFactory returning a
                                        // RepeatableSection for this type; other types keep the
                                        // flat field list.
                                        if(sectionType == DefinedSections.Repeatable)
                                            CreateRepeatableSectionGroups((RepeatableSection)section, fieldList);
                                        else
                                            section.Fields.AddRange(fieldList);

                                        Sections.Add(section);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        LogAnomaly("Template file (" + tempFile + ") is invalid!");
                    }

                    if (docAnalysis != null)
                        docAnalysis.Release();
                }
                else
                {
                    LogAnomaly("Template file (" + tempFile + ") does not exist!");
                }
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging so that the temporary copy below can
                // still be removed.
                Log.Exception(e);
                LogAnomaly("Template file (" + tempFile + ") is invalid!");
            }

            // tempFile is still null when exporting the template threw, and then there is nothing
            // to delete.
            if (!String.IsNullOrWhiteSpace(tempFile) && File.Exists(tempFile))
                IOHelpers.DeleteFileAndFolder(tempFile, true);
        }

        private void ReadVariables(IDocAnalysis docAnalysis)
        {
            // The version falls back to 1.0 when the variable is missing or is not a valid version
            // string.
            Version version = null;
            Version.TryParse(docAnalysis.GetVariable("VALVOBEX_ENGINEVERSION"), out version);
            if (version == null)
                version = new Version(1,0);

            // Enum.TryParse is case-sensitive here and also accepts numeric strings. On failure it
            // overwrites the EngineSettings value with the enum default and the property is left
            // untouched, so a fresh analysis keeps it null.
            TemperatureUnit preferedTU = EngineSettings.Default.TemperatureUnit;
            if (Enum.TryParse(docAnalysis.GetVariable("VALVOBEX_TEMPERATURE_UNIT"), out preferedTU))
                this.TemperatureUnit = preferedTU;

            DistanceUnit preferedDU = EngineSettings.Default.DistanceUnit;
            if (Enum.TryParse(docAnalysis.GetVariable("VALVOBEX_DISTANCE_UNIT"), out preferedDU))
                this.DistanceUnit = preferedDU;
        }

        /// <summary>
        /// Null when the template held no parsable VALVOBEX_TEMPERATURE_UNIT or
        /// VALVOBEX_DISTANCE_UNIT value.
        /// </summary>
        public TemperatureUnit? TemperatureUnit { get; private set; }
        
        public DistanceUnit? DistanceUnit { get; private set; }

        /// <summary>
        /// Creates <see cref="FieldGroup"/>s from the given <see cref="Field"/>s.
        /// </summary>
        /// <remarks>
        /// An implict grouping based on <see cref="Field.GetRelatedObjectSummary"/> is done here but no <see cref="Field.Parent"/>-<see cref="Field.Children"/> relation is yet established.
        /// </remarks>
        public static List<FieldGroup> CreateFieldGroups(List<Field> fieldList)
        {
            // Fields whose related summaries match, ignoring case, form one group, anchored by a
            // field without a summary whose own object summary matches. For example, a DCField
            // related to "x", a TableField related to "X" and an IRField with no related summary
            // but object summary "x" give one group. That group holds the IRField, the DCField in
            // DCFields and the TableField in TableFields. Unanchored IRFields then get a group
            // each, leftover DCFields share one group, and other fields without a summary are left
            // out.
            List<FieldGroup> result = new List<FieldGroup>();

            List<Field> otherFields = new List<Field>();
            Dictionary<string, List<Field>> referenceGroups = new Dictionary<string, List<Field>>();

            foreach (var dc in fieldList)
            {
                string refSummary = dc.GetRelatedObjectSummary();
                // Fields without a related summary are not grouped here; they form the pool from
                // which group anchors are drawn.
                if (string.IsNullOrWhiteSpace(refSummary))
                {
                    otherFields.Add(dc);
                    continue;
                }

                // Upper-casing the key merges summaries that differ only in case into one group.
                var summary = refSummary.ToUpperInvariant();

                List<Field> group = null;
                if (!referenceGroups.TryGetValue(summary, out group))
                {
                    group = new List<Field>();
                    referenceGroups[summary] = group;
                }
                group.Add(dc);
            }

            foreach (var objId in referenceGroups.Keys)
            {
                var allFields = referenceGroups[objId];

                var filGroup = new FieldGroup();

                // An IRField anchor takes precedence over a DCField. Removing it from the pool
                // stops it anchoring a second group or being emitted alone below.
                var filObj = otherFields.OfType<IRField>().FirstOrDefault(x => string.Equals(objId, x.GetObjectSummary(), StringComparison.InvariantCultureIgnoreCase));
                if (filObj != null)
                {
                    filGroup.IRField = filObj;
                    otherFields.Remove(filObj);
                }
                else
                {
                    // A DCField with the same object summary becomes the group's first DC field
                    // only when no IRField matched.
                    var dcObj = otherFields.OfType<DCField>().FirstOrDefault(x => string.Equals(objId, x.GetObjectSummary(), StringComparison.InvariantCultureIgnoreCase));
                    if (dcObj != null)
                    {
                        filGroup.DCFields.Add(dcObj);
                        otherFields.Remove(dcObj);
                    }
                }
                
                // The copy leaves the dictionary's list unchanged; whatever is neither a DCField
                // nor a TableField ends up in OtherFields.
                List<Field> leftOvers = allFields.ToList();

                var dcs = allFields.OfType<DCField>().ToList();
                foreach (var dc in dcs)
                    leftOvers.Remove(dc);

                var tbls = allFields.OfType<TableField>().ToList();
                foreach (var tbl in tbls)
                    leftOvers.Remove(tbl);

                filGroup.DCFields.AddRange(dcs);
                filGroup.TableFields.AddRange(tbls);
                filGroup.OtherFields.AddRange(leftOvers);

                result.Add(filGroup);
            }

            // Now any remaining singular objects
            foreach (var filObj in otherFields.OfType<IRField>())
            {
                result.Add(new FieldGroup()
                {
                    IRField = filObj,
                });
            }

            // All remaining DCFields share a single group, and pool fields of any other type are
            // not placed in any group.
            if (otherFields.Count > 0)
            {
                var dcs = otherFields.OfType<DCField>().ToList();
                if (dcs.Count > 0)
                {
                    var fg = new FieldGroup();
                    fg.DCFields.AddRange(dcs);
                    result.Add(fg);
                }
            }

            return result;
        }

        /// <summary>
        /// Appends the groups in the order CreateFieldGroups returned them, keeping any groups the
        /// section already had.
        /// </summary>
        private static void CreateRepeatableSectionGroups(RepeatableSection repeatableSection, List<Field> sectionFields)
        {
            List<FieldGroup> fieldGroups = CreateFieldGroups(sectionFields);

            foreach (var fieldGroup in fieldGroups)
            {
                repeatableSection.Groups.Add(fieldGroup);
            }
        }


        /// <summary>
        /// Since we are basing our association on Word ContentControl parenting we need to map any references
        /// based on word object types to the appropriate <see cref="Field.RelatedObjectIdentifier"/>d apropos field.
        /// </summary>
        /// <remarks>
        /// Since we are allowed to remove content controls by the user (e.g. when negating the leftmost text content control,
        /// we cannot simply look at the <see cref="Field.RelatedObjectType"/> and descend the parent chain to find that
        /// type.
        /// 
        /// This also has the limitation that, currently, the reference field must be in the direct parent content control.
        /// </remarks>
        public static List<Field> PrepareFieldRelations(List<Field> fields, IDocContext docCtx)
        {
            // Starts as a copy of every field and loses each text field that gets a parent, so the
            // result is all fields not attached as children.
            var leftOvers = fields.ToList();

            // Text fields can/should have a relation to forward to their content control objects
            List<Field> textFields = new List<Field>();
            textFields.AddRange(fields.OfType<TextField>());
            // TextForEachField derives from TextField, so those fields are already in the list and
            // get visited twice; the Contains check below keeps the child list free of duplicates.
            textFields.AddRange(fields.OfType<TextForEachField>());

            foreach (var textField in textFields)
            {
                // Each Word control carrying the field's RefId is tried in turn until one yields a
                // parent.
                var rc = docCtx.GetContentControlsById(textField.RefId);
                foreach (var ctrl in rc)
                {
                    var parent = ctrl.GetParent();

                    // Only the nearest enclosing content control counts. Its Word id is looked up
                    // among the field RefIds, and the walk stops there even when no field matches,
                    // leaving Parent null.
                    while (parent != null)
                    {
                        var cc = parent as IContentControl;
                        if (cc != null)
                        {
                            var parentId = cc.GetWordId();

                            Field pa = fields.Where(x => x.RefId == parentId).FirstOrDefault();
                            textField.Parent = pa;

                            break;
                        }

                        parent = parent.GetParent();
                    }

                    if (textField.Parent != null)
                        break;
                }

                // When no enclosing control maps to a field, the fallback is the first field whose
                // ObjectType and UniqueId equal the text field's RelatedObjectType and
                // RelatedObjectIdentifier.
                if (textField.Parent == null)
                {
                    var tf = fields.Where(x => x.ObjectType == textField.RelatedObjectType && x.UniqueId == textField.RelatedObjectIdentifier).FirstOrDefault();
                    if (tf != null)
                        textField.Parent = tf;
                }

                if (textField.Parent != null)
                {
                    if (!textField.Parent.Children.Contains(textField))
                        textField.Parent.Children.Add(textField);

                    leftOvers.Remove(textField);
                }
            }

            return leftOvers;
        }

        public List<Section> Sections
        {
            get { return sections; }
        }

        /// <summary>
        /// Built on the first request and then shared by every caller; the array itself is
        /// returned, not a copy.
        /// </summary>
        private static string[] sectionIdentifiers;
        public static string[] GetAllSectionIdentifiers()
        {
            if (sectionIdentifiers == null)
                sectionIdentifiers = new[] { 
                    "VALVOBEX_SECTION_FIRST_BEGIN",
                    "VALVOBEX_SECTION_FIRST_END", 
                    "VALVOBEX_SECTION_REPEAT_BEGIN", 
                    "VALVOBEX_SECTION_REPEAT_END", 
                    "VALVOBEX_SECTION_LAST_BEGIN", 
                    "VALVOBEX_SECTION_LAST_END", 
                };

            return sectionIdentifiers;
        }

        /// <summary>
        /// An unknown type has no base, so the result is an empty string, or "_" plus the escaped
        /// name. Starting with no name gives "VALVOBEX_SECTION_FIRST".
        /// </summary>
        public static string FindSectionIdentifier(DefinedSections sectionType, string sectionName = null)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
           
            string idBase = null;
            switch (sectionType)
            {
                case DefinedSections.Starting:
                    idBase = "VALVOBEX_SECTION_FIRST";
                    break;
                case DefinedSections.Repeatable:
                    idBase = "VALVOBEX_SECTION_REPEAT";
                    break;
                case DefinedSections.Ending:
                    idBase = "VALVOBEX_SECTION_LAST";
                    break;
            }
            sb.Append(idBase);

            if (!String.IsNullOrWhiteSpace(sectionName))
            {
                sb.Append('_');
                // Escaping turns spaces into %20 but leaves underscores, which is why
                // FindSectionTypeAndName limits its split to keep the name whole.
                sb.Append(Uri.EscapeDataString(sectionName));
            }

            return sb.ToString();
        }

        public static Tuple<DefinedSections, string> FindSectionTypeAndName(string sectionIdentifier, bool isBorderName = false)
        {
            // This split runs on the raw identifier and is limited in count, so underscores kept
            // by escaping stay inside the last part, the name. Index 3 works for
            // "VALVOBEX_SECTION_REPEAT_name", and index 4 for names with _BEGIN or _END.
            string[] parts = sectionIdentifier.Split(new[] { '_' }, isBorderName ? 5 : 4);
            // Too few parts give a null name, as for "VALVOBEX_SECTION_FIRST". A name that is
            // found comes back still escaped, for example "My%20Part" from
            // "VALVOBEX_SECTION_REPEAT_BEGIN_My%20Part" with isBorderName set.
            string sectionName = parts.ElementAtOrDefault(isBorderName ? 4 : 3);

            DefinedSections sectionType = DefinedSections.Unknown;
            // Types are matched by substring and tested FIRST, REPEAT, LAST in that order; a
            // string containing none of them yields DefinedSections.Unknown.
            if (sectionIdentifier.Contains("VALVOBEX_SECTION_FIRST"))
                sectionType = DefinedSections.Starting;
            else if(sectionIdentifier.Contains("VALVOBEX_SECTION_REPEAT"))
                sectionType = DefinedSections.Repeatable;
            else if (sectionIdentifier.Contains("VALVOBEX_SECTION_LAST"))
                sectionType = DefinedSections.Ending;

            return Tuple.Create(sectionType, sectionName);
        }

        /// <summary>
        /// Only repeatable sections carry the name. Repeatable with "A B" gives
        /// "VALVOBEX_SECTION_REPEAT_BEGIN_A%20B" and "VALVOBEX_SECTION_REPEAT_END_A%20B", while
        /// Starting and Ending ignore sectionName.
        /// </summary>
        public static Tuple<string, string> FindSectionBorders(DefinedSections sectionType, string sectionName = null)
        {
            string start = String.Empty;
            string end = String.Empty;

            switch (sectionType)
            {
                case DefinedSections.Starting:
                    start = "VALVOBEX_SECTION_FIRST_BEGIN";
                    end = "VALVOBEX_SECTION_FIRST_END";
                    break;
                case DefinedSections.Repeatable:
                    start = "VALVOBEX_SECTION_REPEAT_BEGIN";
                    end = "VALVOBEX_SECTION_REPEAT_END";
                    break;
                case DefinedSections.Ending:
                    start = "VALVOBEX_SECTION_LAST_BEGIN";
                    end = "VALVOBEX_SECTION_LAST_END";
                    break;
                default:
                    break;
            }

            // Reached for any type without borders, such as Unknown; callers receive null and must
            // check for it.
            if (String.IsNullOrWhiteSpace(start) || String.IsNullOrWhiteSpace(end))
            {
                Log.Message("FindSectionIdentifiers: Invalid section type provided [sectionType: " + sectionType + "]");
                return null;
            }

            if (sectionType == DefinedSections.Repeatable && !String.IsNullOrWhiteSpace(sectionName))
            {
                string identifier = '_' + Uri.EscapeDataString(sectionName);
                start += identifier;
                end += identifier;
            }

            return Tuple.Create(start, end);
        }

        /// <summary>
        /// With no target path, the container exports the part to a new file in the temporary
        /// directory, which AnalyseTemplate later deletes.
        /// </summary>
        internal string CreateTempCopy()
        {
            var storage = TemplateFileState.ParentContainer;
            return storage.CopyToFile(TemplateFileState.Id);
        }
    }
}
