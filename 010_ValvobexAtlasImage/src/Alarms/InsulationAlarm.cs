/*
 * Exposes an insulation alarm's settings by wrapping the IInsulationAlarm held in the base Alarm,
 * keeping temperatures in kelvin inside and converting them through the IrsdkWrapper at the
 * boundary. The indoor and outdoor temperature and insulation factor setters, and any Changed
 * event raised by the current isotherm wrapper, pass the alarm back to the owning AlarmCollection
 * via Update. The Isotherm getter caches one wrapper per underlying isotherm and rebuilds it when
 * the underlying object or its type changes. InsulationLimit turns the factor and both
 * temperatures into a threshold temperature.
 */
using System;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Cronos.IR.Formats;
using Bitmap = System.Drawing.Bitmap;

namespace Valvobex.Atlas.Image.Alarms
{
    public class InsulationAlarm : Alarm
    {
        /// <summary>
        /// Owning collection; it receives Update(this) after temperature, factor or isotherm
        /// changes.
        /// </summary>
        private AlarmCollection _collection;

        /// <summary>
        /// The collection must be non-null, since the setters call Update on it without a check.
        /// </summary>
        internal InsulationAlarm(IAlarm theAlarm, IrsdkWrapper irsdk, AlarmCollection collection)
            : base(theAlarm, irsdk)
        {
            _collection = collection;
        }

        public double IndoorAirTemperature
        {
            get
            {
                // Stored in kelvin and converted through KelvinToCurrentOutput on each read.
                return _irsdk.KelvinToCurrentOutput(InsulationAlarmImpl.IndoorAirTemperature);
            }
            set
            {
                // Converted back to kelvin before storing, then the collection is told so the
                // change is kept.
                InsulationAlarmImpl.IndoorAirTemperature = _irsdk.ConvertToKelvin(value);
                _collection.Update(this);
            }
        }

        public double InsulationFactor
        {
            get
            {
                return InsulationAlarmImpl.InsulationFactor;
            }
            set
            {
                //throw exception for incorrect values
                if (value<Double.Epsilon || value>1.0)
                {
                    // The accepted range is (0, 1]: zero and negatives fall below Double.Epsilon,
                    // so only strictly positive factors up to 1.0 pass.
                    throw new ArgumentOutOfRangeException("value");
                }
                InsulationAlarmImpl.InsulationFactor = value;
                _collection.Update(this);
            }
        }

        public double OutdoorAirTemperature
        {
            get
            {
                return _irsdk.KelvinToCurrentOutput(InsulationAlarmImpl.OutdoorAirTemperature);
            }
            set
            {
                InsulationAlarmImpl.OutdoorAirTemperature = _irsdk.ConvertToKelvin(value);
                _collection.Update(this);
            }
        }

        public int Reserved
        {
            get
            {
                return InsulationAlarmImpl.Reserved;
            }
            set
            {
                InsulationAlarmImpl.Reserved = value;
            }
        }

        /// <summary>
        /// Remembers whether the previous isotherm wrapper used a custom contrast color, so the
        /// Isotherm getter can carry it over to a rebuilt wrapper.
        /// </summary>
        internal bool IsUsingCustomContrastColor { get; set; }

        internal Isotherms.ContrastColor ContrastColor { get; set; }

