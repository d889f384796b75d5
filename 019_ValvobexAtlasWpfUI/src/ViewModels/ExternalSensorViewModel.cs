#region

using System;
using System.Globalization;
using Valvobex.Atlas.Image.Sensors;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Helpers;

#endregion

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Wraps one external sensor reading for display; call Update after the SensorData changes to
    /// refresh the bound properties.
    /// </summary>
    public class ExternalSensorViewModel : Observable
    {
        private SensorData _sensorData;

        #region constructors

        /// <summary>
        /// Create new instance of ExternalSensorViewModel.
        /// </summary>
        /// <param name="sensorData">The sensor data.</param>
        public ExternalSensorViewModel(SensorData sensorData)
        {
            _sensorData = sensorData;
            Update();
        }

        #endregion

        #region public properties

        private bool _show = true;


        /// <summary>
        /// Always raises a change notification, even when the value is unchanged.
        /// </summary>
        public bool Show
        {
            get => _show;
            set
            {
                _show = value;
                OnPropertyChanged("Show");
            }
        }

        private string _name;

        /// <summary>
        /// Gets the sensor name.
        /// </summary>
        public string Name
        {
            get => _name;
            private set
            {
                if(value == _name) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _label;

        /// <summary>
        /// Gets the name of the sensor label. An example of label is 1 or 2 used to identify sensors in a thermal camera that can handle more then one sensor simultaneously.
        /// </summary>
        public string Label
        {
            get => _label;
            private set
            {
                if(value == _label) return;
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        private TimeSpan _time;

        /// <summary>
        /// Gets the sensor time.
        /// </summary>
        public TimeSpan Time
        {
            get => _time;
            private set
            {
                if(value == _time) return;
                _time = value;
                OnPropertyChanged("Time");
            }
        }

        private string _value;

        /// <summary>
        /// Gets the sensor value.
        /// </summary>
        public string Value
        {
            get => _value;
            private set
            {
                if(value == _value) return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        #endregion

        #region public functions

        public void Update()
        {
            var newDataValue = 0.0;
            var newValue = _sensorData.Value;
            // Numeric values are reformatted with the sensor precision; text that does not parse
            // under invariant culture is shown as is.
            if (double.TryParse(_sensorData.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out newDataValue))
            {
                newValue = MeasurementValueFormatter.FormatValue(newDataValue, _sensorData.Precision, true);
            }

            Label = _sensorData.Label;
            Time = _sensorData.Time;
            Name = _sensorData.Name;
            // The unit is always appended after a space, e.g. "21.5 °C", or the raw text plus unit
            // when parsing failed.
            Value = string.Format("{0} {1}", newValue, _sensorData.OutputUnit);
        }

        #endregion
    }
}
