/*
 * Holds one chart line's color, as a packed ARGB integer, and its reverse flag, with setters that
 * notify only on real changes. Serialize writes the two as key=value pairs joined by '?', and
 * Deserialize reads such text into a fresh instance; ProfileChartSettings nests this text inside
 * its own, separated by '%'.
 */
using System;
using System.Drawing;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// The settings for a line in our chart/graph
    /// </summary>
    public class ProfileLineSettings : Observable
    {

        private bool reverse;

        /// <summary>
        /// Reverse the line series
        /// </summary>
        public bool Reverse
        {
            get
            {
                return reverse;
            }
            set
            {
                if (reverse == value)
                {
                    return;
                }

                reverse = value;
                OnPropertyChanged(() => Reverse);
            }
        }

        /// <summary>
        /// New lines default to LightGray; a deserialized line keeps this color when its text has
        /// no parsable color pair.
        /// </summary>
        private int color = System.Drawing.Color.LightGray.ToArgb();

        /// <summary>
        /// The color
        /// </summary>
        public int Color
        {
            get { return color; }

            set
            {
                if (color == value)
                {
                    return;
                }

                color = value;
                OnPropertyChanged(() => Color);
            }

        }

        /// <summary>
        /// The color
        /// </summary>
        internal System.Drawing.Color DrawingColor
        {
            // Rebuilds a System.Drawing.Color from the stored int; Color.FromArgb(int) reads the
            // alpha byte too, so a value from ToArgb round-trips.
            get
            {
                return System.Drawing.Color.FromArgb(color);
            }
        }

        #region Serialization and Deserialization


        /// <summary>
        /// Serialize this object as a string
        /// </summary>
        public string Serialize()
        {
            
            // Two key=value pairs joined by '?', the color as its signed ARGB integer and the flag
            // as True or False; none of these characters is '%', ':' or '+', which the chart-level
            // text uses.
            const string format = "{0}={1}";
            var segments = new[]
                {
                    string.Format(format, PropertyHelper.GetPropertyName(() => Color), Color),
                    string.Format(format, PropertyHelper.GetPropertyName(() => Reverse), Reverse)
                };
            var resultString = string.Join("?", segments);
           
            return resultString;
        }

        private void ApplyDeserialize(string text)
        {
            string[] items = text.Split('?');
            foreach (var line in items)
            {
                var segs = line.Split('=');
                if (segs.Length >= 2)
                {
                    // Only the key is trimmed; segs[1] goes to TryParse as is, and both int and
                    // bool parsing tolerate surrounding whitespace, while an unparsable value
                    // leaves the field unchanged.
                    string key = segs[0].Trim();

                    if (string.Equals(key, PropertyHelper.GetPropertyName(() => Color)))
                    {
                        int temp;
                        if (int.TryParse(segs[1], out temp))
                        {
                            Color = temp;
                        }
                    }
                    else if (string.Equals(key, PropertyHelper.GetPropertyName(() => Reverse)))
                    {
                        bool temp;
                        if (bool.TryParse(segs[1], out temp))
                        {
                            Reverse = temp;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Create a new temperature line series with the specified settings.
        /// </summary>
        public static ProfileLineSettings Deserialize(string text)
        {
            var newSetting = new ProfileLineSettings();
            newSetting.ApplyDeserialize(text);
            return newSetting;
        }
        #endregion

    }


}
