namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    using System.Linq;
    using Valvobex.Atlas.Image.Measurements;
    using Valvobex.Atlas.Wpf.UI.Interfaces;
    using Valvobex.Atlas.Wpf.UI.Extensions;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Provides limited access to IR measurement for drawing laser line
    /// </summary>
    public class Line : Measurement, IProfileLineData
    {
        /// <summary>
        /// Temperature average for the line
        /// </summary>
        private double? avgPriv;

        /// <summary>
        /// Temperature maximum for the line
        /// </summary>
        private double? maxPriv;

        /// <summary>
        /// Temperature minimum for the line
        /// </summary>
        private double? minPriv;


        #region Backing Store Variables
        /// <summary>
        /// Backing Store for StartX
        /// </summary>
        private int? startXPriv;

        /// <summary>
        /// Backing Store for StartY
        /// </summary>
        private int? startYPriv;

        /// <summary>
        /// Backing Store for EndX
        /// </summary>
        private int? endXPriv;

        /// <summary>
        /// Backing Store for EndY
        /// </summary>
        private int? endYPriv;

        /// <summary>
        /// Backing Store for Length
        /// </summary>
        private double? lengthPriv;

        /// <summary>
        /// Line measurement to retrieve data from
        /// </summary>
        private MeasurementLine m;

        /// <summary>
        /// Holder for value array.
        /// </summary>
        private List<double> values;

        #endregion

        /// <summary>
        /// Initializes a new instance of the Line class.
        /// Parameterless constructor for serialization
        /// </summary>
        public Line()
        {
        }
        /// <summary>
        /// Initializes a new instance of the Line class.
        /// This is used for making proxy objects
        /// </summary>
        /// <param name="m">Line measurement to make a proxy for</param>
        /// <param name="o">Image to callback to get other statistics</param>

        internal Line(MeasurementLine m, BaseProxyObject o)
            : base(m, o)
        {
            // m is null only after the parameterless constructor or after Dispose; every getter
            // then falls back to 0, and Values to null.
            this.m = m;

        }

        /// <summary>
        /// Cleans up this line proxy
        /// </summary>
        public override void Dispose()
        {
            // Values already read stay cached after this; properties not yet read fall back to 0
            // because m is gone.
            base.Dispose();
            this.m = null;
        }

        #region Plottable Properties
        #region Properties

        /// <summary>
        /// Gets or sets Average of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Average")]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        public double Average
        {
            get
            {
                // A null backing field means "not yet read". The first read copies from m, or 0
                // when m is null, and later reads never consult m again. A set value replaces the
                // cache and wins from then on.
                if (this.avgPriv == null)
                {
                    this.avgPriv = (this.m == null ? 0 : this.m.Average.Value);
                }

                return (double)this.avgPriv;
            }

            set
            {
                this.avgPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Max of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Maximum")]
        public double Max
        {
            get
            {
                if (this.maxPriv == null)
                {
                    this.maxPriv = (this.m == null ? 0 : this.m.Max.Value);
                }

                return (double)this.maxPriv;
            }

            set
            {
                this.maxPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Min of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Minimum")]
        public double Min
        {
            get
            {
                if (this.minPriv == null)
                {
                    this.minPriv = (this.m == null ? 0 : this.m.Min.Value);
                }

                return (double)this.minPriv;
            }

            set
            {
                this.minPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets X1 of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("X1")]
        public int X1
        {
            get
            {
                if (this.startXPriv == null)
                {
                    // Each coordinate is cached on its own, so setting X1 leaves Y1, X2, Y2 and
                    // Length unchanged.
                    this.startXPriv = (this.m == null ? 0 : this.m.Start.X);
                }

                return (int)this.startXPriv;
            }

            set
            {
                this.startXPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Y1 of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("Y1")]
        public int Y1
        {
            get
            {
                if (this.startYPriv == null)
                {
                    this.startYPriv = (this.m == null ? 0 : this.m.Start.Y);
                }

                return (int)this.startYPriv;
            }

            set
            {
                this.startYPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets X2 of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("X2")]
        public int X2
        {
            get
            {
                if (this.endXPriv == null)
                {
                    this.endXPriv = (this.m == null ? 0 : this.m.End.X);
                }

                return (int)this.endXPriv;
            }

            set
            {
                this.endXPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Y2 of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("Y2")]
        public int Y2
        {
            get
            {
                if (this.endYPriv == null)
                {
                    this.endYPriv = (this.m == null ? 0 : this.m.End.Y);
                }

                return (int)this.endYPriv;
            }

            set
            {
                this.endYPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Length of the line.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Distance]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Length")]
        public double Length
        {
            get
            {
                if (this.lengthPriv == null)
                {
                    // Taken from ObjectLength, not computed from the end points, so setting X2 to
                    // 100 leaves Length at whatever the first read returned.
                    this.lengthPriv = (this.m == null ? 0 : this.m.ObjectLength.Value);
                }

                return (double)this.lengthPriv;
            }

            set
            {
                this.lengthPriv = value;
            }
        }

        #endregion

        #region Aliases

        /// <summary>
        /// Gets or sets min of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Min"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Minimum")]
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        public double min
        {
            // Each lowercase alias reads and writes its capitalised property, so both names share
            // one cached value. JsonIgnore keeps a single serialized copy under the capitalised
            // name; HideInEditor keeps the alias out of editor lists.
            get
            {
                return Min;
            }

            set
            {
                Min = value;
            }
        }

        /// <summary>
        /// Gets or sets max of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Max"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Maximum")]
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        public double max
        {
            get
            {
                return Max;
            }

            set
            {
                Max = value;
            }
        }

        /// <summary>
        /// Gets or sets avg of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Average"/>
        [LocalizedLabel("Common_Average")]
        [HideInEditor]
        [JsonIgnore]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Fwr]
        public double avg
        {
            get
            {
                return Average;
            }

            set
            {
                Average = value;
            }
        }

        /// <summary>
        /// Gets or sets X1 of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.X1"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("X1")]
        [Fwr]
        [JsonIgnore]
        [HideInEditor]
        public int x1
        {
            get
            {
                return X1;
            }

            set
            {
                X1 = value;
            }
        }

        /// <summary>
        /// Gets or sets Y1 of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Y1"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("Y1")]
        [HideInEditor]
        [Fwr]
        [JsonIgnore]
        public int y1
        {
            get
            {
                return Y1;
            }

            set
            {
                Y1 = value;
            }
        }

        /// <summary>
        /// Gets or sets X2 of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.X2"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("X2")]
        [HideInEditor]
        [Fwr]
        [JsonIgnore]
        public int x2
        {
            get
            {
                return X2;
            }

            set
            {
                X2 = value;
            }
        }

        /// <summary>
        /// Gets or sets Y2 of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Y2"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Label("Y2")]
        [Fwr]
        [JsonIgnore]
        [HideInEditor]
        public int y2
        {
            get
            {
                return Y2;
            }

            set
            {
                Y2 = value;
            }
        }

        /// <summary>
        /// Gets or sets length of the line.
        /// </summary>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Line.Length"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Length")]
        [Fwr]
        [HideInEditor]
        [JsonIgnore]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Distance]
        public double length
        {
            get
            {
                return Length;
            }

            set
            {
                Length = value;
            }
        }
        #endregion
        #endregion
        #region IProfileLineData Members
        /// <summary>
        /// Gets or sets profile values
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Values")]
        [HideInEditor]
        public List<double> Values
        {
            get
            {
                // Filled only on a successful read. When Root is not IR, there is no
                // ThermalImageFile, or m is null, null is returned and not cached, so the next
                // read tries again.
                if (values == null)
                {
                    if (Root is IR)
                    {
                        var r = Root as IR;
                        if (r.ThermalImageFile != null && m != null)
                        {
                           // The measurement's own Min and Max are the bounds passed to Filter;
                           // .Value throws when either is null, so both must be present on m.
                           values = m.GetValues().Filter(m.Min.Value, m.Max.Value).ToList();
                        }
                    }
                }
                return values;
            }

            set
            {
                // A set list, including an empty one, is kept as is; setting null brings back the
                // lazy read.
                values = value;
            }
        }
        #endregion
    }
}
