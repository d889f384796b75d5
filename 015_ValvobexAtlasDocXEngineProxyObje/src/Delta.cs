using System.Linq;
using System.Text;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.Image.Measurements;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// This class is a customized version of the Atlas.Imaging.Measurements.MeasurementDelta.
    /// </summary>
    public class Delta : Measurement
    {
        /// <summary>
        /// This class keeps its own typed copy of the shape, hiding the base field so that it can
        /// reach the delta-specific members.
        /// </summary>
        private string internalName;
        private string deltaTitle;
        private double? temperature;
        private MeasurementDelta m;

        /// <summary>
        /// Default constructor for use in creating data binding classes, as required by Telerik.
        /// </summary>
        public Delta()
        {

        }

        /// <summary>
        /// Construct a Proxy object class 
        /// </summary>
        /// <param name="m"></param>
        /// <param name="o"></param>
        internal Delta(MeasurementDelta m, BaseProxyObject o)
            : base(m, o)
        {
            this.m = m;
        }

        /// <summary>
        /// Reset references to derrived class for memory cleanup during automation.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.m = null;
        }

        /// <summary>
        /// Internal ShapeName conversion.
        /// </summary>
        [HideInEditor]
        public string InternalName
        {
            get
            {
                // Falls back to the shape's name only while the stored name is empty, and stays
                // empty when there is no shape.
                if (string.IsNullOrWhiteSpace(this.internalName) && this.m != null)
                {
                    this.internalName = this.m.Name;
                }
                return this.internalName;
            }
            set { this.internalName = value; }
        }

        /// <summary>
        /// gets and sets the Name, if not explicitly set it constructs a value based on it's underlaying mesurements and is used for the ShapeName.
        /// </summary>
        [LocalizedLabel("Fields_Measurement_Name")]
        public override string Name
        {
            get
            {
                // Built once and cached. With no shape and no title set, this returns null rather
                // than an empty string.
                if (string.IsNullOrWhiteSpace(this.deltaTitle) && this.m != null)
                {
                    // if our shape name has not been explicitly set, cunstruct a desciptive name
                    var sb = new StringBuilder();

                    if (!string.IsNullOrWhiteSpace(this.m.Name))
                    {
                        sb.Append(this.m.Name);
                    }

                    // The operand part is added only when both measurement names are non-empty.
                    if (!string.IsNullOrWhiteSpace(this.m.Measurement1) && !string.IsNullOrWhiteSpace(this.m.Measurement2))
                    {
                        // Average and reference-temperature members add no suffix. For example,
                        // Max on "Sp1" becomes "Sp1.Max".
                        var showValueMember1 = this.m.ValueMember1 == ValueMember.Average || this.m.ValueMember1 == ValueMember.RefTemp
                                                   ? string.Empty
                                                   : "." + this.m.ValueMember1.ToString();

                        var showValueMember2 = this.m.ValueMember2 == ValueMember.Average || this.m.ValueMember2 == ValueMember.RefTemp
                                                   ? string.Empty
                                                   : "." + this.m.ValueMember2.ToString();

                        // A reference-temperature operand is shown as "Ref.temp" in place of the
                        // measurement name.
                        var meas1 = this.m.ValueMember1 == ValueMember.RefTemp ? "Ref.temp" : this.m.Measurement1;

                        var meas2 = this.m.ValueMember2 == ValueMember.RefTemp ? "Ref.temp" : this.m.Measurement2;

                        // Example: name "Dt1", Sp1.Max minus an average of "Ar1" gives "Dt1
                        // (Sp1.Max - Ar1)".
                        sb.AppendFormat(" ({0}{1} - {2}{3})", meas1, showValueMember1, meas2, showValueMember2);
                    }

                    this.deltaTitle = sb.ToString();
                }

                return this.deltaTitle;
            }
            set { this.deltaTitle = value; }
        }


        /// <summary>
        /// Edit the current value as a Temperature.
        /// </summary>
        [LocalizedLabel("Fields_Measurement_Temperature")]
        [Temperature]
        public double Temperature
        {
            get
            {
                // m.Value.Value throws if the delta has no value. The result is cached on the
                // first read.
                return this.temperature == null ? (this.temperature = this.m == null ? 0 : this.m.Value.Value).Value : this.temperature.Value;
            }
            set { this.temperature = value; }
        }

        /// <summary>
        /// Edit the current value as a Temperature.  Used by the editor to clean value.
        /// </summary>
        [Temperature]
        [JsonIgnore]
        [HideInEditor]
        [LocalizedLabel("Fields_Measurement_Value")]
        public double Value
        {
            get { return this.Temperature; }
        }

        /// <summary>
        /// Use an alternate text index symbol.
        /// </summary>
        [HideInEditor]
        [JsonIgnore]
        public override string TextIndex
        {
            // The index uses the shape's raw name rather than the built title, so it stays stable
            // when Name changes.
            get { return this.InternalName; }
        }

        #region FWR legacy data bindings, hide from ui and data text

        /// <summary>
        /// Edit the current value as a Temperature.
        /// </summary>
        [Fwr]
        [LocalizedLabel("Fields_Measurement_Temperature")]
        [Temperature]
        [JsonIgnore]
        public double val
        {
            get { return this.Temperature; }
            set { this.Temperature = value; }
        }

        #endregion

    }
}
