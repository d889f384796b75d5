/*
 * Presents a humidity alarm either bound to an image alarm or, before that, as loose values. While
 * an alarm is held, the humidity and temperature properties read and write it directly. Without an
 * alarm, setters store into nullable fields and getters fall back to those or to 0. AttachTo
 * creates the alarm on a thermal image from the stored values, and DetachFrom removes it. Every
 * change notifies both the property and CalculatedLimit, updates the resulting isotherm and raises
 * the changed event.
 */
using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Alarms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    ///  Logic to handle the humidity alarm view for a given image
    /// </summary>
    public class HumidityAlarmViewModel : AlarmViewModel
    {
        private HumidityAlarm _alarm;
        /// <summary>
        /// Used only while no alarm is attached; AttachTo takes them as starting values.
        /// </summary>
        private double? _relativeHumidityLimit;
        private double? _relativeHumidity;
        private double? _atmosphericTemperature;

        /// <summary>
        /// Initializes a new instance of the <see cref="HumidityAlarmViewModel"/> class.
        /// </summary>
        /// <param name="alarm">
        /// The alarm.
        /// </param>
        public HumidityAlarmViewModel(HumidityAlarm alarm)
        {
            _alarm = alarm;
            // A null alarm throws NullReferenceException here because its Isotherm is read at
            // once.
            SilentSetResultingIsotherm(ViewModelFactory.GetIsothermViewModel(_alarm.Isotherm));
        }

        public override void Release()
        {
            base.Release();
            // Afterwards the getters fall back to the stored fields or 0, and CalculatedLimit
            // returns 0.
            _alarm = null;
        }

        public HumidityAlarmViewModel()
        {
        }

        /// <summary>
        /// Returns calculated limit.
        /// </summary>
        public double CalculatedLimit
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.Isotherm.GetBelowValue();
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        public double RelativeHumidityLimit
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.RelativeHumidityAlarmLevel;
                }
                if (_relativeHumidityLimit.HasValue)
                {
                    return _relativeHumidityLimit.Value;
                }
                return 0;
            }
            set
            {
                // The comparison goes through the getter, so it uses the alarm's value when
                // attached; a change from 0.8 to 0.8005 is under 0.001 and raises nothing.
                if (Math.Abs(value - RelativeHumidityLimit) < 0.001)
                {
                    return;
                }
                if (_alarm == null)
                {
                    _relativeHumidityLimit = value;
                }
                else
                {
                    _alarm.RelativeHumidityAlarmLevel = value;
                }
                OnPropertyChanged(() => RelativeHumidityLimit);
                OnPropertyChanged(() => CalculatedLimit);
                UpdateResultingIsothermValue();
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// The relative humidity.
        /// </summary>
        public double RelativeHumidity
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.RelativeAirHumidity;
                }
                if (_relativeHumidity.HasValue)
                {
                    return _relativeHumidity.Value;
                }
                return 0;
            }
            set
            {
                if (Math.Abs(value - RelativeHumidity) < 0.001)
                {
                    return;
                }
                if (_alarm == null)
                {
                    _relativeHumidity = value;
                }
                else
                {
                    _alarm.RelativeAirHumidity = value;
                }
                OnPropertyChanged(() => RelativeHumidity);
                OnPropertyChanged(() => CalculatedLimit);
                UpdateResultingIsothermValue();
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// The atmospheric temperature.
        /// </summary>
        public double AtmosphericTemperature
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.AtmosphericTemperature;
                }
                if (_atmosphericTemperature.HasValue)
                {
                    return _atmosphericTemperature.Value;
                }
                return 0;
            }
            set
            {
                // The temperature tolerance is wider: going from 20.0 to 20.05 is ignored, while
                // 20.1 is applied.
                if (Math.Abs(value - AtmosphericTemperature) < 0.09)
                {
                    return;
                }
                if (_alarm == null)
                {
                    _atmosphericTemperature = value;
                }
                else
                {
                    _alarm.AtmosphericTemperature = value;
                }
                OnPropertyChanged(() => AtmosphericTemperature);
                OnPropertyChanged(() => CalculatedLimit);
                UpdateResultingIsothermValue();
                RaiseChangedEvent();
            }
        }

        internal override void ForceUpdate()
        {
            if (_alarm != null)
            {
                //force alarm update
                _alarm.AtmosphericTemperature = _alarm.AtmosphericTemperature;
            }
        }

        internal override void AttachTo(ThermalImage image)
        {
            // Stored values take precedence; otherwise the image's thermal parameters supply
            // temperature and humidity, and the limit defaults to 0.8.
            double atmosphericTemperature = _atmosphericTemperature.HasValue ? _atmosphericTemperature.Value : image.ThermalParameters.AtmosphericTemperature;
            double relativeHumidity = _relativeHumidity.HasValue ? _relativeHumidity.Value : image.ThermalParameters.RelativeHumidity;
            double relativeHumidityLimit = _relativeHumidityLimit.HasValue ? _relativeHumidityLimit.Value : 0.8;

            // A new GUID string is passed on each call, so attaching again creates a separate
            // alarm instead of reusing an earlier one.
            _alarm = image.Alarms.AddHumidityAlarms(Guid.NewGuid().ToString(), atmosphericTemperature, relativeHumidity, relativeHumidityLimit);

            SilentSetResultingIsotherm(ViewModelFactory.GetIsothermViewModel(_alarm.Isotherm));
        }

        internal override void DetachFrom(ThermalImage image)
        {
            try
            {
                // If Remove throws, the exception is swallowed and _alarm stays set, since the
                // reset follows the call; the alarm's values are not copied back into the nullable
                // fields.
                image.Alarms.Remove(_alarm);
                _alarm = null;
            }
            catch (Exception)
            {
            }
        }

        internal override Alarm GetAlarm()
        {
            return _alarm;
        }
    }
}
