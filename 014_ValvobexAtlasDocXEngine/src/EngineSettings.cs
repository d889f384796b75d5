/*
 * Holds report-engine options with change notification: each observable property's setter returns
 * early when the value is unchanged and otherwise raises OnPropertyChanged through the Observable
 * base. Temperature and distance units are resolved lazily from the current culture on first read
 * and then cached in nullable fields until set explicitly. The remaining flags are plain
 * properties without notification, and Default lazily creates one shared instance that every
 * caller reading it sees.
 */
using System.Globalization;

using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine
{

    public class EngineSettings : Observable
    {
        private TemperatureUnit? temperatureUnit;

        private DistanceUnit? distanceUnit;

        public TemperatureUnit TemperatureUnit
        {
            get
            {
                // The culture is consulted only while the field is empty, so once a value is
                // cached, later culture changes have no effect. For example en-US upper-cases to
                // EN-US, contains US and yields Fahrenheit, while de-DE yields Celsius.
                if (temperatureUnit == null || !temperatureUnit.HasValue)
                {
                    var cultureName = System.Globalization.CultureInfo.CurrentCulture.Name.ToUpper();
                    if (cultureName.Contains("US") )
                        temperatureUnit = TemperatureUnit.Fahrenheit;
                    else
                        temperatureUnit = TemperatureUnit.Celsius;
                }

                return temperatureUnit.Value;
            }
            set
            {
                // While the field is still empty this comparison fails, so the first assignment
                // always notifies, even when it equals the culture default.
                if (temperatureUnit != null && temperatureUnit.HasValue && temperatureUnit.Value == value)
                {
                    return;
                }

                temperatureUnit = value;

                OnPropertyChanged(() => TemperatureUnit);
            }
        }

        public DistanceUnit DistanceUnit
        {
            get
            {
                // Same culture rule as TemperatureUnit: a culture name containing US gives Feet
                // and anything else gives Meter, cached after the first read.
                if (distanceUnit == null || !distanceUnit.HasValue)
                {
                    var cultureName = System.Globalization.CultureInfo.CurrentCulture.Name.ToUpper();
                    if (cultureName.Contains("US"))
                        distanceUnit = DistanceUnit.Feet;
                    else
                        distanceUnit = DistanceUnit.Meter;
                }
                return distanceUnit.Value;
            }
            set
            {
                if (distanceUnit != null && distanceUnit.HasValue && distanceUnit.Value == value) return;
                distanceUnit = value;
                OnPropertyChanged(() => DistanceUnit);
            }
        }

        private bool isScaleEnabled = true;

        public bool IsScaleEnabled
        {
            get { return isScaleEnabled; }
            set
            {

                // Skipping equal values avoids raising PropertyChanged when nothing changed;
                // PreferTemplateUnits, MaxImageSize and MaxThumbSize follow the same pattern.
                if ((isScaleEnabled) == value)
                {
                    return;
                }

                isScaleEnabled = value;
                OnPropertyChanged(() => IsScaleEnabled);
            }
        }

        private bool preferTemplateUnits = true;

        public bool PreferTemplateUnits
        {
            get { return preferTemplateUnits; }
            set
            {

                if ((preferTemplateUnits) == value)
                {
                    return;
                }

                preferTemplateUnits = value;
                OnPropertyChanged(() => PreferTemplateUnits);
            }
        }

        /// <summary>
        /// Image maximum size in pixels
        /// </summary>
        private int maxImageSize = 640;

        public int MaxImageSize
        {
            get { return maxImageSize; }
            set
            {

                if ((maxImageSize) == value)
                {
                    return;
                }

                maxImageSize = value;
                OnPropertyChanged(() => MaxImageSize);
            }
        }


        /// <summary>
        /// Thumbnail maximum size in pixels
        /// </summary>
        private int maxThumbSize = 96;

        public int MaxThumbSize
        {
            get { return maxThumbSize; }
            set
            {

                if ((maxThumbSize) == value)
                {
                    return;
                }

                maxThumbSize = value;
                OnPropertyChanged(() => MaxThumbSize);
            }
        }

        /// <summary>
        /// DocXReportTargetEngine needs to extract some family data from the template(OLE Object) 
        /// </summary>
        public bool UseExternalExtracting { get; set; }

        private bool isDemo = true;

        public bool IsDemo
        {
            get { return isDemo; }
            set { isDemo = value; }
        }

        public bool UseOneBasedIndexing { get; set; }

        private static EngineSettings _default;
        /// <summary>
        /// Created on first access and reused afterwards, so changes made through Default are seen
        /// by every caller that reads Default.
        /// </summary>
        public static EngineSettings Default
        {
            get { return _default ?? (_default = new EngineSettings()); }
        }

        /// <summary>
        /// Optional: Enables the camera overlay placeholders
        /// </summary>
        public bool UseCameraOverlay { get; set; }

        /// <summary>
        /// Remove the unneeded pictures entries from the final document.
        /// </summary>
        public bool RemoveUnusedEntries { get; set; }
    }
}
