/*
 * Defines an alarm whose value is shown as a whole percentage. The lowercase val is a second
 * accessor over the same Value, kept out of JSON so the value is not written twice.
 */
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    public class RelativeHumidityAlarm : Alarm
    {
        public RelativeHumidityAlarm()
        {
        }

        public RelativeHumidityAlarm(BaseProxyObject o, string name, double value)
            : base(o)
        {
            Name = name;
            Value = value;
        }

        [LocalizedLabel("Fields_Alarm_Name")]
        public override string Name { get; set; }

        /// <summary>
        /// P0 multiplies by 100 and drops decimals, so Value holds a fraction: 0.456 renders as
        /// about 46 percent.
        /// </summary>
        [LocalizedLabel("Fields_Alarm_Value")]
        [Format("{0:P0}")]
        public override double Value { get; set; }

        [LocalizedLabel("Fields_Alarm_Value")]
        [Format("{0:P0}")]
        [JsonIgnore]
        [Fwr]
        // ReSharper disable InconsistentNaming
        public double val { get { return Value; } set { Value = value; } }
        // ReSharper restore InconsistentNaming
    }
}
