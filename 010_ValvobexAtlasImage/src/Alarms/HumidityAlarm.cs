/*
 * Wraps a humidity alarm of the frame, converting its temperatures between kelvin and the current
 * output unit. Each setter for the alarm's inputs writes to the frame alarm and then asks the
 * owning collection to recompute it, which also raises the collection's Changed event. The
 * isotherm wrapper is cached and is only rebuilt when the frame returns a different isotherm; that
 * wrapper's Changed event also triggers a recompute.
 */
using System;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Alarms
{
    /// <summary>
    /// Humidity alarm: marks the areas at or below the temperature at which the air reaches the
    /// alarm level of relative humidity.
    /// </summary>
    public class HumidityAlarm : Alarm
    {
        private AlarmCollection _collection;

        internal HumidityAlarm(IAlarm theAlarm, IrsdkWrapper irsdk, AlarmCollection collection)
            : base(theAlarm, irsdk)
        {
            _collection = collection;
        }

        /// <summary>
        /// In the current output unit; stored in kelvin.
        /// </summary>
        public double AtmosphericTemperature
        {
            // When the output unit is Celsius, a stored 293.15 K reads back as 20.
            get { return _irsdk.KelvinToCurrentOutput(HumidityAlarmImpl.AtmosphericTemperature); }
            set
            {
                HumidityAlarmImpl.AtmosphericTemperature = _irsdk.ConvertToKelvin(value);
                _collection.Update(this);
            }
        }

        public double RelativeAirHumidity
        {
            get { return HumidityAlarmImpl.RelativeAirHumidity; }
            set
            {
                HumidityAlarmImpl.RelativeAirHumidity = value;
                _collection.Update(this);
            }
        }

        public double RelativeHumidityAlarmLevel
        {
            get { return HumidityAlarmImpl.RelativeHumidityAlarmLevel; }
            set
            {
                HumidityAlarmImpl.RelativeHumidityAlarmLevel = value;
                _collection.Update(this);
            }
        }

        public double IsoCoverageThreshold
        {
            get { return HumidityAlarmImpl.IsoCoverageThreshold; }
            // Unlike the other inputs, setting this does not trigger a recompute.
            set { HumidityAlarmImpl.IsoCoverageThreshold = value; }
        }

        public Measurements.MeasurementRectangle MeasurementRectangle
        {
            get
            {
                // With no area the result is null; otherwise each read makes a new wrapper over
                // the same frame area.
                if (HumidityAlarmImpl.Area == null)
                    return null;
                return new Measurements.MeasurementRectangle(HumidityAlarmImpl.Area, _irsdk);
            }
            set
            {
                // A null rectangle throws InvalidOperationException rather than clearing the area.
                if (value == null)
                    throw new InvalidOperationException();

                HumidityAlarmImpl.Area = value._area;
            }
        }

        /// <summary>
        /// The frame's humidity isotherm is an above isotherm; the wrapper is kept while it
        /// still matches.
        /// </summary>
        public override Isotherms.Isotherm Isotherm
        {
            get
            {
                IIsotherm iso = HumidityAlarmImpl.Isotherm;
                if (iso == null)
                    return null;
                // For the same frame isotherm as last time, the cached wrapper and its handler are
                // reused.
                if (_isotherm != null && _isotherm._isotherm == iso)
                    return _isotherm;
                // Only an above isotherm can be wrapped; any other type throws.
                if (iso.Type != IsothermType.Above)
                    throw new ArgumentOutOfRangeException();

                Isotherms.Isotherm newIsotherm = new Isotherms.AlarmIsothermAbove(iso);
                if (_isotherm != null)
                {
                    // The old wrapper's handler is detached so that it no longer triggers
                    // recomputes for this alarm.
                    _isotherm.Changed -= _isotherm_Changed;
                }
                _isotherm = newIsotherm;
                _isotherm.Changed += _isotherm_Changed;
                return _isotherm;
            }
            internal set
            {
                // Only the frame isotherm is stored; the getter builds and caches a wrapper for it
                // on the next read.
                HumidityAlarmImpl.Isotherm = value._isotherm;
            }
        }

        void _isotherm_Changed(object sender, Isotherms.IsothermEventArgs e)
        {
            _collection.Update(this);
        }

        /// <summary>
        /// The alarm temperature in the current output unit.
        /// </summary>
        public double CalculateRelativeHumidityAlarmTemperature()
        {
            return _irsdk.KelvinToCurrentOutput(HumidityAlarmImpl.CalculateRelativeHumidityAlarmTemperature());
        }

        private IHumidityAlarm HumidityAlarmImpl
        {
            get { return TheAlarm as IHumidityAlarm; }
        }
    }
}
