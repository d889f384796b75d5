/*
 * Defines an alarm that holds a name and a numeric value shown with one decimal place. It is built
 * either empty or from a base proxy object plus a name and value. The lowercase val reads and
 * writes the same Value without being serialized to JSON.
 */
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    public class InsultionFactorAlarm : Alarm
    {
        public InsultionFactorAlarm()
        {

        }

        public InsultionFactorAlarm(BaseProxyObject o, string name, double value)
            : base(o)
        {
            Name = name;
            Value = value;
        }

        [LocalizedLabel("Fields_Alarm_Name")]
        public override string Name { get; set; }

        /// <summary>
        /// The pattern rounds to one decimal place, so a Value of 2.46 renders as 2.5.
        /// </summary>
        [Format("{0:0.0}")]
        [LocalizedLabel("Fields_Alarm_Value")]
        public override double Value { get; set; }

        // ReSharper disable InconsistentNaming
        [LocalizedLabel("Fields_Alarm_Value")]
        [Format("{0:0.0}")]
        [JsonIgnore]
        [Fwr]
        public double val { get { return Value; } set { Value = value; } }
        // ReSharper restore InconsistentNaming
    }
}
