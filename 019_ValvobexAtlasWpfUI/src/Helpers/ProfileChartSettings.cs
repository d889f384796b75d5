/*
 * Holds the options a profile chart is drawn with: visible elements, the scale choice with its
 * fixed limits, four ARGB colors and per-line settings, each setter notifying only on a real
 * change. Serialize flattens them into Key:Value segments joined by '+', with the lines nested as
 * their own text joined by '%', and Deserialize parses that back through the setters onto a fresh
 * instance. EditorMode stashes the colors and visibility flags in copy fields and forces fixed
 * editor values; Revert restores the stash, so it belongs after EditorMode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// All of the chart background and foreground colors, visible items, etc...
    /// </summary>
    public class ProfileChartSettings : Observable
    {
        #region Default Settings - Generator
        /// <summary>
        /// Creates a settings with the all of the default settings applied.
        /// </summary>
        public static ProfileChartSettings CreateDefault()
        {
            // The Lines entries use a collection initializer, which reads the Lines getter and
            // calls Add on it; this relies on the getter creating the collection lazily, since no
            // setter runs here.
            var settings = new ProfileChartSettings()
                {
                    Lines = {
                        new ProfileLineSettings()
                            {
                                // Color.FromArgb with three components gives a fully opaque color,
                                // and ToArgb packs it into the int form that every color property
                                // here stores and serializes.
                                Color = Color.FromArgb(197, 76, 156).ToArgb()
                            },
                        new ProfileLineSettings()
                            {
                                Color = Color.FromArgb(74, 184, 72).ToArgb()
                            },
                        new ProfileLineSettings()
                            {
                                Color = Color.FromArgb(247, 147, 35).ToArgb()
                            }
                    }

                };
            
            // All other settings keep their field initializer values, so only the three lines
            // differ from a plain new instance.
            return settings;
        }
        #endregion

        #region Visible items
        /// <summary>
        /// All six visibility flags start true, so a new or deserialized instance shows every
        /// element unless the text turns one off.
        /// </summary>
        private bool gridOn = true;

        /// <summary>
        /// Should the grid be drawn
        /// </summary>
        public bool GridOn
        {
            get { return gridOn; }
            set
            {
                // Returning before the assignment keeps PropertyChanged from firing when the same
                // value is written again; every setter in the class follows this pattern.
                if (gridOn == value)
                {
                    return;
                }
                gridOn = value;
                OnPropertyChanged(() => GridOn);
            }
        }

        private bool legendOn = true;

        /// <summary>
        /// Should the legend be drawn
        /// </summary>
        public bool LegendOn
        {
            get { return legendOn; }
            set
            {
                if (legendOn == value)
                {
                    return;
                }
                legendOn = value;
                OnPropertyChanged(() => LegendOn);
            }
        }

        private bool labelOn = true;

        /// <summary>
        /// Should the line graph values labels be drawn
        /// </summary>
        public bool LabelOn
        {
            get { return labelOn; }
            set
            {
                if (labelOn == value)
                {
                    return;
                }
                labelOn = value;
                OnPropertyChanged(() => LabelOn);
            }
        }

        private bool minOn = true;

        /// <summary>
        /// Should the min line be drawn
        /// </summary>
        public bool MinOn
        {
            get { return minOn; }
            set
            {
                if (minOn == value)
                {
                    return;
                }
                minOn = value;
                OnPropertyChanged(() => MinOn);
            }
        }

        private bool maxOn = true;

        /// <summary>
        /// Chould the max line be drawn
        /// </summary>
        public bool MaxOn
        {
            get { return maxOn; }
            set
            {
                if (maxOn == value)
                {
                    return;
                }
                maxOn = value;
                OnPropertyChanged(() => MaxOn);
            }
        }

        private bool avgOn = true;

        /// <summary>
        /// Should the average line be drawn
        /// </summary>
        public bool AvgOn
        {
            get { return avgOn; }
            set
            {
                if (avgOn == value)
                {
                    return;
                }
                avgOn = value;
                OnPropertyChanged(() => AvgOn);
            }
        }

        #endregion

        #region Scale Settings


        /// <summary>
        /// Serialized as its underlying integer and read back with a plain cast, so the stored
        /// number must match the enum member's value.
        /// </summary>
        private ProfileScaleOptions scale = ProfileScaleOptions.IRScale;
        /// <summary>
        /// The scale option
        /// </summary>
        public ProfileScaleOptions Scale
        {
            get { return scale; }
            set
            {
                if (scale == value)
                {
                    return;
                }
                scale = value;
                OnPropertyChanged(() => Scale);
            }
        }


        /// <summary>
        /// Starts at 50.0 with FixedMin at -5, and both travel through serialization in the
        /// invariant culture.
        /// </summary>
        private double fixedScaleMaxTemp = 50.0;
        /// <summary>
        /// If ProfileOptions.Scale is equal to fixed, the temp max.
        /// </summary>
        public double FixedMax
        {
            get { return fixedScaleMaxTemp; }
            set
            {
                // Changes smaller than 0.01 are dropped, not just left unnotified: setting 50.005
                // while the field holds 50.0 gives an absolute difference of 0.005, so the field
                // stays 50.0.
                if (Math.Abs(fixedScaleMaxTemp - value) < 0.01)
                {
                    return;
                }
                fixedScaleMaxTemp = value;
                OnPropertyChanged(() => FixedMax);
            }
        }

        private double fixedScaleMinTemp = -5;

        /// <summary>
        /// if ProfileOptions.Scale is equal to fixed, the temp min.
        /// </summary>
        public double FixedMin
        {
            get { return fixedScaleMinTemp; }
            set
            {
                // Same 0.01 tolerance as FixedMax: from -5, a write of -5.009 is discarded while
                // -5.02 is stored and announced.
                if (Math.Abs(fixedScaleMinTemp - value) < 0.01)
                {
                    return;
                }
                fixedScaleMinTemp = value;
                OnPropertyChanged(() => FixedMin);
            }
        }

        #endregion

        #region Editor

        /// <summary>
        /// Snapshot fields filled by EditorMode and read by Revert; they cover the four colors and
        /// six flags only, so Scale, FixedMax, FixedMin and Lines are neither stashed nor restored.
        /// Until EditorMode runs they hold zero and false.
        /// </summary>
        private int chartBackColorCopy;
        private int chartTextColorCopy;
        private int gridBackColorCopy;
        private int gridAxesColorCopy;
        private bool gridOnCopy;
        private bool legendOnCopy;
        private bool labelOnCopy;
        private bool minOnCopy;
        private bool maxOnCopy;
        private bool avgOnCopy;
        

        /// <summary>
        /// Prepare Editor with temporary settings
        /// </summary>
        public ProfileChartSettings EditorMode()
        {


            // Snapshot first: the assignments below overwrite the same fields, so taking the copy
            // after them would lose the user's values.
            chartBackColorCopy = chartBackColor;
            chartTextColorCopy = chartTextColor;
            gridBackColorCopy = gridBackColor;
            gridAxesColorCopy = gridAxesColor;

            gridOnCopy = gridOn;
            legendOnCopy = legendOn;
            labelOnCopy = labelOn;
            minOnCopy = minOn;
            maxOnCopy = maxOn;
            avgOnCopy = avgOn;

            // Writes go straight to the backing fields rather than the properties, so no
            // PropertyChanged is raised for these changes; a listener sees them only by reading
            // the properties again.
            chartBackColor = System.Drawing.Color.White.ToArgb();
            chartTextColor = System.Drawing.Color.Black.ToArgb();
            gridBackColor = System.Drawing.Color.White.ToArgb();
            gridAxesColor = System.Drawing.Color.LightGray.ToArgb();
            gridOn = true;
            legendOn = true;
            labelOn = true;
            minOn = true;
            maxOn = true;
            avgOn = true;
            // Returns the same instance, not a copy, so the call can be chained with further use
            // of the settings.
            return this;
        }

        /// <summary>
        /// Revert to original settings
        /// </summary>
        public ProfileChartSettings Revert()
        {
            // Restores from the snapshot, again by field and without notification; called without
            // an earlier EditorMode it writes zero into the colors and false into every flag.
            chartBackColor = chartBackColorCopy;
            chartTextColor = chartTextColorCopy;
            gridBackColor = gridBackColorCopy;
            gridAxesColor = gridAxesColorCopy;

            gridOn = gridOnCopy;
            legendOn = legendOnCopy;
            labelOn = labelOnCopy;
            minOn = minOnCopy;
            maxOn = maxOnCopy;
            avgOn = avgOnCopy;
            return this;
        }
        #endregion

        #region Colors

        /// <summary>
        /// Colors are stored as ToArgb integers; White packs to -1 because its alpha byte sets the
        /// sign bit, so negative values are normal here and in the serialized text.
        /// </summary>
        private int  chartBackColor = System.Drawing.Color.White.ToArgb();

        /// <summary>
        /// The background color of the window chart
        /// </summary>
        public int ChartBackColor
        {
            get { return chartBackColor; }
            set
            {
                if (chartBackColor == value)
                {
                    return;
                }

                chartBackColor = value;
                OnPropertyChanged(() => ChartBackColor);
            }
        }

        private int chartTextColor = System.Drawing.Color.Black.ToArgb();

        /// <summary>
        /// The text color of the chart window.
        /// </summary>
        public int ChartTextColor
        {
            get { return chartTextColor; }
            set
            {
                if (chartTextColor == value)
                {
                    return;
                }
                chartTextColor = value;
                OnPropertyChanged(() => ChartTextColor);
            }
        }

        private int gridBackColor = System.Drawing.Color.White.ToArgb();

        /// <summary>
        /// The background color of the grid compoment.
        /// </summary>
        public int GridBackColor
        {
            get { return gridBackColor; }
            set
            {
                if (gridBackColor == value)
                {
                    return;
                }
                gridBackColor = value;
                OnPropertyChanged(() => GridBackColor);
            }
        }


        private int gridAxesColor = System.Drawing.Color.LightGray.ToArgb();

        /// <summary>
        /// The axes color of the grid component.
        /// </summary>
        public int GridAxesColor
        {
            get { return gridAxesColor; }
            set
            {
                if (gridAxesColor == value)
                {
                    return;
                }
                gridAxesColor = value;
                OnPropertyChanged(() => GridAxesColor);
            }
        }

        #endregion

        #region Line data series

        /// <summary>
        /// Left null until first read; the getter then creates an empty collection, which is what a
        /// fresh instance without a Lines segment ends up with.
        /// </summary>
        private ObservableCollection<ProfileLineSettings> lines;

        /// <summary>
        /// The different lines.
        /// </summary>
        public ObservableCollection<ProfileLineSettings> Lines
        {
            get { return lines ?? (lines = new ObservableCollection<ProfileLineSettings>()); }
            set
            {
                // Compared by reference, so assigning a different collection with equal contents
                // still notifies, while adding or removing items raises the collection's own
                // CollectionChanged and not this property.
                if (lines == value)
                {
                    return;
                }
                lines = value;
                OnPropertyChanged(() => this.Lines);
            }
        }

        #endregion

        #region Serialization and Deserialization

        /// <summary>
        /// Serialize these settings as a string
        /// </summary>
        public string Serialize()
        {
            // The key is whatever PropertyHelper.GetPropertyName returns for the property, and
            // ApplyDeserialize compares against the same call, so writer and reader stay in step.
            const string format = "{0}:{1}";
            // Only FixedMax and FixedMin pass InvariantCulture, which always writes '.' as the
            // decimal separator, matching the invariant parse in ApplyDeserialize; bools format as
            // True or False and Scale as its integer.
            var segments = new[]
                {
                    string.Format(format, PropertyHelper.GetPropertyName(() => GridOn), GridOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => LegendOn), LegendOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => LabelOn), LabelOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => MinOn), MinOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => MaxOn), MaxOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => AvgOn), AvgOn),
                    string.Format(format, PropertyHelper.GetPropertyName(() => Scale), (int)Scale),
                    string.Format(CultureInfo.InvariantCulture, format, PropertyHelper.GetPropertyName(() => FixedMax), FixedMax),
                    string.Format(CultureInfo.InvariantCulture, format, PropertyHelper.GetPropertyName(() => FixedMin), FixedMin),
                    string.Format(format, PropertyHelper.GetPropertyName(() => ChartBackColor), ChartBackColor),
                    string.Format(format, PropertyHelper.GetPropertyName(() => ChartTextColor), ChartTextColor),
                    string.Format(format, PropertyHelper.GetPropertyName(() => GridBackColor), GridBackColor),
                    string.Format(format, PropertyHelper.GetPropertyName(() => GridAxesColor), GridAxesColor),
                    string.Format(format, PropertyHelper.GetPropertyName(() => Lines), SerializeLines(Lines.ToList()))
                };

            // '+' separates settings; the nested line text uses only '%', '?' and '=', so neither
            // this join nor the ':' split on load is disturbed by it.
            return string.Join("+", segments);
        }


        /// <summary>
        /// Serialize a list of ProfileLineSettings as a string
        /// </summary>
        public string SerializeLines(List<ProfileLineSettings> lines)
        {
            // Each line serializes itself and the results are joined by '%'; an empty list gives
            // an empty string, which ApplyDeserialize later turns into one line with default
            // settings.
            var allLines = lines.Select(x => x.Serialize()).ToArray();
            return string.Join("%", allLines);
        }

        private void ApplyDeserialize(string text)
        {
            // Works on the current instance, so settings absent from the text keep whatever value
            // this object already had; Deserialize calls it on a fresh instance.
            string[] items = text.Split('+');
            foreach (var lineText in items)
            {
                // Splitting on ':' leaves the key in segs[0] and the value in segs[1]; pieces
                // without a ':' are skipped, and anything after a second ':' would be ignored.
                var segs = lineText.Split(':');
                if (segs.Length >= 2)
                {
                    // Key and value are trimmed, so surrounding spaces in the text do not break
                    // matching or parsing.
                    string key = segs[0].Trim();
                    string value = segs[1].Trim();

                    // Keys are compared ordinally and case-sensitively; an unrecognised key
                    // matches no branch and is silently skipped.
                    if (string.Equals(key, PropertyHelper.GetPropertyName(() => GridOn)))
                    {
                        bool temp;
                        // A value that fails to parse is skipped and the current value stays; a
                        // successful parse goes through the setter, so PropertyChanged fires if
                        // the value differs.
                        if (bool.TryParse(value, out temp))
                        {
                            GridOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => LegendOn)))
                    {
                        bool temp;
                        if (bool.TryParse(value, out temp))
                        {
                            LegendOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => LabelOn)))
                    {
                        bool temp;
                        if (bool.TryParse(value, out temp))
                        {
                            LabelOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => MinOn)))
                    {
                        bool temp;
                        if (bool.TryParse(value, out temp))
                        {
                            MinOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => MaxOn)))
                    {
                        bool temp;
                        if (bool.TryParse(value, out temp))
                        {
                            MaxOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => AvgOn)))
                    {
                        bool temp;
                        if (bool.TryParse(value, out temp))
                        {
                            AvgOn = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => Scale)))
                    {
                        int temp;
                        if (int.TryParse(value, out temp))
                        {
                            // The parsed integer is cast without checking that it names a defined
                            // ProfileScaleOptions member.
                            Scale = (ProfileScaleOptions)temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => FixedMax)))
                    {
                        double temp;
                        // NumberStyles.Any with InvariantCulture mirrors the invariant formatting
                        // in Serialize; it also accepts forms such as thousands separators or a
                        // currency symbol.
                        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
                        {
                            FixedMax = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => FixedMin)))
                    {
                        double temp;
                        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
                        {
                            FixedMin = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => ChartBackColor)))
                    {
                        int temp;
                        // int.TryParse uses the current culture and the default integer style, so
                        // the negative ARGB values written by Serialize parse back unchanged.
                        if (int.TryParse(value, out temp))
                        {
                            ChartBackColor = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => ChartTextColor)))
                    {
                        int temp;
                        if (int.TryParse(value, out temp))
                        {
                            ChartTextColor = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => GridBackColor)))
                    {
                        int temp;
                        if (int.TryParse(value, out temp))
                        {
                            GridBackColor = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => GridAxesColor)))
                    {
                        int temp;
                        if (int.TryParse(value, out temp))
                        {
                            GridAxesColor = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => Lines)))
                    {
                        // The nested list is split on '%' and each piece becomes its own
                        // ProfileLineSettings, so the number of saved lines is restored too.
                        var profileLines = new List<ProfileLineSettings>();
                        string[] lines = value.Split('%');

                        foreach (var item in lines)
                        {
                    
                            // Deserialize always returns a new instance here; a malformed piece
                            // just yields a line with the default color and no reverse.
                            profileLines.Add(ProfileLineSettings.Deserialize(item));
                        }

                      // Assigning a new collection replaces the whole list and, because the
                      // reference differs, raises PropertyChanged for Lines; the previous line
                      // objects are no longer held.
                      Lines = new ObservableCollection<ProfileLineSettings>(profileLines);
                        
                    }
                }
            }
        }

        /// <summary>
        /// Read the text provided and create the appropriate configuration.
        /// </summary>
        public static ProfileChartSettings Deserialize(string text)
        {
            // Starts from field initializer defaults, not CreateDefault, so text without a Lines
            // segment produces an empty line collection rather than the three default lines.
            var newConfig = new ProfileChartSettings();
            newConfig.ApplyDeserialize(text);
            return newConfig;
        }

        #endregion

    }
}
