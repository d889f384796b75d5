namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    using Newtonsoft.Json;
    using Valvobex.Atlas.Image.Measurements;

    /// <summary>
    /// Provides limited access to IR measurement for drawing shapes
    /// </summary>
    public class Rectangle : Measurement
    {
        /// <summary>
        /// Temperature average for the rectangle
        /// </summary>
        private double? avgPriv;

        /// <summary>
        /// Temperature maximum for the rectangle
        /// </summary>
        private double? maxPriv;

        /// <summary>
        /// Temperature minimum for the rectangle
        /// </summary>
        private double? minPriv;

        #region Backing Store Variables

        /// <summary>
        /// Backing Store for Left
        /// </summary>
        private int? leftPriv;

        /// <summary>
        /// Backing Store for Top
        /// </summary>
        private int? topPriv;

        /// <summary>
        /// Backing Store for Width
        /// </summary>
        private int? widthPriv;

        /// <summary>
        /// Backing Store for Height
        /// </summary>
        private int? heightPriv;

        /// <summary>
        /// Backing Store for Area
        /// </summary>
        private double? areaPriv;

        /// <summary>
        /// Rectangle to retrieve data from
        /// </summary>
        private MeasurementRectangle m;
        #endregion

        /// <summary>
        /// Initializes a new instance of the Rectangle class.
        /// Parameterless constructor for serialization
        /// </summary>
        public Rectangle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Rectangle class.
        /// This is used for making proxy objects
        /// </summary>
        /// <param name="m">Rectangle measurement to make a proxy for</param>
        /// <param name="o">Image to callback to get other statistics</param>
        internal Rectangle(MeasurementRectangle m, BaseProxyObject o)
            : base(m, o)
        {
            // m is null only after the parameterless constructor or after Dispose; each getter
            // then yields 0 for anything not yet cached.
            this.m = m;
        }

        /// <summary>
        /// Cleans up this rectangle proxy
        /// </summary>
        public override void Dispose()
        {
            // Values already read stay cached; only properties not yet read fall back to 0 once m
            // is cleared.
            base.Dispose();
            this.m = null;
        }

        #region Properties

        /// <summary>
        /// Gets or sets Average of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Average")]
        public double Average
        {
            get
            {
                // A null backing field means "not yet read". The first read copies from m, or 0
                // when m is null, and later reads never go back to m. A set value replaces the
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
        /// Gets or sets Max of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Maximum")]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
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
        /// Gets or sets Min of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Minimum")]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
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
        /// Gets or sets Left of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Left")]
        public int Left
        {
            get
            {
                if (this.leftPriv == null)
                {
                    // Left and Top come from m.Location, its X and Y; each is cached separately,
                    // so setting one leaves the other as read.
                    this.leftPriv = (this.m == null ? 0 : this.m.Location.X);
                }

                return (int)this.leftPriv;
            }

            set
            {
                this.leftPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Top of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Top")]
        public int Top
        {
            get
            {
                if (this.topPriv == null)
                {
                    this.topPriv = (this.m == null ? 0 : this.m.Location.Y);
                }

                return (int)this.topPriv;
            }

            set
            {
                this.topPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Width of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Width")]
        public int Width
        {
            get
            {
                if (this.widthPriv == null)
                {
                    // Width and Height are cached independently and do not feed into Area.
                    this.widthPriv = (this.m == null ? 0 : this.m.Width);
                }

                return (int)this.widthPriv;
            }

            set
            {
                this.widthPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Height of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Height")]
        public int Height
        {
            get
            {
                if (this.heightPriv == null)
                {
                    this.heightPriv = (this.m == null ? 0 : this.m.Height);
                }

                return (int)this.heightPriv;
            }

            set
            {
                this.heightPriv = value;
            }
        }

        /// <summary>
        /// Gets or sets Area of the rectangle.
        /// </summary>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Area]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Area")]
        public double Area
        {
            get
            {
                if (this.areaPriv == null)
                {
                    // Taken from ObjectArea, not from Width times Height, so setting Width to 10
                    // and Height to 5 leaves Area as first read rather than 50.
                    this.areaPriv = (this.m == null ? 0 : this.m.ObjectArea.Value);
                }

                return (double)this.areaPriv;
            }

            set
            {
                this.areaPriv = value;
            }
        }

        #endregion

        #region Aliases

        /// <summary>
        /// Gets or sets min of the rectangle.
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Min"/>
        [JsonIgnore]
        [HideInEditor]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Minimum")]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Fwr]
        public double min
        {
            get
            {
                // Each lowercase alias reads and writes its capitalised property, so both names
                // share one cached value. JsonIgnore keeps a single serialized copy under the
                // capitalised name; HideInEditor keeps the alias out of editor lists.
                return this.Min;
            }

            set
            {
                // Identical to setting Min, including replacing the value that came from m.
                this.Min = value;
            }
        }

        /// <summary>
        /// Gets or sets max of the rectangle.
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Max"/>
        [JsonIgnore]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [Fwr]
        [HideInEditor]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Maximum")]
        public double max
        {
            get
            {
                // The alias repeats the Temperature marker and label of Max, so a field reached by
                // either name is labelled and treated alike.
                return this.Max;
            }

            set
            {
                this.Max = value;
            }
        }

        /// <summary>
        /// Gets or sets avg of the rectangle.
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Average"/>
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Temperature]
        [JsonIgnore]
        [Fwr]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Average")]
        [HideInEditor]
        public double avg
        {
            get
            {
                return this.Average;
            }

            set
            {
                this.Average = value;
            }
        }

        /// <summary>
        /// Gets or sets left of the rectangle.
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Left"/>
        [JsonIgnore]
        [Fwr]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Left")]
        [HideInEditor]
        public int left
        {
            get
            {
                return this.Left;
            }

            set
            {
                this.Left = value;
            }
        }

        /// <summary>
        /// Gets or sets top of the rectangle
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Top"/>
        [JsonIgnore]
        [Fwr]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Top")]
        [HideInEditor]
        public int top
        {
            get
            {
                return this.Top;
            }

            set
            {
                this.Top = value;
            }
        }

        /// <summary>
        /// Gets or sets width of the rectangle
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Width"/>
        [JsonIgnore]
        [HideInEditor]
        [Fwr]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Width")]
        public int width
        {
            get
            {
                return this.Width;
            }

            set
            {
                this.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets Height of the rectangle
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Height"/>
        [Fwr]
        [HideInEditor]
        [JsonIgnore]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Height")]
        public int height
        {
            get
            {
                return this.Height;
            }

            set
            {
                this.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets Area of the rectangle.
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="Valvobex.Atlas.DocXEngine.ProxyObjects.Rectangle.Area"/>
        [Fwr]
        [JsonIgnore]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.LocalizedLabel("Common_Area")]
        [Valvobex.Atlas.DocXEngine.ProxyObjects.Area]
        [HideInEditor]
        public double area
        {
            get
            {
                // Carries the same Area marker as Area, so either name gets the same unit marker.
                return this.Area;
            }

            set
            {
                this.Area = value;
            }
        }
        #endregion
    }
}
