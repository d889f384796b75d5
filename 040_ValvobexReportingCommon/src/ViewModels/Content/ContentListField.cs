/*
 * Content field that reads one property from the entries of a list property on a proxy object. Its
 * settings live as string parameters in the base class and are exposed through typed properties.
 * Types, PropertyInfo objects and LabelAttributes are resolved lazily from those names and cached.
 * With UseAllEntries the field stands for the whole list; otherwise it stands for a single entry,
 * picked by matching EntryIndex against each entry's TextIndex. GetSummary, GetExpression and
 * GetValue all branch on that choice, and the base class supplies the fallback value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Reporting.Common.Extensions;
using Newtonsoft.Json;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public class ContentListField : ContentField
    {
        public ContentListField()
        {
        }

        public ContentListField(Dictionary<string, string> parameters) : base(parameters)
        {
        }

        /// <summary>
        /// Returns null when the list property's value is not enumerable. It needs
        /// ProxyListPropertyInfo to be resolved first.
        /// </summary>
        public IEnumerable GetEntries(object proxy)
        {
            return ProxyListPropertyInfo.GetValue(proxy) as IEnumerable;
        }

        /// <summary>
        /// Entry types whose single-entry summary leaves out the entry property label.
        /// </summary>
        private static readonly Type[] simpleSummaryTypes = { typeof(Spot), typeof(TextAnnotation), typeof(SensorReading) };

        /// <summary>
        /// Entries that implement IWithTextIndex give their TitleIndex, other entries fall back to
        /// ToString, and null stays null.
        /// </summary>
        public string GetTitle(object entry)
        {
            if (entry == null)
            {
                return null;
            }

            IWithTextIndex instance = entry as IWithTextIndex;
            if (instance != null)
            {
                return instance.TitleIndex;
            }

            return entry.ToString();
        }

        /// <summary>
        /// Same as GetTitle but yields TextIndex, the value GetValue compares EntryIndex against.
        /// </summary>
        public string GetIndex(object entry)
        {
            if (entry == null)
            {
                return null;
            }

            IWithTextIndex instance = entry as IWithTextIndex;
            if (instance != null)
            {
                return instance.TextIndex;
            }

            return entry.ToString();
        }

        #region Title

        [JsonIgnore]
        public override string Title
        {
            get
            {
                // When no title is stored, the entry property's DefaultLabel is used and saved.
                // Reading Title can therefore change the stored parameters.
                string result = GetParam(() => Title);

                if (string.IsNullOrWhiteSpace(result) && ProxyListEntryPropertyLabelAttribute != null)
                {
                    result = ProxyListEntryPropertyLabelAttribute.DefaultLabel;
                    SetObservableParam(() => Title, result);
                }

                return result;
            }

            set
            {
                SetObservableParam(() => Title, value);
            }
        }

        #endregion

        /// <summary>
        /// Example: with UseAllEntries, a plural label "Spots" and an entry label "Temperature"
        /// give "Spots: Temperature". A numeric EntryIndex "3" gives the singular label plus the
        /// index, e.g. "Spot 3". A non-numeric index uses EntryTitle instead. In both single-entry
        /// forms the entry label is appended after a space unless the entry type is in
        /// simpleSummaryTypes.
        /// </summary>
        public override string GetSummary()
        {
            if (UseAllEntries)
            {
                return string.Format("{0}: {1}", ListPropertyLabelAttribute.PluralLabel, ProxyListEntryPropertyLabelAttribute.DefaultLabel);
            }
            else
            {
                int entryIndex;
                if (Int32.TryParse(EntryIndex, out entryIndex))
                {
                    return string.Format("{0} {1}", ListPropertyLabelAttribute.SingularLabel, EntryIndex) +
                           (simpleSummaryTypes.Contains(ProxyListEntryType) ? string.Empty : " " + ProxyListEntryPropertyLabelAttribute.DefaultLabel);
                }
                else
                {
                    return string.Format("{0}", EntryTitle) +
                      (simpleSummaryTypes.Contains(ProxyListEntryType) ? string.Empty : " " + ProxyListEntryPropertyLabelAttribute.DefaultLabel);
                }
            }
        }

        /// <summary>
        /// Single-entry lookup: finds the first IWithTextIndex entry whose TextIndex equals
        /// EntryIndex (ordinal), reads the entry property and formats it with that property's
        /// attributes. All-entries mode, no proxy, a blank index, a non-enumerable list, no match,
        /// or a null or empty value all fall back to base.GetValue.
        /// </summary>
        public override string GetValue(object proxy = null)
        {
            if (UseAllEntries)
            {
                return base.GetValue(proxy);
            }

            if (proxy == null || string.IsNullOrWhiteSpace(EntryIndex))
            {
                return base.GetValue(proxy);
            }

            IEnumerable list = ProxyListPropertyInfo.GetValue(proxy) as IEnumerable;
            if (list == null)
            {
                return base.GetValue(proxy);
            }

            foreach (object item in list)
            {
                IWithTextIndex instance = item as IWithTextIndex;
                if (instance != null && string.Equals(instance.TextIndex, EntryIndex))
                {
                    object value = ProxyListEntryPropertyInfo.GetValue(item);
                    if (value == null)
                    {
                        return base.GetValue(proxy);
                    }

                    // Attributes come from the entry's runtime type, looked up by property name.
                    // That type can differ from ProxyListEntryType when an entry is of a derived
                    // type.
                    object[] customAttributes = item.GetType().GetProperty(ProxyListEntryPropertyName).GetCustomAttributes().Cast<object>().ToArray();
                    string stringValue = FieldExpressionLevel.ObtainValue(value, item, customAttributes, false);

                    if (string.IsNullOrEmpty(stringValue))
                    {
                        return base.GetValue(proxy);
                    }

                    return stringValue;
                }
            }

            return base.GetValue(proxy);
        }

        /// <summary>
        /// Example: with list property "Spots" and entry property "Value", all entries give
        /// Spots.Value. EntryIndex "2" gives Spots["2"].Value, keying the list by the quoted index.
        /// </summary>
        public override string GetExpression()
        {
            if (UseAllEntries)
            {
                return ProxyListPropertyName + "." + ProxyListEntryPropertyName;
            }
            else
            {
                return ProxyListPropertyName + "[\"" + EntryIndex + "\"]." + ProxyListEntryPropertyName;
            }
        }

        #region ProxyTypeName

        /// <summary>
        /// The name setters use SetParam, and the cached Type and PropertyInfo values below are
        /// never cleared. Names must therefore be set before the first lookup.
        /// </summary>
        [JsonIgnore]
        public string ProxyTypeName
        {
            get
            {
                return GetParam(() => ProxyTypeName);
            }

            set
            {
                SetParam(() => ProxyTypeName, value);
            }
        }

        #endregion

        #region ProxyListPropertyName

        [JsonIgnore]
        public string ProxyListPropertyName
        {
            get
            {
                return GetParam(() => ProxyListPropertyName);
            }

            set
            {
                SetParam(() => ProxyListPropertyName, value);
            }
        }

        #endregion

        #region ProxyListEntryTypeName

        [JsonIgnore]
        public string ProxyListEntryTypeName
        {
            get
            {
                return GetParam(() => ProxyListEntryTypeName);
            }

            set
            {
                SetParam(() => ProxyListEntryTypeName, value);
            }
        }

        #endregion

        #region ProxyListEntryPropertyName

        [JsonIgnore]
        public string ProxyListEntryPropertyName
        {
            get
            {
                return GetParam(() => ProxyListEntryPropertyName);
            }

            set
            {
                SetParam(() => ProxyListEntryPropertyName, value);
            }
        }

        #endregion

        #region UseAllEntries

        [JsonIgnore]
        public bool UseAllEntries
        {
            get
            {
                return GetBoolParam(() => UseAllEntries);
            }

            set
            {
                // Stored as the text form of the bool, "True" or "False".
                SetObservableParam(() => UseAllEntries, value.ToString());
            }
        }

        #endregion

        #region EntryIndex

        /// <summary>
        /// Matched against each entry's TextIndex in GetValue. It is parsed as an integer only to
        /// choose the summary form.
        /// </summary>
        [JsonIgnore]
        public string EntryIndex
        {
            get
            {
                return GetParam(() => EntryIndex);
            }

            set
            {
                SetObservableParam(() => EntryIndex, value);
            }
        }

        #endregion

        #region EntryTitle

        /// <summary>
        /// Shown in the summary when EntryIndex is not numeric.
        /// </summary>
        [JsonIgnore]
        public string EntryTitle
        {
            get
            {
                return GetParam(() => EntryTitle);
            }

            set
            {
                SetObservableParam(() => EntryTitle, value);
            }
        }

        #endregion

        #region IsCollection

        /// <summary>
        /// True for list fields whether or not UseAllEntries is set.
        /// </summary>
        public override bool IsCollection
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region ProxyListEntryPropertyInfo

        private PropertyInfo proxyListEntryPropertyInfo;

        [JsonIgnore]
        public PropertyInfo ProxyListEntryPropertyInfo
        {
            get
            {
                // Resolved once from ProxyListEntryType and the entry property name. It stays
                // null, and is retried on later reads, while the entry type cannot be found.
                if (proxyListEntryPropertyInfo == null && ProxyListEntryType != null)
                {
                    proxyListEntryPropertyInfo = ProxyListEntryType.GetProperty(ProxyListEntryPropertyName);
                }

                return proxyListEntryPropertyInfo;
            }
        }

        #endregion

        #region ProxyListEntryType

        private Type proxyListEntryType;

        [JsonIgnore]
        public Type ProxyListEntryType
        {
            get
            {
                // Looked up by full name in the assembly that defines IR, so a type from another
                // assembly resolves to null. Only a found type is cached.
                if (proxyListEntryType == null)
                {
                    proxyListEntryType = typeof(IR).Assembly.GetType(ProxyListEntryTypeName);
                }

                return proxyListEntryType;
            }
        }

        #endregion

        #region ProxyListPropertyInfo

        private PropertyInfo proxyListPropertyInfo;

        [JsonIgnore]
        public PropertyInfo ProxyListPropertyInfo
        {
            get
            {
                // Null until ProxyType resolves; once set, it is cached.
                if (proxyListPropertyInfo == null && ProxyType != null)
                {
                    proxyListPropertyInfo = ProxyType.GetProperty(ProxyListPropertyName);
                }

                return proxyListPropertyInfo;
            }
        }

        #endregion

        #region ProxyType

        private Type proxyType;

        [JsonIgnore]
        public Type ProxyType
        {
            get
            {
                if (proxyType == null)
                {
                    // Resolved the same way as the entry type: by full name in IR's assembly,
                    // cached only after success.
                    proxyType = typeof(IR).Assembly.GetType(ProxyTypeName);
                }

                return proxyType;
            }
        }

        #endregion

        #region ListPropertyLabelAttribute

        LabelAttribute listPropertyLabelAttribute;

        [JsonIgnore]
        public LabelAttribute ListPropertyLabelAttribute
        {
            get
            {
                if (listPropertyLabelAttribute == null)
                {
                    // Takes the first LabelAttribute on the list property, inherited ones
                    // included. A null result is looked up again on each read.
                    listPropertyLabelAttribute = (LabelAttribute)ProxyListPropertyInfo.GetCustomAttributes(true).Where(x => x is LabelAttribute).FirstOrDefault();
                }

                return listPropertyLabelAttribute;
            }
        }

        #endregion

        #region ProxyListEntryPropertyLabelAttribute

        LabelAttribute proxyListentryPropertyLabelAttribute;

        [JsonIgnore]
        public LabelAttribute ProxyListEntryPropertyLabelAttribute
        {
            get
            {
                if (proxyListentryPropertyLabelAttribute == null)
                {
                    // Same lookup on the entry property. Title and GetSummary read its
                    // DefaultLabel.
                    proxyListentryPropertyLabelAttribute = (LabelAttribute)ProxyListEntryPropertyInfo.GetCustomAttributes(true).Where(x => x is LabelAttribute).FirstOrDefault();
                }

                return proxyListentryPropertyLabelAttribute;
            }
        }

        #endregion

    }
}
