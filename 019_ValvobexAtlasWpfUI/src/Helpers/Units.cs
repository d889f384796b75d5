/*
 * Keeps the chosen temperature and distance units in static state and exposes one shared instance,
 * DataContext, whose localized unit strings follow those choices. Setting a unit stores it and,
 * through the static OnPropertyChanged, raises PropertyChanged on the shared instance for the unit
 * and its matching string, so bindings to DataContext can refresh both.
 */
using System;
using System.ComponentModel;
using Valvobex.Atlas.Wpf.Common;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    public class Units : Valvobex.Atlas.Wpf.Common.Mvvm.Observable, INotifyPropertyChanged
    {
        #region Enums

        public enum Temperature { Kelvin, Celsius, Fahrenheit, Signal, ObjectSignal, Radiance, Unknown }
        public enum Distance { Metric, UsCustomary, Imperial }



        #endregion

        #region Units

        private readonly LocText _temperatureString = new LocText();
        private readonly LocText _unitMeter = new LocText("UNIT_METER_SHORT");
        private readonly LocText _unitFeet = new LocText("UNIT_FEET_SHORT");


    
        public string TemperatureString
        {
            get
            {
                try
                {
                    // The lookup key is built from the enum name in upper case, e.g. Celsius gives
                    // UNIT_CELSIUS, and the single LocText is re-keyed on every read. An
                    // ArgumentException from re-keying or lookup yields an empty string.
                    _temperatureString.Key = "UNIT_" + TemperatureUnit.ToString().ToUpper();
                    return _temperatureString.GetLocalizedObject();
                }
                catch (ArgumentException)
                {
                    return String.Empty;
                }
            }
        }
        public string DistanceString
        {
            get
            {
                switch (DistanceUnit)
                {
                    // UsCustomary and Imperial share the feet label; only Metric uses meters.
                    case Distance.Metric: return _unitMeter.GetLocalizedObject();
                    case Distance.UsCustomary:
                    case Distance.Imperial: return _unitFeet.GetLocalizedObject();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion

        #region UnitsStringResources
        private static Units _instance;
        private static Nullable<Temperature> _temperatureUnit;
        private static Nullable<Distance> _distanceUnit;
        public static Units DataContext
        {
            get { return _instance ?? (_instance = new Units()); }
        }

        private Units()
        {
        }

        /// <summary>
        /// Reads as Celsius while nothing has been set; the setter notifies for both
        /// TemperatureUnit and TemperatureString because the string is derived from the unit.
        /// </summary>
        public static Temperature TemperatureUnit
        {
            get
            {
                try
                {
                    return _temperatureUnit.HasValue ? _temperatureUnit.Value : Temperature.Celsius;
                }
                catch (Exception)
                {
                    return GetLocalDefaultTemperatureUnit();
                }
            }
            set
            {
                _temperatureUnit = value;
                OnPropertyChanged("TemperatureUnit");
                OnPropertyChanged("TemperatureString");
            }
        }

        private static Temperature GetLocalDefaultTemperatureUnit()
        {
            // Compares the culture name exactly, so only en-US maps to Fahrenheit.
            if (System.Globalization.CultureInfo.CurrentCulture.Name == "en-US")
                return Temperature.Fahrenheit;
            return Temperature.Celsius;        // metric
        }
        private static Distance GetLocalDefaultDistanceUnit()
        {
            if (System.Globalization.CultureInfo.CurrentCulture.Name == "en-US")
                return Distance.UsCustomary;
            return Distance.Metric;        // metric
        }
        public static Distance DistanceUnit
        {
            get
            {
                try
                {
                    // Unset reads as Metric whatever the current culture; the setter notifies
                    // DistanceUnit and DistanceString together.
                    return _distanceUnit.HasValue ? _distanceUnit.Value : Distance.Metric;
                }
                catch (Exception)
                {
                    return GetLocalDefaultDistanceUnit();
                }        
            }
            set
            {
                _distanceUnit = value;
                OnPropertyChanged("DistanceUnit");
                OnPropertyChanged("DistanceString");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Static so the static setters can notify; it creates the shared instance if DataContext
        /// was never read, then raises that instance's PropertyChanged when it has handlers.
        /// </summary>
        public static void OnPropertyChanged(string propertyName)
        {
            if (_instance == null)
                _instance = new Units();
            if (_instance.PropertyChanged != null)
                _instance.PropertyChanged(_instance, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
