/*
 * Turns encoded word ids into template field and settings objects, and groups those fields into
 * sections. FieldFactory.CreateFromWordId splits an id with
 * ObjectRelatedToOther.SplitWordIdIfValid and picks a Field subclass from the first pipe-separated
 * token of part 1. It then copies later parts into the field and calls InitObjectType and
 * InitObjectAdditional so subclasses can read their own tokens. A GUID id is resolved through a
 * caller-supplied lookup into the id it points at. FieldGroup and RepeatableSection collect fields
 * by kind, and Section.IsFieldValid decides which fields each section type accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.Targets;

namespace Valvobex.Atlas.DocXEngine.TemplateParts {

    public static class FieldFactory {
        /// <summary>
        /// Both markers are "##". DecodePart only decodes a string that both starts and ends with
        /// them.
        /// </summary>
        private const string EncodePrefix = "##";
        private const string EncodeSuffix = "##";

        /// <summary>
        /// Matched against the upper-cased primary type token, so the type part may use any letter
        /// case.
        /// </summary>
        public const string ReferenceWordId = "GUID";

        /// <summary>
        /// Returns null for a blank id, an id not starting with "VALVOBEX" (case-sensitive), an id
        /// the split rejects, or an unknown type. findDocVar maps a reference id to the template id
        /// it refers to. Without it, a GUID id yields null.
        /// </summary>
        public static Field CreateFromWordId(string wordId, Func<string, string> findDocVar = null) {
            if (string.IsNullOrWhiteSpace(wordId)) {
                return null;
            }

            if (!wordId.StartsWith("VALVOBEX")) {
                return null;
            }

            var split = ObjectRelatedToOther.SplitWordIdIfValid(wordId);
            if (split == null) {
                return null;
            }

            // Part 1 holds the type, with tokens separated by '|'. For "FIELD|LABEL", the primary
            // token "FIELD" selects TextField, and the whole token array goes to InitObjectType,
            // where TextField reads "LABEL".
            var fieldType = split.ElementAt(1);
            var fieldTypeSplit = fieldType.Split('|');
            Field field = null;
            var fieldTypePrimary = fieldTypeSplit.ElementAt(0).ToUpperInvariant();
            // If the lookup returns a blank id, field stays null and the method returns null at
            // the end.
            if (string.Equals(fieldTypePrimary, ReferenceWordId) && findDocVar != null) {
                var referencedTemplateWordId = findDocVar(wordId);
                if (!string.IsNullOrWhiteSpace(referencedTemplateWordId)) {
                    // The recursive call passes no lookup, so a referenced id that is itself of
                    // GUID type resolves to null instead of being followed further.
                    field = FieldFactory.CreateFromWordId(referencedTemplateWordId);
                    if (field != null) {
                        // WordId of the returned field is the referenced template id, and RefId
                        // keeps the reference id it was reached through.
                        field.RefId = wordId;
                    } else {
                        Log.Message(typeof(FieldFactory).Name + ": CreateFromWordId: Unable to create a field from RefID: " + wordId + ", WordID: " + referencedTemplateWordId);
                    }
                    return field;
                }
            } else if (string.Equals(fieldTypePrimary, TextField.WordId)) {
                field = new TextField();
            } else if (string.Equals(fieldTypePrimary, "FOREACH")) {
                field = new TextForEachField();
            } else if (string.Equals(fieldTypePrimary, IRField.WordId)) {
                field = new IRField();
            } else if (string.Equals(fieldTypePrimary, "PHOTO")) {
                field = new DCField();
            } else if (string.Equals(fieldTypePrimary, ProfileField.WordId)) {
                field = new ProfileField();
            } else if (string.Equals(fieldTypePrimary, TableField.WordId)) {
                field = new TableField();
            } else if (string.Equals(fieldTypePrimary, SummaryField.WordId)) {
                field = new SummaryField();
            }
          
            // Part 3 is the related object type, part 4 its identifier and part 6 the title, which
            // is decoded. Missing parts are skipped; for example, a five-part id sets type and
            // identifier but no title. Part 5 is read by TextField as its variable.
            if (field != null) {
                field.WordId = wordId;
                if (split.Length >= 4) {
                    field.RelatedObjectType = split[3];
                }
                if (split.Length >= 5) {
                    field.RelatedObjectIdentifier = split[4];
                }
                if (split.Length >= 7) {
                    field.Title = DecodePart(split[6]);
                }
                // Runs after WordId, related type, identifier and title are set, so overrides see
                // those values.
                field.InitObjectType(fieldTypeSplit);
                field.InitObjectAdditional(split);
            }
            return field;
        }

        /// <summary>
        /// Base64 string encode a field part expression when it contains an underscore. This will add
        /// prefix/postfix tags to help identify when decoding.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string EncodePart(string expression) {
            // Only parts containing an underscore are encoded. For "a_b" the result is "##", then
            // the Base64 of the UTF-8 bytes, then "##". Other parts come back unchanged, so
            // DecodePart leaves them as they are. A null expression throws NullReferenceException.
            if (expression.Contains("_")) {
#pragma warning disable
                return EncodePrefix + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(expression)) + EncodeSuffix;
#pragma warning restore
            }
            return expression;
        }

        /// <summary>
        /// Reverses the encoding of field part expression, but only if the encoding is detected.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string DecodePart(string expression) {
            // The Substring drops the two marker lengths from each end. Text between the markers
            // that is not valid Base64 makes Convert.FromBase64String throw FormatException.
            if (expression.StartsWith(EncodePrefix) && expression.EndsWith(EncodeSuffix)) {
#pragma warning disable
                return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(expression.Substring(EncodePrefix.Length, expression.Length - EncodePrefix.Length - EncodeSuffix.Length)));
#pragma warning restore
            }
            return expression;
        }
    }

    /// <summary>
    /// Sorts fields by runtime type and holds at most one IRField.
    /// </summary>
    public class FieldGroup {
        private readonly List<DCField> dcFields = new List<DCField>();
        private readonly List<TableField> tableFields = new List<TableField>();
        private readonly List<Field> otherFields = new List<Field>();

        public IRField IRField { get; set; }
        public List<DCField> DCFields {
            get { return dcFields; }
        }
        public List<TableField> TableFields {
            get { return tableFields; }
        }
        public List<Field> OtherFields {
            get { return otherFields; }
        }

        /// <summary>
        /// Builds a new list on each call, in this order: the IR field, then DC, table and other
        /// fields.
        /// </summary>
        public IEnumerable<Field> GetAllFields() {
            List<Field> objs = new List<Field>();
            if (IRField != null) {
                objs.Add(IRField);
            }
            objs.AddRange(DCFields);
            objs.AddRange(TableFields);
            objs.AddRange(OtherFields);
            return objs;
        }

        public void Add(Field field) {
            // A later IRField replaces an earlier one. A null field fails every type test and is
            // added to otherFields.
            if (field is IRField) {
                IRField = field as IRField;
            } else if (field is DCField) {
                dcFields.Add(field as DCField);
            } else if (field is TableField) {
                tableFields.Add(field as TableField);
            } else {
                otherFields.Add(field);
            }
        }
    }

    public abstract class FieldSettings : ObjectRelatedToOther {
        protected FieldSettings() {}
    }

    public class FieldSettingsFactory {
        public static List<FieldSettings> CreateAll(IDocContext doc) {
            // Only variables found for IRSettings.WordId are searched. Each value is parsed, and a
            // value whose type token is not IRSETTINGS becomes a null entry in the list.
            return new[]{IRSettings.WordId}.SelectMany(settingId => doc.SearchDocumentVariables(settingId).Values).Select(docVariable => CreateFromWordId(docVariable)).ToList();
        }

        /// <summary>
        /// Unlike FieldFactory, there is no blank, prefix or null-split check. If the split returns
        /// null, ElementAt throws. No title is read here.
        /// </summary>
        public static FieldSettings CreateFromWordId(string wordId) {
            var split = ObjectRelatedToOther.SplitWordIdIfValid(wordId);
            var fieldType = split.ElementAt(1);
            var fieldTypeSplit = fieldType.Split('|');
            FieldSettings field = null;
            var fieldTypePrimary = fieldTypeSplit.ElementAt(0).ToUpperInvariant();
            if (string.Equals(fieldTypePrimary, IRSettings.WordId)) {
                field = new IRSettings();
            }
            if (field != null) {
                field.WordId = wordId;
                if (split.Length >= 4) {
                    field.RelatedObjectType = split[3];
                }
                if (split.Length >= 5) {
                    field.RelatedObjectIdentifier = split[4];
                }
                field.InitObjectType(fieldTypeSplit);
                field.InitObjectAdditional(split);
            }
            return field;
        }
    }

    public class IRField : ImageField {
        public const string WordId = "IR";
    }

    public class IRSettings : FieldSettings {
        public const string WordId = "IRSETTINGS";

        public bool EnableScale { get; set; }
    }

    public class ProfileField : Field {
        public const string WordId = "PROFILE";

        public int PhysicalImageWidth { get; set; }
        public int PhysicalImageHeight { get; set; }
    }

    /// <summary>
    /// New sections start enabled. SectionType has an internal setter and is assigned by
    /// SectionFactory.
    /// </summary>
    public abstract class Section {
        public Section() {
            IsEnabled = true;
        }
        private List<Field> fields;

        public DefinedSections SectionType { get; internal set; }

        public bool IsEnabled { get; internal set; }

        public List<Field> Fields {
            get {
              // The list is created on first access, so Fields never returns null.
              return fields ?? (fields = new List<Field>());
            }
        }

        public virtual List<Field> GetAllFields() {
            return Fields;
        }

        public bool IsFieldValid(Field field) {
            return IsFieldValid(SectionType, field.ObjectType, field.RelatedObjectType);
        }

        /// <summary>
        /// Starting and Ending sections accept only summary fields, matched on either the field's
        /// own object type or its related object type. Repeatable sections accept every field, and
        /// any other section type accepts none.
        /// </summary>
        public static bool IsFieldValid(DefinedSections sectionType, String fieldObjectType, String fieldRelatedObjectType) {
            switch (sectionType) {
            case DefinedSections.Starting:
            case DefinedSections.Ending:
                if (fieldObjectType == SummaryField.WordId || fieldRelatedObjectType == SummaryField.WordId) {
                    return true;
                }
                break;
            case DefinedSections.Repeatable:
                return true;
            }
            return false;
        }
    }

    public class RepeatableSection : Section {
        private readonly List<FieldGroup> groups = new List<FieldGroup>();

        public string Name { get; set; }

        public List<FieldGroup> Groups {
            get { return groups; }
        }

        /// <summary>
        /// Returns a new list of the direct fields followed by the fields of each group, so
        /// changing it does not change the section.
        /// </summary>
        public override List<Field> GetAllFields() {
            var all = new List<Field>(Fields);
            all.AddRange(Groups.SelectMany(x => x.GetAllFields()));
            return all;
        }

        /// <summary>
        /// IR fields take precedence over photo fields. A section with neither returns an empty
        /// string.
        /// </summary>
        public string GetLeadingObjectType() {
            var all = GetAllFields();
            if (all.OfType<IRField>().Any()) {
                return IRField.WordId;
            }
            if (all.OfType<DCField>().Any()) {
                return "PHOTO";
            }
            return string.Empty;
        }
    }

    public class StartingSection : Section {}

    public class EndingSection : Section {}

    public static class SectionFactory {
        /// <summary>
        /// The name is used only for repeatable sections. An enum value outside the three cases
        /// returns null.
        /// </summary>
        public static Section Create(DefinedSections sectionType, string name = null) {
            Section section = null;
            switch (sectionType) {
            case DefinedSections.Starting:
                section = new StartingSection();
                break;
            case DefinedSections.Repeatable:
                section = new RepeatableSection {Name = name};
                break;
            case DefinedSections.Ending:
                section = new EndingSection();
                break;
            }
            if (section != null) {
                section.SectionType = sectionType;
            }
            return section;
        }
    }

    public class SummaryField : Field {
        public const string WordId = "SUMMARY";
    }

    public class TableField : Field {
        public const string WordId = "TABLE";

        TableOrientation orientation;
        public override void InitObjectType(string[] fieldTypeSplit) {
            base.InitObjectType(fieldTypeSplit);
            if (fieldTypeSplit.Length >= 2) {
                // A second token beginning with 'V' in any case gives Vertical, and anything else
                // gives Horizontal. With fewer than two tokens the field keeps its default value.
                // An empty second token makes First() throw InvalidOperationException.
                orientation = fieldTypeSplit[1].ToUpperInvariant().First() == 'V' ? TableOrientation.Vertical : TableOrientation.Horizontal;
            }
        }

        public TableOrientation Orientation {
            get {
                return orientation;
            }
            set {
                orientation = value;
            }
        }
    }

    public class TextField : Field {
        public const string WordId = "FIELD";
        public const string LabelId = "LABEL";
        public const string ValueId = "VALUE";

        public string Variable { get; set; }
        public bool IsLabel { get; set; }

        public bool IsLabelEditable { get; set; }

        public override void InitObjectType(string[] fieldTypeSplit) {
            base.InitObjectType(fieldTypeSplit);
            if (fieldTypeSplit.Length >= 2) {
                var fieldTypeLabelNoDefinition = fieldTypeSplit[1].ToUpperInvariant();
                // Compares only the first character with 'L', so both "L" and "LABEL" mark a
                // label. An empty token makes First() throw.
                IsLabel = fieldTypeLabelNoDefinition.First() == LabelId.First();
            }
        }

        public override void InitObjectAdditional(string[] fieldSplit) {
            base.InitObjectAdditional(fieldSplit);
            if (fieldSplit.Length >= 6) {
                // Variable is assigned before the editability check because IsLabelFieldEditable
                // reads it through IsFieldAMeasurement.
                Variable = FieldFactory.DecodePart(fieldSplit[5]);
                IsLabelEditable = IsLabelFieldEditable(fieldSplit);
            }
        }

        private bool IsLabelFieldEditable(string[] fieldSplit) {
            if (fieldSplit.Length < 6) {
                return false;
            }

            // Searches the raw type part for the substrings "FIELD" and "LABEL". This is
            // case-sensitive, unlike the upper-cased test in InitObjectType.
            var fieldType = fieldSplit[1];
            var isFieldTypeField = fieldType.Contains(WordId);
            var isFieldTypeLabel = fieldType.Contains(LabelId);
            var isFieldAMeasurement = false;
            if (isFieldTypeField && isFieldTypeLabel) {
                isFieldAMeasurement = IsFieldAMeasurement(Variable);
            }

            return isFieldTypeField && isFieldTypeLabel && isFieldAMeasurement;
        }

        private bool IsFieldAMeasurement(string fieldStr) {
            // Takes the text before the first '.' and then the name before '['. For example,
            // "Abc[2].Temp" gives "Abc[2]" and then "Abc". A variable with no '[' in that first
            // segment is not a measurement. A null variable throws on Split.
            var varParts = fieldStr.Split('.').FirstOrDefault();
            if (varParts == null) {
                return false;
            }
            var bracketIndex = varParts.IndexOf('[');
            if (bracketIndex < 0) {
                return false;
            }

            //Check to see if the field is a Measurement Tool attribute
            var propertyName = varParts.Substring(0, bracketIndex);
            var irType = typeof(IR);
            // GetProperty without binding flags finds only public properties of IR. The variable
            // counts as a measurement only if that property carries MeasurementAttribute,
            // including one inherited through the true flag.
            var propertyInfo = irType.GetProperty(propertyName);
            if (propertyInfo != null) {
                var attributes = propertyInfo.GetCustomAttributes(true);
                var measureToolAttribute = attributes.OfType<MeasurementAttribute>().Any();
                if (measureToolAttribute) {
                    return true;
                }
            }

            return false;
        }
    }
}