        /// <summary>
        /// Keeps the existing wrapper when its class still matches the stored isotherm type and it
        /// still wraps the stored isotherm.
        /// Otherwise a new wrapper is built, takes the old settings and contrast color, and takes
        /// over the change subscription.
        /// </summary>
        public override Isotherms.Isotherm Isotherm
        {
            get
            {
                Isotherms.Isotherm newIsotherm = null;

                if (InsulationAlarmImpl.Isotherm != null)
                {
                    // Read from the old wrapper before it may be replaced; ContrastColor is copied
                    // only when a custom one is in use.
                    IsUsingCustomContrastColor = _isotherm != null && _isotherm.IsUsingCustomContrastColor;
                    if (IsUsingCustomContrastColor && _isotherm != null)
                    {
                        ContrastColor = _isotherm.ContrastColor;
                    }

                    switch (InsulationAlarmImpl.Isotherm.Type)
                    {
                        case IsothermType.Above:
                            // The cached wrapper is reused only if it is the matching class and
                            // wraps the same underlying isotherm; otherwise a new wrapper is
                            // built.
                            if (_isotherm is Isotherms.AlarmIsothermAbove && _isotherm._isotherm == InsulationAlarmImpl.Isotherm)
                                return _isotherm;
                            newIsotherm = new Isotherms.AlarmIsothermAbove(InsulationAlarmImpl.Isotherm);
                            break;
                        case IsothermType.Below:
                            if (_isotherm is Isotherms.AlarmIsothermBelow && _isotherm._isotherm == InsulationAlarmImpl.Isotherm)
                                return _isotherm;
                            newIsotherm = new Isotherms.AlarmIsothermBelow(InsulationAlarmImpl.Isotherm);
                            break;
                        case IsothermType.Interval:
                            if (_isotherm is Isotherms.AlarmIsothermInterval && _isotherm._isotherm == InsulationAlarmImpl.Isotherm)
                                return _isotherm;
                            newIsotherm = new Isotherms.AlarmIsothermInterval(
                                InsulationAlarmImpl.Isotherm);
                            break;
						default:
							// Any other isotherm type has no wrapper class here and raises
							// ArgumentOutOfRangeException.
							throw new ArgumentOutOfRangeException();
					}
				}

				// Old settings move to the new wrapper, and its Changed handler is removed so the
				// replaced wrapper no longer triggers updates of this alarm.
				if (_isotherm != null)
				{
					_isotherm.CopySettingsTo(ref newIsotherm);
					_isotherm.Changed -= _isotherm_Changed;
				}

				// Applied after CopySettingsTo, so the remembered custom contrast color takes
				// precedence over whatever that copy set.
				if (IsUsingCustomContrastColor && newIsotherm != null)
				{
					newIsotherm.ContrastColor = ContrastColor;
				}

				// When the stored isotherm is null, the cache is cleared and null is returned.
				_isotherm = newIsotherm;

                if (_isotherm != null)
                {
                    // Subscribing here makes later edits through the returned wrapper reach the
                    // collection via _isotherm_Changed.
                    _isotherm.Changed += _isotherm_Changed;
                }

                return newIsotherm;
            }
            internal set
            {
                // Only the underlying isotherm is stored; the next get builds a fresh wrapper
                // because the cached one no longer matches.
                InsulationAlarmImpl.Isotherm = value._isotherm;
            }
        }

        void _isotherm_Changed(object sender, Isotherms.IsothermEventArgs e)
        {
            _collection.Update(this);
        }

        public Measurements.MeasurementRectangle MeasurementRectangle
        {
            get
            {
                if (InsulationAlarmImpl.Area == null)
                    return null;
                // A new wrapper is created on every read; null when no area is set.
                return new Measurements.MeasurementRectangle(InsulationAlarmImpl.Area, _irsdk);
            }
            set
            {
                // Null cannot be assigned, so an existing area cannot be cleared through this
                // property.
                if (value == null)
                    throw new InvalidOperationException();

                InsulationAlarmImpl.Area = value._area;
            }
        }

        public double IsoCoverageThreshold
        {
            get
            {
                return InsulationAlarmImpl.IsoCoverageThreshold;
            }
            set
            {
                InsulationAlarmImpl.IsoCoverageThreshold = value;
            }
        }

        private IInsulationAlarm InsulationAlarmImpl
        {
            // The as-cast yields null when the base alarm is not an insulation alarm, and the
            // instance members using it then throw NullReferenceException.
            get { return TheAlarm as IInsulationAlarm; }
        }

        public double InsulationLimit()
        {
            // The factor is rounded to a whole percent: 0.706 gives (int)(70.6 + 0.5) = 71.
            return InsulationLimit((int)(InsulationFactor * 100.0 +0.5), IndoorAirTemperature, OutdoorAirTemperature);
        }

        public static double InsulationLimit(int factor, double indoorTemp, double outdoorTemp)
        {
            double delta = indoorTemp - outdoorTemp;
            // The limit lies (100 - factor)% of the way from indoor toward outdoor: factor 70,
            // indoor 20, outdoor 0 gives 20 - 0.3 * 20 = 14.
            return indoorTemp - ( 100 - factor) / 100.0 * delta;
        }
    }
}
