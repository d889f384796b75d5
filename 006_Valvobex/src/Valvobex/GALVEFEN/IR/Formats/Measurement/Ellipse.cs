namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    using Cronos.IR;
    using Cronos.IR.Formats;
    using ScanLineResolver = Valvobex.Cronos.Measurements.ScanLineResolver;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    /// <summary>
    /// Ellipse statistics and measurement area... (inherits from Measurement)
    /// </summary>
    [DefaultMemberAttribute("Item")]
    public class Ellipse : Measurement, Cronos.IR.Formats.IEllipse
    {
        private Rectangle _rectangle;
        private ScanLineResolver _scanLineResolver;
        private IRValue[] _values;
        private int _numPixels;
        private bool _isHotSpotEnabled;
        private bool _isHotSpotMarkerVisible;
        private bool _isColdSpotEnabled;
        private bool _isColdSpotMarkerVisible;
        private bool _isAverageEnabled;

        /// <summary>
        /// Creates an ellipse.
        /// </summary>
        /// <param name="name">Name of the ellipse.</param>
        /// <param name="guid">Ellipse storage guid.</param>
        /// <param name="rectangle">Rectangle of the ellipse.</param>
        /// <param name="radiometric">Radiometric data.</param>
        /// <param name="rotationType">Rotation type.</param>
        /// <param name="flipType">Mirror mode.</param>
        public Ellipse(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric,
                            RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _numPixels = 0;
            _isHotSpotEnabled = true;
            _isHotSpotMarkerVisible = true;
            _isColdSpotEnabled = true;
            _isColdSpotMarkerVisible = true;
            _isAverageEnabled = true;

            try
            {
                // The rectangle is stored in unrotated origin coordinates; EllipseRect converts
                // back on read.
                Rectangle origin = this.GetOriginPosition(rectangle);
                _rectangle = origin;
                _radiometric = radiometric;
                _name = name;
                _statistics = new StatisticsValues();

                // Needed when calculating points and states
                _scanLineResolver = new ScanLineResolver();

                //First time calculate points and spots.
                _isdirty = true;
            }
            catch
            {
                // If setup fails, the base is disposed before the exception is passed on.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Creates an ellipse.
        /// </summary>
        /// <param name="guid">Ellipse storage guid.</param>
        /// <param name="rotationType">Rotation type.</param>
        /// <param name="flipType">Mirror mode.</param>
        public Ellipse(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _numPixels = 0;
            _isHotSpotEnabled = true;
            _isHotSpotMarkerVisible = true;
            _isColdSpotEnabled = true;
            _isColdSpotMarkerVisible = true;
            _isAverageEnabled = true;

            try
            {
                // These constructors set no radiometric source, so Update and GetValues throw
                // until one is supplied.
                _radiometric = null;
                _name = "";
                _statistics = new StatisticsValues();

                // Needed when calculating points and states
                _scanLineResolver = new ScanLineResolver();

                //First time calculate points and spots.
                _isdirty = true;

                _values = null;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Creates an ellipse.
        /// </summary>
        /// <param name="name">Name of the ellipse.</param>
        /// <param name="rectangle">Rectangle of the ellipse.</param>
        /// <param name="radiometric">Radiometric data.</param>
        /// <param name="rotationType">Rotation type.</param>
        /// <param name="flipType">Mirroring type.</param>
        public Ellipse(string name, Rectangle rectangle, IRadiometric radiometric, RotateFlipType? rotationType,
                        MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _numPixels = 0;
            _isHotSpotEnabled = true;
            _isHotSpotMarkerVisible = true;
            _isColdSpotEnabled = true;
            _isColdSpotMarkerVisible = true;
            _isAverageEnabled = true;

            try
            {
                Rectangle origin = this.GetOriginPosition(rectangle);
                _rectangle = origin;
                _radiometric = radiometric;
                _name = name;
                _statistics = new StatisticsValues();

                // Needed when calculating points and states
                _scanLineResolver = new ScanLineResolver();

                //First time calculate points and spots.
                _isdirty = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Creates an ellipse.
        /// </summary>
        /// <param name="rotationType">Rotation type.</param>
        /// <param name="flipType">Mirroring type.</param>
        public Ellipse(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _numPixels = 0;
            _isHotSpotEnabled = true;
            _isHotSpotMarkerVisible = true;
            _isColdSpotEnabled = true;
            _isColdSpotMarkerVisible = true;
            _isAverageEnabled = true;

            try
            {
                _radiometric = null;
                _name = "";
                _statistics = new StatisticsValues();

                // Needed when calculating points and states
                _scanLineResolver = new ScanLineResolver();

                //First time calculate points and spots.
                _isdirty = true;

                _values = null;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        #region IEllipse members

        /// <summary>
        /// Gets the minimum value within the ellipse.
        /// </summary>
        public virtual IRValue Min
        {
            get
            {
                // Every statistic getter recomputes first when the rectangle has changed.
                UpdateIfNeeded();

                return _statistics.Min;
            }
        }

        /// <summary>
        /// Gets the maximum value within the ellipse.
        /// </summary>
        public virtual IRValue Max
        {
            get
            {
                UpdateIfNeeded();

                return _statistics.Max;
            }
        }
        
        /// <summary>
        /// Gets the average value within the ellipse.
        /// </summary>
        public virtual IRValue Average
        {
            get
            {
                UpdateIfNeeded();

                return _statistics.Avg;
            }
        }

        /// <summary>
        /// Gets the standard deviation value within the ellipse.
        /// </summary>
        public virtual IRValue StdDev
        {
            get
            {
                UpdateIfNeeded();

                return _statistics.StdDev;
            }
        }

        /// <summary>
        /// Gets the sum of values within the ellipse.
        /// </summary>
        public virtual IRValue Sum
        {
            get
            {
                UpdateIfNeeded();

                return _statistics.Sum;
            }
        }

        /// <summary>
        /// Gets the number of pixels.
        /// </summary>
        public virtual int NumPixels
        {
            get
            {
                UpdateIfNeeded();

                return _numPixels;
            }
        }

        /// <summary>
        /// Gets or sets the ellipse rectangle.
        /// </summary>
        public virtual Rectangle EllipseRect
        {
            get
            {
                return this.GetRotatePosition(_rectangle);
            }
            set
            {
                Rectangle origin = this.GetOriginPosition(value);
                _rectangle = origin;
                // Changing the rectangle marks the statistics stale; they are recomputed on the
                // next read.
                _isdirty = true;
            }
        }

        /// <summary>
        /// Gets the location of the minimum value.
        /// </summary>
        public virtual Point Coldspot
        {
            get
            {
                UpdateIfNeeded();

                // Spot positions are stored in origin coordinates and are rotated and then
                // mirrored for the caller.
                Point position = _statistics.ColdSpot;
                position = this.GetRotatePosition(position);
                return this.GetMirrorPosition(position, _flipType);
            }
        }

        /// <summary>
        /// Gets the location of the maximum value.
        /// </summary>
        public virtual Point Hotspot
        {
            get
            {
                UpdateIfNeeded();

                Point position = _statistics.HotSpot;
                position = this.GetRotatePosition(position);
                return this.GetMirrorPosition(position, _flipType);
            }
        }

        #endregion // IEllipse members

        /// <summary>
        /// Updates the different values needed for the ellipse.
        /// </summary>
        public override void Update()
        {
            int i;

            // Statistics and pixel count are taken from the same scan lines so NumPixels matches
            // them.
            ScanLine[] scanleLines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
            _statistics = _radiometric.GetStatistics(scanleLines, _radiometricData);
            _numPixels = 0;
            for (i = 0; i < scanleLines.Length; i++)
            {
                // The pixel count is the sum of the Items of all scan lines.
                _numPixels = scanleLines[i].Items + _numPixels;
            }

            _isdirty = false;
        }

        /// <summary>
        /// Gets the values of pixels in the measurement area.
        /// </summary>
        /// <returns>Pixel values.</returns>
        public override IRValue[] GetValues()
        {
            int i;
            int numPixels;
            ScanLine[] scanLines;

            scanLines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
            numPixels = 0;
            for (i = 0; i < scanLines.Length; i++)
            {
                numPixels = numPixels + scanLines[i].Items;
            }

            IRValue[] values;
            IRValue[] temp = _values;
            // The value buffer is reused while the pixel count stays the same, so the caller gets
            // the same array on later calls.
            if (temp == null || numPixels != temp.Length)
            {
                values = new IRValue[numPixels];
                _values = values;
                for (i = 0; i < _values.Length; i++)
                {
                    _values[i] = new IRValue();
                }
            }

            // The lines are resolved again here; the resolver recomputes them for the same
            // rectangle.
            _radiometric.GetValues(_scanLineResolver.ResolveEllipseScanLines(_rectangle), _values);
            return _values;
        }

        #region IMeasurement members

        /// <summary>
        /// Gets or sets hot spot state.
        /// </summary>
        public virtual bool IsHotSpotEnabled
        {
            get { return _isHotSpotEnabled; }
            set { _isHotSpotEnabled = value; }
        }

        /// <summary>
        /// Gets or sets hot spot marker visibility.
        /// </summary>
        public virtual bool IsHotSpotMarkerVisible
        {
            get { return _isHotSpotMarkerVisible; }
            set { _isHotSpotMarkerVisible = value; }
        }

        /// <summary>
        /// Gets or sets cold spot state.
        /// </summary>
        public virtual bool IsColdSpotEnabled
        {
            get { return _isColdSpotEnabled; }
            set { _isColdSpotEnabled = value; }
        }

        /// <summary>
        /// Gets or sets cold spot marker visibility.
        /// </summary>
        public virtual bool IsColdSpotMarkerVisible
        {
            get { return _isColdSpotMarkerVisible; }
            set { _isColdSpotMarkerVisible = value; }
        }

        /// <summary>
        /// Gets or sets average state.
        /// </summary>
        public virtual bool IsAverageEnabled
        {
            get { return _isAverageEnabled; }
            set { _isAverageEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the area enabled flag (not used in ellipse statistics)
        /// </summary>
        public virtual bool IsAreaEnabled
        {
            get { return false; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the distance area value (not used in ellipse statistics)
        /// </summary>
        public virtual float AreaDistance
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the area x value (not used in ellipse statistics)
        /// </summary>
        public virtual short AreaX
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the area y value (not used in ellipse statistics)
        /// </summary>
        public virtual short AreaY
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the Area validated flag (not used in ellipse statistics)
        /// </summary>
        public virtual bool Valid
        {
            get { return false; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the validated radius (not used in ellipse statistics)
        /// </summary>
        public virtual short ValiedRadius
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the area m2 value (not used in ellipse statistics)
        /// </summary>
        public virtual float AreaM2
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }
        
        /// <summary>
        /// Gets or sets the FOV value (not used in ellipse statistics)
        /// </summary>
        public virtual float Fov
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets or sets the object distance value (not used in ellipse statistics)
        /// </summary>
        public virtual float ObjectDistance
        {
            get { return 0; }
            set { /*no area in ellipse statistics*/ }
        }

        /// <summary>
        /// Gets the scanlines.
        /// </summary>
        public virtual List<ScanLine> ScanLines
        {
            get
            {
                int i;

                // A new list is returned on each call, so caller edits do not reach the resolver's
                // array.
                ScanLine[] scanlines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
                List<ScanLine> resolvedLines = new List<ScanLine>();
                for (i = 0; i < scanlines.Length; i++)
                {
                    resolvedLines.Add(scanlines[i]);
                }

                return resolvedLines;
            }
        }

        #endregion // IMeasurement members

        #region IUnhandledException
        /// <summary>
        /// Releases the resources of the ellipse.
        /// </summary>
        /// <param name="disposing">Dispose called from dispose.</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion // IUnhandledException
    }
}
