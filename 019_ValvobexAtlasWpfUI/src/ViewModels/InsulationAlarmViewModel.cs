/*
 * Wraps an insulation alarm on a thermal image for editing. While detached it keeps indoor
 * temperature, outdoor temperature and insulation factor in nullable fields. AttachTo creates the
 * alarm on the image from those values or from per-unit defaults, after which every setter writes
 * through to the alarm and refreshes the resulting isotherm view model. Each setter ignores
 * changes below a small tolerance, then raises notices for itself and CalculatedInsulation plus
 * the changed event. DetachFrom removes the alarm again.
 */
using System.Collections.Generic;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class InsulationAlarmViewModel : AlarmViewModel
    {
        public InsulationAlarmViewModel(InsulationAlarm alarm)
        {
            _alarm = alarm;
            // Starts the resulting isotherm view model from whichever isotherm the alarm already
            // carries.
            SilentSetResultingIsotherm(ViewModelFactory.GetIsothermViewModel(_alarm.Isotherm));
        }

        public override void Release()
        {
            base.Release();
            _alarm = null;
        }

        public InsulationAlarmViewModel()
        {
        }

        public double CalculatedInsulation
        {
            get
            {
                if (_alarm != null)
                {
                    // Returns the threshold of an above or below isotherm; an interval isotherm or
                    // a detached view model reads as 0.0.
                    if (_alarm.Isotherm is IsothermAbove)
                        return (_alarm.Isotherm as IsothermAbove).Threshold;

                    if (_alarm.Isotherm is IsothermBelow)
                        return (_alarm.Isotherm as IsothermBelow).Threshold;
                }
                return 0.0;
            }
        }

        public double IndoorTemperature
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.IndoorAirTemperature;
                }
                if (_indoorTemperature.HasValue)
                {
                    return _indoorTemperature.Value;
                }
                return 0.0;
            }
            set
            {
                const double compareEpsilon = 0.1;
                // Compared against the current getter value: at 20.0, setting 20.05 is ignored
                // while 20.2 applies. When detached with nothing stored the getter reads 0.0, so a
                // new value under 0.1 in magnitude is dropped and AttachTo later uses the default.
                if (System.Math.Abs(value - IndoorTemperature) < compareEpsilon)
                    return;
                if (_alarm == null)
                    _indoorTemperature = value;
                else
                {
                    _alarm.IndoorAirTemperature = value;
                    UpdateResultingIsotherm();
                }
                OnPropertyChanged(() => IndoorTemperature);
                // CalculatedInsulation reads the alarm's isotherm threshold, so it is announced
                // with every accepted input change.
                OnPropertyChanged(() => CalculatedInsulation);
                RaiseChangedEvent();
            }
        }

        public double OutdoorTemperature
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.OutdoorAirTemperature;
                }
                if (_outdoorTemperature.HasValue)
                {
                    return _outdoorTemperature.Value;
                }
                return 0.0;
            }
            set
            {
                const double compareEpsilon = 0.1;
                if (System.Math.Abs(value - OutdoorTemperature) < compareEpsilon)
                    return;
                if (_alarm == null)
                    _outdoorTemperature = value;
                else
                {
                    _alarm.OutdoorAirTemperature = value;
                    UpdateResultingIsotherm();
                }
                OnPropertyChanged(() => OutdoorTemperature);
                OnPropertyChanged(() => CalculatedInsulation);
                RaiseChangedEvent();
            }
        }

        public double InsulationFactor
        {
            get
            {
                if (_alarm != null)
                {
                    return _alarm.InsulationFactor;
                }
                if (_insulationFactor.HasValue)
                {
                    return _insulationFactor.Value;
                }
                return 0.0;
            }
            set
            {
                const double compareEpsilon = 0.01;
                if (System.Math.Abs(value - InsulationFactor) < compareEpsilon)
                    return;
                // The tolerance check uses the raw value; zero or negative input is then clamped
                // to double.Epsilon, the smallest positive double, so the stored factor stays
                // above zero. For example, -0.5 is stored as double.Epsilon.
                var insulationFactor = (value < double.Epsilon ? double.Epsilon : value);
                if (_alarm == null)
                    _insulationFactor = insulationFactor;
                else
                {
                    _alarm.InsulationFactor = insulationFactor;
                    UpdateResultingIsotherm();
                }
                OnPropertyChanged(() => InsulationFactor);
                OnPropertyChanged(() => CalculatedInsulation);
                RaiseChangedEvent();
            }
        }

        void UpdateResultingIsotherm()
        {
            // If the alarm's isotherm is now of a different kind than the current view model, a
            // new view model replaces it; otherwise the existing one only refreshes its value.
            if (!IsothermTypesMatch(_alarm.Isotherm, ResultingIsotherm))
            {
                ResultingIsotherm = ViewModelFactory.GetIsothermViewModel(_alarm.Isotherm);
            }
            else
            {
                UpdateResultingIsothermValue();
            }
        }

        /// <summary>
        /// Pairs above with above, below with below and interval with interval; any other pairing,
        /// including a null view model, is false.
        /// </summary>
        static bool IsothermTypesMatch(Isotherm atlasIsotherm, IsothermViewModel2 viewModel)
        {
            if (atlasIsotherm is IsothermAbove && viewModel is AboveIsothermViewModel)
                return true;
            if (atlasIsotherm is IsothermBelow && viewModel is BelowIsothermViewModel)
                return true;
            if (atlasIsotherm is IsothermInterval && viewModel is IntervalIsothermViewModel)
                return true;
            return false;
        }

        internal override void ForceUpdate()
        {
            // Writes the indoor temperature back unchanged so that whatever the alarm's setter
            // recomputes runs again without altering the inputs; does nothing while detached.
            if (_alarm != null)
                _alarm.IndoorAirTemperature = _alarm.IndoorAirTemperature;
        }

        static double GetDefaultIndoorTemperature(TemperatureUnit unit)
        {
            switch (unit)
            {
                case TemperatureUnit.Celsius:
                    return 20.0;
                case TemperatureUnit.Fahrenheit:
                    return 68.0;
                case TemperatureUnit.Kelvin:
                    return 293.0;
                default:
                    // Units outside these three throw; AttachTo calls this only when no indoor
                    // value was stored.
                    throw new System.NotImplementedException();
            }
        }

        static double GetDefaultOutdoorTemperature(TemperatureUnit unit)
        {
            switch (unit)
            {
                case TemperatureUnit.Celsius:
                    return 10.0;
                case TemperatureUnit.Fahrenheit:
                    return 50.0;
                case TemperatureUnit.Kelvin:
                    return 283.0;
                default:
                    throw new System.NotImplementedException();
            }
        }

        internal override void AttachTo(ThermalImage image)
        {
            // Stored values win; otherwise the per-unit defaults apply, for example 20 indoor and
            // 10 outdoor in Celsius, and 0.8 for the factor.
            var indoor = _indoorTemperature.HasValue ? _indoorTemperature.Value : GetDefaultIndoorTemperature(image.TemperatureUnit);
            var outdoor = _outdoorTemperature.HasValue ? _outdoorTemperature.Value : GetDefaultOutdoorTemperature(image.TemperatureUnit);
            var insulation = _insulationFactor.HasValue ? _insulationFactor.Value : 0.8;
            // A new GUID string serves as the alarm's identifier.
            _alarm = image.Alarms.AddInsulationAlarm(System.Guid.NewGuid().ToString(), indoor, outdoor, insulation);
            SilentSetResultingIsotherm(ViewModelFactory.GetIsothermViewModel(_alarm.Isotherm));
        }

        internal override void DetachFrom(ThermalImage image)
        {
            try
            {
                // A failure while removing is swallowed and leaves _alarm set, so GetAlarm still
                // returns it.
                image.Alarms.Remove(_alarm);
                _alarm = null;
            }
            catch (System.Exception)
            {
            }
        }

        internal override Alarm GetAlarm()
        {
            // Null while detached.
            return _alarm;
        }

        /// <summary>
        /// These hold the user's values only until AttachTo; once attached, the getters read the
        /// alarm instead.
        /// </summary>
        private double? _indoorTemperature;
        private double? _outdoorTemperature;
        private double? _insulationFactor;
        private InsulationAlarm _alarm;
    }
}
