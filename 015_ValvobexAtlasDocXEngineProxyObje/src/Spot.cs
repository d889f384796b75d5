namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    using Newtonsoft.Json;
    using Valvobex.Atlas.Image.Measurements;

    /// <summary>
    /// Provides limited access to IR measurement for drawing shapes
    /// </summary>
    public class Spot : Measurement
    {
        /// <summary>
        /// Temperature for the spot
        /// </summary>
        private double? tempPriv;
        #region Backing Store Variables

        /// <summary>
        /// Spot to retrieve data from
        /// </summary>
        private MeasurementSpot m;

        /// <summary>
        /// Backing Store for X
        /// </summary>
        private int? xPriv;

        /// <summary>
        /// Backing Store for Y
        /// </summary>
        private int? yPriv;
        #endregion

        /// <summary>
        /// Initializes a new instance of the Spot class.
        /// Parameterless constructor for serialization
        /// </summary>
        public Spot()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Spot class.
        /// This is used for making proxy objects
        /// </summary>
        /// <param name="m">Spot measurement to make a proxy for</param>
        /// <param name="o">Image to callback to get other statistics</param>
        internal Spot(MeasurementSpot m, BaseProxyObject o)
            : base(m, o)
        {
            // m is null only after the parameterless constructor or after Dispose; each getter
            // then yields 0 for anything not yet cached.
            this.m = m;
        }

        /// <summary>
        /// Cleans up this spot proxy
        /// </summary>
        public override void Dispose()
        {
            // Values already read stay cached; only those not yet read fall back to 0.
            base.Dispose();
            this.m = null;
        }

        #region Properties

        /// <summary>
        /// Gets or sets Temperature of the Spot.
        /// </summary>
        [Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Fields_Measurement_Temperature")]
        public double Temperature
        {
            get
            {
                // Read once from m.Value and cached; a set value wins from then on.
                if (tempPriv == null)
                {
                    tempPriv = (m == null ? 0 : m.Value.Value);
                }

                return (double)tempPriv;
            }

            set
            {
                tempPriv = value;
            }
        }

       

        /// <summary>
        /// Gets value of the Spot.
        /// Provided for JSON deserialization backwards compatibility of WordTemplateEngine
        /// </summary>
        [JsonIgnore]
        [HideInEditor]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Fields_Measurement_Value")]
        [Temperature]
        public double Value
        {
            get
            {
                // Get-only and JsonIgnore, so the serializer neither writes nor reads it; it
                // follows Temperature, including a value set there.
                return Temperature;
            }
        }

        /// <summary>
        /// Gets or sets X-coordinate of the Spot.
        /// </summary>
        [Label("X1")]
        public int X
        {
            get
            {
                if (xPriv == null)
                {
                    // Labelled "X1", the same label Line.X1 carries, while the lowercase alias x1
                    // is labelled "X".
                    xPriv = (m == null ? 0 : m.Point.X);
                }

                return (int)xPriv;
            }

            set
            {
                xPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Y-coordinate of the Spot.
        /// </summary>
        [Label("Y1")]
        public int Y
        {

            get
            {
                if (yPriv == null)
                {
                    yPriv = (m == null ? 0 : m.Point.Y);
                }

                return (int)yPriv;
            }

            set
            {
                yPriv = value;
            }
        }

        #endregion

        #region Aliases
        
        /// <summary>
        /// Gets or sets x1 of the Spot.
        /// </summary>
        /// <see cref="InsertTextToken"/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Spot.X"/>
        [JsonIgnore]
        [Fwr]
        [HideInEditor]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("X")]
        public int x1
        {
            get
            {
                // x1, y1 and temp read and write X, Y and Temperature, so each pair shares one
                // cached value; JsonIgnore keeps a single serialized copy.
                return this.X;
            }

            set
            {
                this.X = value;
            }
        }

        /// <summary>
        /// Gets or sets y1 of the Spot
        /// </summary>
        /// <see cref="InsertTextToken"/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Spot.Y"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("Y")]
        [JsonIgnore]
        [HideInEditor]
        [Fwr]
        public int y1
        {
            get
            {
                return this.Y;
            }

            set
            {
                this.Y = value;
            }
        }
        /// <summary>
        /// Gets or sets temp of the Spot
        /// </summary>
        /// <see cref="InsertTextToken"/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Spot.Temperature"/>
        [Fwr]
        [JsonIgnore]
        [Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Fields_Measurement_Temperature")]
        public double temp
        {
            get
            {
                return this.Temperature;
            }

            set
            {
                this.Temperature = value;
            }
        }
        #endregion
    }
}
