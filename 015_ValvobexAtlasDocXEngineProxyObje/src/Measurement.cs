using System;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.HelperClasses;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Newtonsoft.Json;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Abstract class that contains properties common to all types of measurements.
    /// Name - Measurement Shape Name, from MeasurementShape
    /// Distance - Distance property was defined on MeasurementShape to avoid this local definition
    /// Emissivity - Emissivity property was defined on MeasurementShape.ThermalParameters to avoid this local definition
    /// ReflectedTemperature - ReflectedTemperature property was defined on MeasurementShape.ThermalParameters to avoid this local definition
    /// UseCustomObjectParameters - UseCustomObjectParameters property was defined on MeasurementShape.ThermalParameters to avoid this local definition
    /// </summary>
    public abstract class Measurement : CachedLabelsProxyObject, INameAsLabel, IWithTextIndex
    {
        /// <summary>
        /// Each nullable field caches its value: null means the value has not yet been read from
        /// the shape, or taken as a default, or set.
        /// </summary>
        private string name;
        private double? distancePriv;
        private double? emissivityPriv;
        private double? reflectedTemperature;
        private bool? useCustomObjectParameters;
        private string tempUnit;
        private TemperatureUnit? tempUnitEnum;
        private string distUnit;
        private DistanceUnit? distUnitEnum;
        /// <summary>
        /// The measurement shape, and below it the root proxy that supplies the units. Both are
        /// null when the parameterless constructor is used.
        /// </summary>
        private MeasurementShape m;
        private BaseProxyObject o;

        /// <summary>
        /// Default constructor for use in creating data binding classes, as required by Telerik.
        /// </summary>
        public Measurement()
        {
        }


        /// <summary>
        /// Custom constructor to take 2 of the 3 manditory nested element properties.
        /// </summary>
        /// <param name="m"></param>
        /// <param name="o"></param>
        internal Measurement(MeasurementShape m, BaseProxyObject o)
        {
            this.m = m;
            this.o = o;
        }

        /// <summary>
        /// Resets the derrived class pointers for memory clean up during automation.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Only the shape is released; the root reference o stays, so unit lookups still work
            // after Dispose.
            this.m = null;
        }

        /// <summary>
        /// Takes the default name from the MeasurementShape.Name
        /// Can be over ridden by Derrived class.
        /// </summary>
        [LocalizedLabel("Fields_Measurement_Name")]
        public virtual string Name
        {
            // A null or whitespace name is looked up again on each read. An empty shape name is
            // cached but still counts as unset next time.
            get { return string.IsNullOrWhiteSpace(this.name) ? (name = this.m == null ? string.Empty : m.Name) : this.name; }
            set { this.name = value; }
        }


        /// <summary>
        /// gets and sets the Thermalparameters Distance of the Measurement
        /// </summary>
        [LocalizedLabel("Fields_ObjectDistance")]
        [Distance]
        public double Distance
        {
            get
            {
                // The first read freezes the value: later changes to the shape's ThermalParameters
                // are not seen until a setter overwrites the cache.
                return this.distancePriv == null ? (this.distancePriv = this.m == null ? 0 : this.m.ThermalParameters.Distance).Value : this.distancePriv.Value;
            }
            set { this.distancePriv = value; }
        }

        /// <summary>
        /// gets and sets the Emissivity of the Measurement
        /// </summary>
        [Format("{0:0.00}")]
        [LocalizedLabel("Fields_ObjectEmissivity")]
        public double Emissivity
        {
            get
            {
                // Without a shape, emissivity defaults to 0.5, while the other thermal parameters
                // default to 0.
                return this.emissivityPriv == null ? (this.emissivityPriv = this.m == null ? 0.5d : this.m.ThermalParameters.Emissivity).Value : this.emissivityPriv.Value;
            }
            set { this.emissivityPriv = value; }
        }

        /// <summary>
        /// gets and sets the ReflectedTemperautre of the Measurement
        /// </summary>
        [Temperature]
        [LocalizedLabel("Fields_ReflectedTemperature")]
        public double ReflectedTemperature
        {
            get
            {
                // The reflected temperature is cached exactly as the shape reports it; no unit
                // conversion is applied here.
                return this.reflectedTemperature == null ? (this.reflectedTemperature = this.m == null ? 0 : this.m.ThermalParameters.ReflectedTemperature).Value : this.reflectedTemperature.Value;
            }
            set { this.reflectedTemperature = value; }
        }

        /// <summary>
        /// gest and sets the useCustomObjectParmeters value
        /// </summary>
        [LocalizedLabel("Fields_UseCustomObjectParameters")]
        public bool UseCustomObjectParameters
        {
            // Without a shape this caches false.
            get { return this.useCustomObjectParameters == null ? (bool)(this.useCustomObjectParameters = this.m != null && this.m.ThermalParameters.UseCustomObjectParameters) : this.useCustomObjectParameters.Value; }
            set { this.useCustomObjectParameters = value; }
        }

        /// <summary>
        /// Gets and sets the TemperatureUnit of the Measurement as text.
        /// Sets the TemperatureUnitEnum.
        /// </summary>
        [LocalizedLabel("Common_TemperatureUnit")]
        public override string TemperatureUnit
        {
            get
            {
                // A label that was set explicitly wins over the enum; an empty or whitespace label
                // is rebuilt from the current enum on the next read.
                if (string.IsNullOrWhiteSpace(this.tempUnit))
                {
                    // "?" is the label for any enum value other than Celsius, Fahrenheit or
                    // Kelvin.
                    var label = "?";
                    switch (this.TemperatureUnitEnum)
                    {
                        case Image.TemperatureUnit.Celsius:
                            label = "°C";
                            break;
                        case Image.TemperatureUnit.Fahrenheit:
                            label = "°F";
                            break;
                        case Image.TemperatureUnit.Kelvin:
                            label = "K";
                            break;
                    }

                    this.tempUnit = string.Format("{0}", label);
                }

                return this.tempUnit;
            }
            set { this.tempUnit = value; }
        }



        /// <summary>
        /// gets and sets the current temperature unit used for measurments.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Common_TemperatureUnit")]
        public override TemperatureUnit TemperatureUnitEnum
        {
            // The unit is inherited from the root proxy on first read and then cached, so later
            // changes to the root do not propagate.
            get { return this.tempUnitEnum == null ? (this.tempUnitEnum = this.o == null ? Image.TemperatureUnit.Celsius : this.o.TemperatureUnitEnum).Value : this.tempUnitEnum.Value; }
            set { this.tempUnitEnum = value; }
        }

        /// <summary>
        /// Gets and sets the DistanceUnit of the Measurement as text.
        /// Sets the DistanceUnitEnum.
        /// </summary>
        [LocalizedLabel("Common_DistanceUnit")]
        public override string DistanceUnit
        {
            get
            {
                // For an unmatched enum value, distUnit stays null and null is returned.
                if (string.IsNullOrWhiteSpace(this.distUnit))
                {
                    switch (this.DistanceUnitEnum)
                    {
                        case Image.DistanceUnit.Meter:
                            this.distUnit = "m";
                            break;
                        case Image.DistanceUnit.Feet:
                            this.distUnit = "ft";
                            break;
                    }
                }

                return this.distUnit;
            }
            set { this.distUnit = value; }
        }


        /// <summary>
        /// gets and sets the current distance unit used for measurments.
        /// </summary>
        [LocalizedLabel("Common_DistanceUnit")]
        [HideInEditor]
        public override DistanceUnit DistanceUnitEnum
        {
            // Same pattern as the temperature unit: the value is read from the root once, with
            // Meter as the default when there is no root.
            get { return this.distUnitEnum == null ? (this.distUnitEnum = this.o == null ? Image.DistanceUnit.Meter : this.o.DistanceUnitEnum).Value : this.distUnitEnum.Value; }
            set { this.distUnitEnum = value; }
        }

        /// <summary>
        /// gets the Text Index key values are these words that follow the retunred string.
        /// </summary>
        [HideInEditor]
        [JsonIgnore]
        public virtual string TextIndex
        {
            // Derived from Name, so an overridden Name, such as Delta's built title, changes the
            // index.
            get { return TextIndexHelpers.GetTextIndex(this.Name); }
        }

        /// <summary>
        /// gets the Text Title, like Text Index, with leading numbers removed
        /// </summary>
        [HideInEditor]
        [JsonIgnore]
        public virtual string TitleIndex
        {
            get { return TextIndexHelpers.ToTitleIndex(this.Name); }
        }

        /// <summary>
        /// Get the proxy object parent root instance.
        /// </summary>
        [JsonIgnore]
        protected BaseProxyObject Root
        {
            get { return o; }
        }

		#region FWR legacy data bindings, hide from ui and data text

		/// <summary>
		/// gets and sets the Emissivity of the Measurement
		/// </summary>
		[LocalizedLabel("Fields_ObjectEmissivity")]
		[Fwr]
		[Format("{0:0.00}")]
        [JsonIgnore]
		[HideInEditor]
		public double emiss
        {
			// Legacy alias marked with the FWR attribute; it shares the Emissivity cache, so
			// writing either property updates both.
			get { return this.Emissivity; }
			set { this.Emissivity = value; }
		}

		/// <summary>
		/// gets and sets the Thermalparameters Distance of the Measurement
		/// </summary>
		[LocalizedLabel("Fields_ObjectDistance")]
		[HideInEditor]
		[Fwr]
		[Distance]
        [JsonIgnore]
        public double dist
        {
			get { return this.Distance; }
			set { this.Distance = value; }
		}

        /// <summary>
		/// gets and sets the ReflectedTemperautre of the Measurement
		/// </summary>
		[HideInEditor]
		[Fwr]
		[Temperature]
        [JsonIgnore]
        [LocalizedLabel("Fields_ReflectedTemperature")]
		public double refl
        {
			get { return this.ReflectedTemperature; }
			set { this.ReflectedTemperature = value; }
		}

		#endregion
    }
}
