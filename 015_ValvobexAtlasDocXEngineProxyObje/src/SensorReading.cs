/*
 * Turns the sensor entries of a thermal image into report proxies, one per entry, in collection
 * order. CreateAll parses the textual value and scale factor with the invariant culture and stores
 * the reciprocal of the scale factor. As a result, scaledval divides the raw value by the sensor's
 * factor. The remaining members are display forms and hidden lowercase aliases of the same data.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.HelperClasses;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Sensors;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects {
    public class SensorReading : BaseProxyObject, INameAsLabel, IWithTextIndex
    {
        private BaseProxyObject o;

        /// <summary>
        /// ScaleFactor starts at 1.0, so an object built without CreateAll has scaledval equal to
        /// Value.
        /// </summary>
        public SensorReading() {
            ScaleFactor = 1.0;
        }

        internal SensorReading(BaseProxyObject o)
            : this() {
            this.o = o;
        }

        public static List<SensorReading> CreateAll(BaseProxyObject o, ThermalImageFile ir) {
            var ret = new List<SensorReading>();
            foreach (SensorData v in ir.SensorsCollection) {
                double value = 0;
                double scalefactor = 1;
                // An unparsable value leaves value at 0, because TryParse writes 0 on failure.
                double.TryParse(v.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                // A missing or unparsable factor falls back to 1, which gives a reciprocal of 1.
                if (!double.TryParse(v.ScaleFactor, NumberStyles.Any, CultureInfo.InvariantCulture, out scalefactor))
                    scalefactor = 1;
                // Example: a factor string of "4" stores ScaleFactor 0.25, so Value 10 gives
                // scaledval 2.5. A factor that parses as 0 gives positive infinity.
                var n = new SensorReading(o) {
                    Name = v.Label,
                    Precision = v.Precision,
                    ScaleFactor =
                    1.0 / scalefactor,
                    SensorName = v.Name,
                    Value = value,
                    Unit = v.OutputUnit
                };
                ret.Add(n);
            }
            return ret;
        }
        [LocalizedLabel("Fields_Meterlink_ReadingName")]
        public string Name { get; set; }

        [LocalizedLabel("Fields_Meterlink_SensorName")]
        public string SensorName { get; set; }

        [LocalizedLabel("Fields_Meterlink_Value")]
        public double Value { get; set; }

        /// <summary>
        /// Always shows two decimals with the current culture's separator. Value 3.14159 and Unit
        /// "V" give "3.14 V"; a null Unit leaves a trailing space.
        /// </summary>
        [LocalizedLabel("Fields_Meterlink_ValueWithUnit")]
        [SensorFormat]
        public string ValueWithUnit { get { return string.Format("{0:0.00} {1}", Value, Unit); } }

        [LocalizedLabel("Fields_Meterlink_Precision")]
        public int Precision { get; set; }

        [LocalizedLabel("Fields_Meterlink_Unit")]
        public string Unit { get; set; }

        [LocalizedLabel("Fields_Meterlink_ScaleFactor")]
        public double ScaleFactor { get; set; }

        /// <summary>
        /// Derived from Name on every read; hidden from the editor and from JSON.
        /// </summary>
        [HideInEditor]
        [Newtonsoft.Json.JsonIgnore]
        public string TextIndex {
            get { return TextIndexHelpers.GetTextIndex(Name); }
        }

        [HideInEditor]
        [Newtonsoft.Json.JsonIgnore]
        public string TitleIndex {
            get { return TextIndexHelpers.ToTitleIndex(Name); }
        }

        [Newtonsoft.Json.JsonIgnore]
        [HideInEditor]
        [LocalizedLabel("Fields_Meterlink_Value")]
        [Fwr]
        public double val {
            get { return Value; }
            set { Value = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        [LocalizedLabel("Fields_Meterlink_ScaledValue")]
        [Fwr]
        public double scaledval {
            // Multiplies Value by the stored reciprocal of the sensor's factor.
            get {
                return Value * ScaleFactor;
            }
        }

        [Fwr]
        [LocalizedLabel("Fields_Meterlink_ValueWithUnit")]
        [SensorFormat]
        [Newtonsoft.Json.JsonIgnore]
        public string valunit {
            get { return ValueWithUnit; }
        }

        [Fwr]
        [LocalizedLabel("Fields_Meterlink_Unit")]
        [Newtonsoft.Json.JsonIgnore]
        public string unit {
            get { return Unit; }
            set { Unit = value; }
        }
    }
}
