using System.Drawing;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Fusion
{
    /// <summary>
    /// Base fusion mode class.
    /// </summary>
    public abstract class FusionMode
    {
        /// <summary>
        /// Raise image fusion parameter changed event callback.
        /// </summary>
        private RaiseImageFusionParameterChangedEventDelegate _fusionParameterChangedEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="FusionMode"/> class.
        /// Constructor is internal to prevent inheriting from outside the assembly.
        /// </summary>
        internal FusionMode()
        {
        }

        /// <summary>
        /// Set raise image fusion parameter changed event callback.
        /// </summary>
        /// <param name="parameterChangedEvent">
        /// Raise image fusion parameter changed event callback.
        /// </param>
        internal void SetRaiseImageFusionParameterChangedEventDelegate(
            RaiseImageFusionParameterChangedEventDelegate parameterChangedEvent)
        {
            // Only one callback is held. A later call replaces it, and null detaches it.
            _fusionParameterChangedEvent = parameterChangedEvent;
        }

        /// <summary>
        /// Raise the image fusion parameter changed event and notify subscribers.
        /// </summary>
        internal void RaiseChangedEvent()
        {
            // With no callback set, property changes are stored without any notification.
            _fusionParameterChangedEvent?.Invoke(this);
        }
    }

    /// <summary>
    /// Thermal only mode.
    /// </summary>
    public class ThermalOnly : FusionMode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalOnly"/> class.
        /// </summary>
        internal ThermalOnly()
        {
        }
    }

    /// <summary>
    /// Base class for mode methods that use colors.
    /// </summary>
    public abstract class FusionWithColorMode : FusionMode
    {
        /// <summary>
        /// Visual colors.
        /// </summary>
        private VisualColorMode _color;

        /// <summary>
        /// Initializes a new instance of the <see cref="FusionWithColorMode"/> class.
        /// </summary>
        /// <param name="colorMode">
        /// Visual color mode.
        /// </param>
        public FusionWithColorMode(VisualColorMode colorMode)
        {
            // The constructor stores the color without raising the changed event.
            _color = colorMode;
        }

        /// <summary>
        /// Gets or sets visual image color mode.
        /// </summary>
        public VisualColorMode Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Every assignment raises the event, even when the value is unchanged.
                _color = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Set new value for <see cref="Color"/> property.
        /// </summary>
        /// <param name="color">
        /// New value for the <see cref="Color"/> property.
        /// </param>
        internal void SetColorSilent(VisualColorMode color)
        {
            // Unlike the Color setter, this does not invoke the callback.
            _color = color;
        }
    }

    /// <summary>
    /// Visual only mode.
    /// </summary>
    public class VisualOnly : FusionWithColorMode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualOnly"/> class.
        /// </summary>
        internal VisualOnly()
            : base(VisualColorMode.Color)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualOnly"/> class.
        /// </summary>
        internal VisualOnly(VisualColorMode colorMode)
            : base(colorMode)
        {
        }
    }

    /// <summary>
    /// Blending mode.
    /// </summary>
    public class Blending : FusionWithColorMode
    {
        /// <summary>
        /// Blending level.
        /// </summary>
        private double _level;

        /// <summary>
        /// Initializes a new instance of the <see cref="Blending"/> class.
        /// </summary>
        internal Blending() 
            : this(50.0) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Blending"/> class.
        /// </summary>
        /// <param name="level">
        /// Blending level.
        /// </param>
        internal Blending(double level)
            : this(level, VisualColorMode.Color)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Blending"/> class.
        /// </summary>
        /// <param name="level">
        /// Blending level.
        /// </param>
        /// <param name="colorMode">
        /// Visual color mode.
        /// </param>
        internal Blending(double level, VisualColorMode colorMode)
            : base(colorMode)
        {
            // The shorter constructors default to level 50 and color mode Color. The level is
            // stored as passed.
            _level = level;
        }

        /// <summary>
        /// Gets or sets blending level.
        /// </summary>
        public double Level
        {
            get
            {
                return _level;
            }
            set
            {
                // Any double is stored and reported. This setter checks no range.
                _level = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// MSX mode
    /// </summary>
    public class Msx : FusionMode
    {
        /// <summary>
        /// MSX alpha.
        /// </summary>
        private double _alpha;

        /// <summary>
        /// Initializes a new instance of the <see cref="Msx"/> class.  
        /// </summary>
        internal Msx() 
            : this(2.0) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Msx"/> class.  
        /// </summary>
        /// <param name="alpha">
        /// MSX alpha value.
        /// </param>
        internal Msx(double alpha)
        {
            // The parameterless constructor gives alpha 2.0. This mode carries no visual color
            // setting.
            _alpha = alpha;
        }

        /// <summary>
        /// Gets or sets current MSX Alpha value.
        /// </summary>
        public double Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// Base for the thermal fusion modes.
    /// </summary>
    public abstract class ThermalFusion : FusionWithColorMode
    {
        /// <summary>
        /// Enable/disable use of blending check.
        /// </summary>
        private bool _useBlending;

        /// <summary>
        /// Defines the new blending value of mode - between 10 and 90.
        /// </summary>
        private double _blending;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalFusion"/> class.
        /// </summary>
        /// <param name="color">
        /// Visual color mode.
        /// </param>
        /// <param name="useBlending">
        /// Select/deselect use of blending.
        /// </param>
        /// <param name="level">
        /// Level blending of the mode - between 10 and 90.
        /// </param>
        internal ThermalFusion(VisualColorMode color, bool useBlending, double level)
            : base(color)
        {
            // Values are stored as passed. Nothing here enforces the 10 to 90 range.
            _useBlending = useBlending;
            _blending = level;
        }

        /// <summary>
        /// Gets or sets thermal fusion mode.
        /// </summary>
        internal FusionLevelSpanMode LevelSpanMode { get; set; }

        /// <summary>
        /// Gets or sets thermal fusion minimum threshold.
        /// </summary>
        internal double Min { get; set; }

        /// <summary>
        /// Gets or sets thermal fusion maximum threshold.
        /// </summary>
        internal double Max { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether use of blending is selected.
        /// </summary>
        public bool UseBlending
        {
            get
            {
                return _useBlending;
            }
            set
            {
                _useBlending = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Gets or sets value indicating blending level of the mode.
        /// Value must be between 10 and 90.
        /// </summary>
        public double Blending
        {
            get
            {
                return _blending;
            }
            set
            {
                _blending = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// Thermal Fusion Above mode.
    /// </summary>
    public class ThermalFusionAbove : ThermalFusion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalFusionAbove"/> class.
        /// </summary>
        /// <param name="threshold">
        /// Threshold above, for this mode.
        /// </param>
        /// <param name="color">
        /// Visual color mode.
        /// </param>
        /// <param name="useBlending">
        /// Select/deselect use of blending.
        /// </param>
        /// <param name="level">
        /// Blending level/
        /// </param>
        internal ThermalFusionAbove(double threshold, VisualColorMode color, bool useBlending, double level)
            : base(color, useBlending, level)
        {
            // Above uses only Min as its threshold, and Max keeps its default.
            LevelSpanMode = FusionLevelSpanMode.Above;
            Min = threshold;
        }

        /// <summary>
        /// Gets or sets mode threshold.
        /// </summary>
        public double Threshold
        {
            get
            {
                // Threshold is an alias of Min, so the two always agree.
                return Min;
            }
            set
            {
                Min = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// Thermal Fusion Below mode.
    /// </summary>
    public class ThermalFusionBelow : ThermalFusion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalFusionBelow"/> class.
        /// </summary>
        /// <param name="threshold">
        /// Threshold below, for this mode.
        /// </param>
        /// <param name="color">
        /// Visual color mode.
        /// </param>
        /// <param name="useBlending">
        /// Select/deselect use of blending.
        /// </param>
        /// <param name="level">
        /// Blending level/
        /// </param>
        internal ThermalFusionBelow(double threshold, VisualColorMode color, bool useBlending, double level)
            : base(color, useBlending, level)
        {
            // Below uses only Max as its threshold, and Min keeps its default.
            LevelSpanMode = FusionLevelSpanMode.Below;
            Max = threshold;
        }

        /// <summary>
        /// Gets or sets mode threshold.
        /// </summary>
        public double Threshold
        {
            get
            {
                // Threshold is an alias of Max, so the two always agree.
                return Max;
            }
            set
            {
                Max = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// Thermal fusion interval mode.
    /// </summary>
    public class ThermalFusionInterval : ThermalFusion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalFusionInterval"/> class.
        /// </summary>
        /// <param name="thresholdMin">
        /// Minimum threshold - lower bound.
        /// </param>
        /// <param name="thresholdMax">
        /// Maximum threshold - upper bound.
        /// </param>
        /// <param name="color">
        /// Visual color mode.
        /// </param>
        /// <param name="useBlending">
        /// Select/deselect use of blending.
        /// </param>
        /// <param name="level">
        /// Blending level/
        /// </param>
        internal ThermalFusionInterval(double thresholdMin, double thresholdMax, VisualColorMode color, bool useBlending, double level)
            : base(color, useBlending, level)
        {
            LevelSpanMode = FusionLevelSpanMode.Interval;
            // The bounds are stored in the given order. Nothing checks that the minimum is below
            // the maximum.
            Min = thresholdMin;
            Max = thresholdMax;
        }

        /// <summary>
        /// Gets or sets thermal range.
        /// </summary>
        public Range<double> Range
        {
            get
            {
                // Builds a new Range from Min and Max on each read, so changing the returned value
                // does not change this mode.
                return new Range<double>(Min, Max);
            }
            set
            {
                // Both bounds are updated before the single event, so the callback never sees a
                // half-updated range.
                Min = value.Minimum;
                Max = value.Maximum;
                // Raise event.
                RaiseChangedEvent();
            }
        }
    }

    /// <summary>
    /// Picture in picture mode.
    /// </summary>
    public class PictureInPicture : FusionWithColorMode
    {
        /// <summary>
        /// Picture in picture are.
        /// </summary>
        private Rectangle _area;

        /// <summary>
        /// Enable/disable use of blending check.
        /// </summary>
        private bool _useBlending;

        /// <summary>
        /// Defines the new blending value of mode - between 10 and 90.
        /// </summary>
        private double _blending;

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureInPicture"/> class.
        /// </summary>
        /// <param name="area">
        /// Picture in picture area.
        /// </param>
        /// <param name="colorMode">
        /// Visual color mode.
        /// </param>
        /// <param name="useBlending">
        /// Enable/disable use of blending.
        /// </param>
        /// <param name="blending">
        /// Blending level.
        /// </param>
        internal PictureInPicture(Rectangle area, VisualColorMode colorMode, bool useBlending, double blending)
            : base(colorMode)
        {
            _area = area;
            // Marks the area as given by a rectangle rather than radii.
            SetRectangle = true;
            _useBlending = useBlending;
            // The blending level is stored as passed. Nothing here enforces the 10 to 90 range.
            _blending = blending;
        }

        /// <summary>
        /// Gets or sets rectangle area of picture-in-picture.
        /// </summary>
        public Rectangle Area
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether use of blending is selected.
        /// </summary>
        public bool UseBlending
        {
            get 
            { 
                return _useBlending;
            }
            set
            {
                _useBlending = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Gets or sets value indicating blending level of the mode.
        /// Value must be between 10 and 90.
        /// </summary>
        public double Blending
        {
            get
            { 
                return _blending;
            }
            set
            {
                _blending = value;
                // Raise event.
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// Gets or sets value indicate if use of rectangle is used instead of radii.
        /// </summary>
        internal bool SetRectangle { get; set; }
    }
}
