/*
 * Turns the alarm data of a thermal image into a flat list of named temperature values for
 * document fields. CreateAll reads the image's insulation and humidity alarms and, only when
 * neither produced any entry, its isotherm limits. Each entry goes through Create, which picks a
 * plain Alarm or a specialised subclass. Each Alarm keeps the proxy object it was built from and
 * lazily copies that proxy's temperature and distance units on first read. After that first read,
 * the units stay fixed unless they are set directly.
 */
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.HelperClasses;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    public class Alarm : BaseProxyObject, INameAsLabel, IWithTextIndex
    {
        /// <summary>
        /// The string unit fields cache text derived from the enum properties; a null or whitespace
        /// value means the text has not been derived yet.
        /// </summary>
        string name, tempUnit, distUnit;
        TemperatureUnit? tempUnitEnum = null;
        DistanceUnit? distUnitEnum = null;
        /// <summary>
        /// Source of default units, read once by the enum getters; it is null when the public
        /// constructor is used.
        /// </summary>
        BaseProxyObject o;

        public Alarm() { }

        internal Alarm(BaseProxyObject o)
        {
            this.o = o;
        }

        internal enum AlarmTypes
        {
            Default,
            InsulationFactor,
            Humidity
        }

        /// <summary>
        /// Humidity and InsulationFactor values go to the named subclasses through their
        /// constructors, and every other type becomes a plain Alarm with Name and Value set. The
        /// proxy is passed on in each case, so unit lookups work the same way whichever type is
        /// created.
        /// </summary>
        internal static Alarm Create(BaseProxyObject o, string name, double value, AlarmTypes alarmType = AlarmTypes.Default)
        {
            Alarm a;
            switch (alarmType)
            {
                case AlarmTypes.Humidity:
                    a = new RelativeHumidityAlarm(o, name, value);
                    break;
                case AlarmTypes.InsulationFactor:
                    a = new InsultionFactorAlarm(o, name, value);
                    break;
                default:
                    a = new Alarm(o) { Name = name, Value = value };
                    break;
            }
            return a;
        }

        private static string LT(string id)
        {
            return LocText.GetString(id);
        }

        /// <summary>
        /// These titles are resolved once, when the type is first initialised. A later change of
        /// language does not update them.
        /// </summary>
        internal static readonly string CalculatedInsulationLimitAlarmTitle = LT("Alarms_CalculatedInsulationLimitAlarmTitle");
        internal static readonly string IndoorTemperatureInsulationAlarmTitle = LT("Alarms_IndoorTemperatureInsulationAlarmTitle");
        internal static readonly string OutdoorTemperatureInsulationAlarmTitle = LT("Alarms_OutdoorTemperatureInsulationAlarmTitle");
        internal static readonly string InsulationFactorInsulationAlarmTitle = LT("Alarms_InsulationFactorInsulationAlarmTitle");
        internal static readonly string CalculatedHumidityLimitAlarmTitle = LT("Alarms_CalculatedHumidityLimitAlarmTitle");
        internal static readonly string RelativeHumidityAlarmTitle = LT("Alarms_RelativeHumidityAlarmTitle");
        internal static readonly string RelativeHumidityLimitAlarmTitle = LT("Alarms_RelativeHumidityLimitAlarmTitle");
        internal static readonly string AtmosphericTemperatureAlarmTitle = LT("Alarms_AtmosphericTemperatureAlarmTitle");
        internal static readonly string AlarmAboveLimitTitle = LT("Alarms_AlarmAboveLimitTitle");
        internal static readonly string AlarmBelowLimitTitle = LT("Alarms_AlarmBelowLimitTitle");
        internal static readonly string AlarmIntervalUpperLimitTitle = LT("Alarms_AlarmIntervalUpperLimitTitle");
        internal static readonly string AlarmIntervalBelowLimitTitle = LT("Alarms_AlarmIntervalBelowLimitTitle");

        /// <summary>
        /// A null image gives an empty list. Otherwise at most eight entries come from alarms: four
        /// from the first insulation alarm and four from the first humidity alarm. Any further
        /// alarms of the same kind are ignored.
        /// </summary>
        internal static List<Alarm> CreateAll(IR proxy, ThermalImageFile ir)
        {
            var l = new List<Alarm>();

            if (ir != null)
            {
                List<Valvobex.Atlas.Image.Alarms.Alarm> alarms = ir.Alarms.ToList();

                InsulationAlarm insulation = alarms.OfType<InsulationAlarm>().FirstOrDefault();
                if (insulation != null)
                {
                    var ical = insulation.InsulationLimit();
                    l.Add(Create(proxy, CalculatedInsulationLimitAlarmTitle, ical));

                    var indoor = insulation.IndoorAirTemperature;
                    l.Add(Create(proxy, IndoorTemperatureInsulationAlarmTitle, indoor));

                    var outdoor = insulation.OutdoorAirTemperature;
                    l.Add(Create(proxy, OutdoorTemperatureInsulationAlarmTitle, outdoor));

                    var ifactor = insulation.InsulationFactor;
                    // Only the insulation factor uses the InsulationFactor type; the three values
                    // before it are created as plain alarms.
                    l.Add(Create(proxy, InsulationFactorInsulationAlarmTitle, ifactor, AlarmTypes.InsulationFactor));
                }

                HumidityAlarm humidity = alarms.OfType<HumidityAlarm>().FirstOrDefault();
                if (humidity != null)
                {
                    var hlimit = humidity.CalculateRelativeHumidityAlarmTemperature();
                    l.Add(Create(proxy, CalculatedHumidityLimitAlarmTitle, hlimit));

                    var hair = humidity.RelativeAirHumidity;
                    // Relative humidity and its alarm level use the Humidity type, while the
                    // calculated limit and the atmospheric temperature stay plain alarms.
                    l.Add(Create(proxy, RelativeHumidityAlarmTitle, hair, AlarmTypes.Humidity));

                    var hlevel = humidity.RelativeHumidityAlarmLevel;
                    l.Add(Create(proxy, RelativeHumidityLimitAlarmTitle, hlevel, AlarmTypes.Humidity));

                    var hatm = humidity.AtmosphericTemperature;
                    l.Add(Create(proxy, AtmosphericTemperatureAlarmTitle, hatm));
                }

                // Isotherm limits are a fallback. They are listed only when the image had no
                // insulation or humidity alarm.
                if (l.Count == 0)
                {
                    foreach (Valvobex.Atlas.Image.Isotherms.Isotherm i in ir.Isotherms)
                    {
                        switch (i.IsothermType)
                        {
                            case IsothermType.Above:
                                l.Add(Create(proxy, AlarmAboveLimitTitle, i.GetAboveValue()));
                                break;
                            case IsothermType.Below:
                                l.Add(Create(proxy, AlarmBelowLimitTitle, i.GetBelowValue()));
                                break;
                            case IsothermType.Interval:
                                // Both variables must be definitely assigned before they are
                                // passed by ref; the call then overwrites them with the interval
                                // bounds.
                                double high, low;
                                high = 0; low = 0;
                                i.GetIntervalMinMaxValues(ref low, ref high);
                                // Each interval isotherm adds two entries, the upper limit first
                                // and then the lower limit. Isotherm types other than Above, Below
                                // and Interval add nothing.
                                l.Add(Create(proxy, AlarmIntervalUpperLimitTitle, high));
                                l.Add(Create(proxy, AlarmIntervalBelowLimitTitle, low));
                                break;
                        }
                    }
                }
            }

            return l;
        }

        [LocalizedLabel("Fields_Alarm_Name")]
        public virtual string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        [Temperature]
        [LocalizedLabel("Fields_Alarm_Value")]
        public virtual double Value { get; set; }

        [LocalizedLabel("Common_TemperatureUnit")]
        public override string TemperatureUnit
        {
            get
            {
                // The symbol is derived only while no text is cached. With no proxy, the enum
                // defaults to Celsius, so this returns "°C". An unmatched enum value caches "?".
                // Once cached, changing TemperatureUnitEnum no longer changes this text, unless
                // this property is first set to null or whitespace.
                if (String.IsNullOrWhiteSpace(tempUnit))
                {
                    var unit = "?";
                    switch (TemperatureUnitEnum)
                    {
                        case Valvobex.Atlas.Image.TemperatureUnit.Celsius: unit = "°C"; break;
                        case Valvobex.Atlas.Image.TemperatureUnit.Fahrenheit: unit = "°F"; break;
                        case Valvobex.Atlas.Image.TemperatureUnit.Kelvin: unit = "K"; break;
                    }
                    tempUnit = String.Format("{0}", unit);
                }
                return tempUnit;
            }
            set
            {
                tempUnit = value;
            }
        }

        [LocalizedLabel("Common_TemperatureUnit")]
        [HideInEditor]
        public override TemperatureUnit TemperatureUnitEnum
        {
            get
            {
                // The first read copies the proxy's unit, or Celsius when there is no proxy, and
                // keeps it from then on.
                if (!tempUnitEnum.HasValue)
                    tempUnitEnum = o == null ? Valvobex.Atlas.Image.TemperatureUnit.Celsius : o.TemperatureUnitEnum;
                return tempUnitEnum.Value;
            }
            set
            {
                this.tempUnitEnum = value;
            }
        }

        [LocalizedLabel("Common_DistanceUnit")]
        public override string DistanceUnit
        {
            get
            {
                // Unlike the temperature text, an unmatched enum value leaves the field as it was,
                // so the getter can return null or whitespace.
                if (String.IsNullOrWhiteSpace(distUnit))
                    switch (DistanceUnitEnum)
                    {
                        case Valvobex.Atlas.Image.DistanceUnit.Meter: distUnit = "m"; break;
                        case Valvobex.Atlas.Image.DistanceUnit.Feet: distUnit = "ft"; break;
                    }
                return distUnit;
            }
            set
            {
                distUnit = value;
            }
        }

        [LocalizedLabel("Common_DistanceUnit")]
        [HideInEditor]
        public override DistanceUnit DistanceUnitEnum
        {
            get
            {
                // Same lazy copy as the temperature unit: the first read takes the proxy's unit,
                // or Meter when there is no proxy.
                if (!distUnitEnum.HasValue)
                    distUnitEnum = o == null ? Atlas.Image.DistanceUnit.Meter : o.DistanceUnitEnum;
                return distUnitEnum.Value;
            }
            set
            {
                this.distUnitEnum = value;
            }
        }

        [JsonIgnore]
        [HideInEditor]
        public string TextIndex
        {
            get
            {
                // Computed from Name on each read, so renaming the alarm changes the index. It is
                // excluded from JSON because Name already carries it.
                return TextIndexHelpers.GetTextIndex(this.Name);
            }
        }

        /// <summary>
        /// Gets the title index.
        /// </summary>
        /// <value>
        /// The title index.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        public string TitleIndex
        {
            get { return TextIndexHelpers.ToTitleIndex(Name); }
        }

        /// <summary>
        /// This is an alias for Value. Reading and writing it changes Value, and JsonIgnore stops
        /// the number from being serialised twice.
        /// </summary>
        [JsonIgnore]
        [Temperature]
        [Fwr]
        [LocalizedLabel("Fields_Alarm_Value")]
        public double val
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
