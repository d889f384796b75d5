using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    /// <summary>
    /// Expression result to be displayed
    /// </summary>
    public class ExpressionResult
    {

        /// <summary>
        /// Is a hyperlink
        /// </summary>
        public bool IsHyperlink { get; set; }

        /// <summary>
        /// Is evaluating label
        /// </summary>
        public bool IsLabel { get; set; }

        /// <summary>
        /// The Title (label)
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The value or url
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Updates the label and value with provided value
        /// </summary>
        /// <param name="value">The value to put in label and value</param>
        /// <returns>This</returns>
        public ExpressionResult Update(string value)
        {
            // Title and Value are set to the same string; IsHyperlink is left as it was.
            this.Title = this.Value = value;
            return this;
        }

        // The levels to not add to label
        private static List<IgnoreItem> ignoreLabels = new List<IgnoreItem>();

        // The member name of GPS
        private static Lazy<string> gpsMemberName;

        static ExpressionResult()
        {
            // Lazy defers the reflection lookup until the first GPS check, then reuses the
            // resolved member name.
            gpsMemberName = new Lazy<string>(() => StaticReflection.GetMemberName<IProxyWithGps>(x => x.Gps));
            FillIgnoreItems();
        }

        /// <summary>
        /// Returns the label or value of an indexed text annotation when the first level is one.
        /// Both the label and value paths share this, so the same entry supplies both.
        /// </summary>
        private static string  FindIndexedDataIfAvailable(List<FieldExpressionLevel> levels, bool label)
        {
            var level1 = levels.FirstOrDefault();
            if (level1 != null && level1.IsIndexed)
            {
                if (level1.Variable.Contains(StaticReflection.GetMemberName<IR>(x => x.TextAnnotations)))
                {
                    if (!string.IsNullOrWhiteSpace(level1.IndexText))
                    {
                        if (label)
                        {
                            return level1.IndexTitle;
                        }
                        else
                        {
                            // The match on TextIndex ignores case. With no match the value is an
                            // empty string, so a missing annotation prints blank instead of
                            // falling back to the level chain.
                            foreach (var entry in level1.Entries.OfType<TextAnnotation>())
                            {
                                var index = level1.IndexText;
                                if (string.Equals(index, entry.TextIndex, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    return entry.Value;
                                }

                            }

                            return string.Empty;
                        }
                    }
                    else
                    {
                        // Used when the index text is blank. IndexedOrder of -1 means no position
                        // was given, so the whole branch is skipped and the method returns null. A
                        // non-negative order is used as a direct list index only when it is below
                        // Entries.Count; otherwise the branch is skipped too.
                        if (level1.IndexedOrder > -1 && level1.IndexedOrder < level1.Entries.Count && level1.Entries[level1.IndexedOrder] != null)
                        {
                            var entry = level1.Entries[level1.IndexedOrder] as TextAnnotation;
                            if (entry != null)
                            {
                                if (!label)
                                {
                                    return entry.Value;
                                }

                                return entry.Name;
                            }

                            // A non-null entry that is not a TextAnnotation yields an empty string
                            // rather than null, so the callers stop here and do not fall back to
                            // the level chain.
                            return string.Empty;
                        }
                    }

                }
            }

            // Null, unlike an empty string, tells the callers to build the text from the levels
            // instead.
            return null;
        }

        /// <summary>
        /// Auto retrieves the label and value for the field
        /// </summary>
        /// <param name="levels">The levels of expression (derived from FieldSelector) and converted</param>
        /// <returns>Preferred text</returns>
        public static string AutoGetFieldLabelText(List<FieldExpressionLevel> levels)
        {
            var indexedData = FindIndexedDataIfAvailable(levels, true);

            if (indexedData != null)
            {
                return indexedData;
            }

            bool isPluralFound = false;
            bool isIgnoreLabel = false;
            
            StringBuilder result = new StringBuilder();
            for (var i = 0; i < levels.Count; i++)
            {
               var labelFragment = string.Empty;
                if (levels[i].IsEnumerable && levels[i].PropertyInfo != null)
                {
                    // PropertyInfo can be null for text annotations
                    // Try and display the level as "Annotations" - plural label
                    var pluralLabel =
                        levels[i].PropertyInfo.GetCustomAttributes(true)
                            .Where(x => x is LabelAttribute).FirstOrDefault() as LabelAttribute;

                    // Only use the plural if this is the last observed entries and not an index
                    if (pluralLabel != null && levels[i].Entries.Count == 0 && !levels[i].IsIndexed)
                    {
                        // Developer can override the default label
                        labelFragment = pluralLabel.PluralLabel;
                        isPluralFound = true;
                    }
                }

                // The ignore list matches on PropertyInfo identity. Once a level matches,
                // isIgnoreLabel stays true, so that level and every later level add no label text
                // and no separating space.
                if (ignoreLabels.Any(x => x.Property == levels[i].PropertyInfo))
                {
                    // Log approximate temperature, value, etc
                    isIgnoreLabel = true;
                }

                if (!isIgnoreLabel)
                {
                    if (string.IsNullOrWhiteSpace(labelFragment))
                    {
                        // Set label
                        labelFragment = levels[i].Label;
                    }

                    result.Append(labelFragment);
                }

                // A plural label ends the label at this level, so names of the entries below it
                // are never appended. The break comes after the append, so the plural text itself
                // is kept.
                if (isPluralFound)
                {
                    // skip across entries
                    break;
                }

                // A space is added only between levels. For three levels labelled "Area", "Spot"
                // and "Name" this gives "Area Spot Name" with no trailing space.
                if (!isIgnoreLabel && i < levels.Count - 1)
                {
                    // space across each level
                    result.Append(' ');
                }
            }

            // Retrieve local parameters if present
            result.Append(
                GetLocalParametersText(levels.FirstOrDefault())
                );

            return result.ToString();
        }

        /// <summary>
        /// Gets the local parameters text for all levels marked as local
        /// </summary>
        /// <param name="fieldLevel">The level</param>
        /// <returns>The local parameters text for all levels marked as local</returns>
        private static string GetLocalParametersText(FieldExpressionLevel fieldLevel)
        {
            if (fieldLevel == null)
            {
                return string.Empty;
            }

            return fieldLevel.LocalParametersLabel;
        }

        /// <summary>
        /// Auto retrieves the label and value for the field
        /// </summary>
        /// <param name="levels">The levels of expression (derived from FieldSelector) and converted</param>
        /// <returns>Preferred text</returns>
        public static string AutoGetFieldValueText(List<FieldExpressionLevel> levels)
        {
            var indexedData = FindIndexedDataIfAvailable(levels, false);

            if (indexedData != null)
            {
                return indexedData;
            }

            // The last selector/entry in chain is always value
            return levels.Last().Value;
        }

        /// <summary>
        /// Updates the title and value depending on if it is for label string or value string
        /// </summary>
        /// <param name="isLabel">Whether the expression is for label</param>
        /// <param name="levels">The expression levels</param>
        /// <returns>This</returns>
        public ExpressionResult Update(bool isLabel, List<FieldExpressionLevel> levels)
        {
            var lastLevel = levels.LastOrDefault();

            if (!isLabel)
            {
                // Is it gps?
                if (lastLevel != null && lastLevel.Context != null && string.Equals(lastLevel.Variable, gpsMemberName.Value))
                {
                    var gpsProxy = lastLevel.Context as IProxyWithGps;
                    if (gpsProxy != null)
                    {
                        this.IsHyperlink = true;
                        // The title keeps the readable GPS value while Value holds the map URL.
                        // Here z=17 sets the zoom and t=k selects the satellite view.
                        this.Title = lastLevel.Value;
                        this.Value = "http://maps.google.com/?q=" +
                                     Uri.EscapeUriString(gpsProxy.GpsForSearch) + "&z=17&t=k";

                        return this;
                    }
                }
            }

            // Label text may include local parameters and plural labels, while value text falls
            // back to the last level's Value.
            string text = isLabel ? AutoGetFieldLabelText(levels) : AutoGetFieldValueText(levels);

            // Both Title and Value get the same text, so the result is never a hyperlink on this
            // path unless IsHyperlink was already set.
            return Update(text);
        }

        /// <summary>
        /// Fill the ignore labels
        /// </summary>
        private static void FillIgnoreItems()
        {
            // Since the label will actually include the string value, do not duplicate the label
            ignoreLabels.Add(new IgnoreItem {Property = typeof(Spot).GetProperty(StaticReflection.GetMemberName<Spot>(x => x.Temperature))});
            // These value properties already carry the reading in the printed text, so their
            // labels are left out to avoid repeating it.
            ignoreLabels.Add(new IgnoreItem { Property = typeof(Delta).GetProperty(StaticReflection.GetMemberName<Delta>(x => x.Value)) });
            ignoreLabels.Add(new IgnoreItem { Property = typeof(SensorReading).GetProperty(StaticReflection.GetMemberName<SensorReading>(x => x.Value)) });
            ignoreLabels.Add(new IgnoreItem { Property = typeof(SensorReading).GetProperty(StaticReflection.GetMemberName<SensorReading>(x => x.ValueWithUnit)) });
        }
    }

    /// <summary>
    /// Ignores item to not add to the label
    /// </summary>
    internal class IgnoreItem
    {
        /// <summary>
        /// Gets or sets the property being ignored as a label
        /// </summary>
        public PropertyInfo Property { get; set; }
    }
}
