/*
 * Wraps an isotherm from the image model for report fields. The type and each limit are read from
 * the wrapped isotherm on the first get and then kept in a nullable field, so later gets and any
 * assigned value take precedence over the source. The lowercase properties are hidden aliases of
 * the main ones. Unit properties are not stored here but come from the parent proxy given to the
 * internal constructor. Without a wrapped isotherm, the limits read as 0 and the type reads as an
 * empty string.
 */
using System;
using System.Resources;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Image.Palettes;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects {
    /// <summary>
    /// <para>This object provide access to all isotherm information for creation of a report.
    /// </para>
    /// </summary>
    /// <example>
    /// This is how you access the isotherm information
    /// <code>
    /// {
    ///     Generator.Replace(&quot;ISOTHERM_TYPE&quot;, proxyObject.Isotherm.IsothermType).
    ///     Replace(&quot;ABOVE_VALUE&quot;, proxyObject.Isotherm.AboveLimit).
    ///     Replace(&quot;BELOW_VALUE&quot;, proxyObject.Isotherm.BelowLimit).
    ///     Replace(&quot;UPPER_LIMIT&quot;, proxyObject.Isotherm.UpperLimit).
    ///     Replace(&quot;LOWER_LIMIT&quot;, proxyObject.Isotherm.LowerLimit).
    ///     Replace(&quot;TEMPERATURE_UNIT&quot;, proxyObject.Isotherm.TemperatureUnit).
    ///     Replace(&quot;COLOR_PALETTE&quot;, thermalImage.Palette.Name);
    /// }
    /// </code>
    /// </example>
    public class Isotherm : BaseProxyObject {
        /// <summary>
        /// Nullable caches: null means the value has not yet been read from m. Once a value is read
        /// or set, it is returned without consulting m again.
        /// </summary>
        private string isothermType;
        private double? aboveLimit;
        private double? belowLimit;
        private double? lowerLimit;
        private double? upperLimit;
        /// <summary>
        /// Holds the isotherm passed to the internal constructor; every lazy read goes through it.
        /// </summary>
        private Image.Isotherms.Isotherm m;
        private BaseProxyObject o;

        /// <summary>
        /// Leaves m unset, so the limits fall back to 0 and the type to an empty string unless they
        /// are assigned.
        /// </summary>
        public Isotherm() {
        }

        internal Isotherm(Image.Isotherms.Isotherm isotherm, BaseProxyObject o) {
            m = isotherm;
            this.o = o;
        }

        /// <summary>
        /// Clearing m stops further lazy reads. Values already cached stay readable; uncached ones
        /// then read as 0 or empty.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            m = null;
        }

        [LocalizedLabel("Fields_Isotherms_IsothermType")]
        public string IsothermType {
            get {
                // A null, empty or whitespace value counts as unset, so assigning one makes the
                // next get read from m again.
                if (string.IsNullOrWhiteSpace(isothermType))
                    isothermType = m == null ? string.Empty : m.IsothermType.ToString();
                return isothermType;
            }
            set { isothermType = value; }
        }

        [LocalizedLabel("Fields_Isotherm_AboveLimit")]
        [Temperature]
        public double AboveLimit {
            get {
                if (!aboveLimit.HasValue)
                    aboveLimit = m == null ? 0.0 : m.GetAboveValue();
                return aboveLimit.Value;
            }
            set { aboveLimit = value; }
        }

        [LocalizedLabel("Fields_Isotherm_AboveLimit")]
        [Fwr]
        [HideInEditor]
        [Newtonsoft.Json.JsonIgnore]
        public double above {
            get { return AboveLimit; }
            set { AboveLimit = value; }
        }


        [LocalizedLabel("Fields_Isotherm_BelowLimit")]
        [Temperature]
        public double BelowLimit {
            get {
                if (!belowLimit.HasValue)
                    belowLimit = m == null ? 0.0 : m.GetBelowValue();
                return belowLimit.Value;
            }
            set { belowLimit = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        [Fwr]
        [HideInEditor]
        [LocalizedLabel("Fields_Isotherm_BelowLimit")]
        public double below {
            get { return BelowLimit; }
            set { BelowLimit = value; }
        }


        [LocalizedLabel("Fields_Isotherm_IntervalLowerLimit")]
        [Temperature]
        public double LowerLimit {
            get {
                // Fills the lower and upper caches together before returning the lower one.
                CheckLowerUpperLimit();
                return lowerLimit.Value;
            }
            set { lowerLimit = value; }
        }

        [LocalizedLabel("Fields_Isotherm_IntervalLowerLimit")]
        [HideInEditor]
        [Newtonsoft.Json.JsonIgnore]
        [Fwr]
        public double lower {
            get { return LowerLimit; }
            set { LowerLimit = value; }
        }

        /// <summary>
        /// Reads from the source only when either cache is empty, and then overwrites both. If only
        /// LowerLimit had been assigned, reading UpperLimit replaces that assigned lower value with
        /// the one from m. With no m, both become 0.
        /// </summary>
        private void CheckLowerUpperLimit() {
            if (!lowerLimit.HasValue || !upperLimit.HasValue) {
                double lower = 0;
                double upper = 0;

                if (m != null) {
                    // The wrapped isotherm writes the interval bounds into the two locals through
                    // ref.
                    m.GetIntervalMinMaxValues(ref lower, ref upper);
                }

                lowerLimit = lower;
                upperLimit = upper;
            }
        }

        [LocalizedLabel("Fields_Isotherm_IntervalUpperLimit")]
        [Temperature]
        public double UpperLimit {
            get {
                CheckLowerUpperLimit();
                return upperLimit.Value;
            }
            set { upperLimit = value; }
        }

        [Fwr]
        [Newtonsoft.Json.JsonIgnore]
        [HideInEditor]
        [LocalizedLabel("Fields_Isotherm_IntervalUpperLimit")]
        public double upper {
            get { return UpperLimit; }
            set { UpperLimit = value; }
        }

        [LocalizedLabel("Common_DistanceUnit")]
        public override string DistanceUnit {
            get { return o.DistanceUnit; }
            set { }
        }

        [LocalizedLabel("Common_DistanceUnit")]
        public override Image.DistanceUnit DistanceUnitEnum {
            get { return o.DistanceUnitEnum; }
            set { }
        }

        [LocalizedLabel("Common_TemperatureUnit")]
        public override string TemperatureUnit {
            get { return o.TemperatureUnit; }
            set { }
        }

        [LocalizedLabel("Common_TemperatureUnit")]
        public override Image.TemperatureUnit TemperatureUnitEnum {
            get { return o.TemperatureUnitEnum; }
            set { }
        }
    }
}
