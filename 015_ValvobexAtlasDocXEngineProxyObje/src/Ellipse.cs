using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Newtonsoft.Json;
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Proxy object to encapsulate Atlas.Imaging.Measurements.MeasurementEllipse.
    /// All underlaying properties that affect Atlas.Imaging.Measurements.MeasurementEllipse classes are represented
    /// in this class and synchornized back to the parent measurement during the writing of the adjusted document.
    /// </summary>
    public class Ellipse : Measurement
    {
        /// <summary>
        /// Lazily cached copies of the shape values. Any setter overrides the shape, and later
        /// shape changes are not seen.
        /// </summary>
        private double? avgPriv;
        private double? maxPriv;
        private double? minPriv;
        private int? leftPriv;
        private int? topPriv;
        private int? widthPriv;
        private int? heightPriv;
        private double? areaPriv;
        private MeasurementEllipse m;

        /// <summary>
        /// Default constructor for use in creating data binding classes, as required by Telerik.
        /// </summary>
        public Ellipse()
        {

        }

        internal Ellipse(MeasurementEllipse m, BaseProxyObject o)
            : base(m, o)
        {
            this.m = m;
        }

        /// <summary>
        /// Clears reference to parent class to clean memory for automation.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.m = null;
        }

        /// <summary>
        /// gets and sets the Average value of the ellipse.
        /// </summary>
        [LocalizedLabel("Common_Average")]
        [Temperature]
        public double Average
        {
            get
            {
                // Throws when the shape's Average has no value, because .Value is read on a
                // Nullable that has none.
                return this.avgPriv == null ? (this.avgPriv = this.m == null ? 0 : this.m.Average.Value).Value : this.avgPriv.Value;
            }
            set { this.avgPriv = value; }
        }

        /// <summary>
        /// gets and sets the Max value of the ellisp.
        /// </summary>
        [LocalizedLabel("Common_Maximum")]
        [Temperature]
        public double Max
        {
            get
            {
                return this.maxPriv == null ? (this.maxPriv = this.m == null ? 0 : this.m.Max.Value).Value : this.maxPriv.Value;
            }
            set { this.maxPriv = value; }
        }

        /// <summary>
        /// gets and sets the Min value of the ellisp.
        /// </summary>
        [LocalizedLabel("Common_Minimum")]
        [Temperature]
        public double Min
        {
            get
            {
                return this.minPriv == null ? (this.minPriv = this.m == null ? 0 : this.m.Min.Value).Value : this.minPriv.Value;
            }
            set { this.minPriv = value; }
        }

        /// <summary>
        /// gets and sets the position of the ellipse's left edge.
        /// </summary>
        [LocalizedLabel("Common_Left")]
        public int Left
        {
            get
            {
                // The shape's Location gives the left (X) and top (Y) position in image
                // coordinates; these are cached separately, so setting Left does not change Top.
                return this.leftPriv == null ? (this.leftPriv = this.m == null ? 0 : this.m.Location.X).Value : this.leftPriv.Value;
            }
            set { this.leftPriv = value; }
        }

        /// <summary>
        /// gets and sets the position of the ellipse's top edge.
        /// </summary>
        [LocalizedLabel("Common_Top")]
        public int Top
        {
            get
            {
                return this.topPriv == null ? (this.topPriv = this.m == null ? 0 : this.m.Location.Y).Value : this.topPriv.Value;
            }
            set { this.topPriv = value; }
        }

        /// <summary>
        /// gets and sets the Ellipse's Width.
        /// </summary>
        [LocalizedLabel("Common_Width")]
        public int Width
        {
            get
            {
                return this.widthPriv == null ? (this.widthPriv = this.m == null ? 0 : this.m.Width).Value : this.widthPriv.Value;
            }
            set { this.widthPriv = value; }
        }

        /// <summary>
        /// gets and sets the Ellipse's Height.
        /// </summary>
        [LocalizedLabel("Common_Height")]
        public int Height
        {
            get
            {
                return this.heightPriv == null ? (this.heightPriv = this.m == null ? 0 : this.m.Height).Value : this.heightPriv.Value;
            }
            set { this.heightPriv = value; }
        }

        /// <summary>
        /// gets and sets the object area for the ellipse.
        /// </summary>
        [Area]
        [LocalizedLabel("Common_Area")]
        public double Area
        {
            get
            {
                // ObjectArea is the shape's object area, not Width × Height, and it is cached
                // independently of them.
                return this.areaPriv == null ? (this.areaPriv = this.m == null ? 0 : this.m.ObjectArea.Value).Value : this.areaPriv.Value;
            }
            set { this.areaPriv = value; }
        }

        #region FWR legacy data bindings, hide from ui and data text

        /// <summary>
        /// gets and sets the Min value of the ellisp.
        /// </summary>
        [LocalizedLabel("Common_Minimum")]
        [Fwr]
        [Temperature]
        [HideInEditor]
        [JsonIgnore]
        public double min
        {
            // Lower-case legacy names mirror the main properties and share their caches, so a
            // write through either one changes both.
            get { return this.Min; }
            set { this.Min = value; }
        }

        /// <summary>
        /// gets and sets the Max value of the ellisp.
        /// </summary>
        [LocalizedLabel("Common_Maximum")]
        [JsonIgnore]
        [Fwr]
        [Temperature]
        [HideInEditor]
        public double max
        {
            get { return this.Max; }
            set { this.Max = value; }
        }

        /// <summary>
        /// gets and sets the Average value of the ellipse.
        /// </summary>
        [Fwr]
        [LocalizedLabel("Common_Average")]
        [Temperature]
        [HideInEditor]
        [JsonIgnore]
        public double avg
        {
            get { return this.Average; }
            set { this.Average = value; }
        }

        /// <summary>
        /// gets and sets the position of the ellipse's left edge.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Common_Left")]
        [Fwr]
        [JsonIgnore]
        public int left
        {
            get { return this.Left; }
            set { this.Left = value; }
        }

        /// <summary>
        /// gets and sets the position of the ellipse's top edge.
        /// </summary>
        [HideInEditor]
        [JsonIgnore]
        [LocalizedLabel("Common_Top")]
        [Fwr]
        public int top
        {
            get { return this.Top; }
            set { this.Top = value; }
        }

        /// <summary>
        /// gets and sets the Ellipse's Width.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Common_Width")]
        [JsonIgnore]
        [Fwr]
        public int width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        /// <summary>
        /// gets and sets the Ellipse's Height.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Common_Height")]
        [JsonIgnore]
        [Fwr]
        public int height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        /// <summary>
        /// gets and sets the object area for the ellipse.
        /// </summary>
        [HideInEditor]
        [Area]
        [JsonIgnore]
        [LocalizedLabel("Common_Area")]
        [Fwr]
        public double area
        {
            get { return this.Area; }
            set { this.Area = value; }
        }
        #endregion
    }
}
