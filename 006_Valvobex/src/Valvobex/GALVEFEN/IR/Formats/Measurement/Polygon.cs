/*
 * Measures a polygonal region of a radiometric image. Vertices are kept in unrotated, unmirrored
 * image space, and the Points property converts them to and from the displayed orientation. For
 * statistics or raw values, the vertices are turned into scan lines by the resolver and passed to
 * the radiometric source. The scan-line item counts are summed into the pixel count. Statistic
 * getters call UpdateIfNeeded before reading the cached statistics. Assigning Points sets the
 * dirty flag, and Update clears it. Dispose releases the scan-line resolver after the base
 * measurement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using ScanLineResolver = Valvobex.Cronos.Measurements.ScanLineResolver;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    public partial class Polygon : Measurement, IPolygon
    {
        protected Rectangle _rectangle;
        /// <summary>
        /// Buffer returned by GetValues. Each call replaces it with a new array sized to the
        /// current pixel count, so a caller holding an earlier result keeps the old array.
        /// </summary>
        protected IRValue[] _values;
        /// <summary>
        /// Vertices in unrotated image space. The Points setter clears and refills this list, and
        /// leaves it empty when fewer than three vertices are given.
        /// </summary>
        protected List<Point> _points;
        /// <summary>
        /// Turns the vertex list into scan lines. This instance owns it and disposes it in Dispose.
        /// </summary>
        protected readonly ScanLineResolver _scanLineResolver;
        /// <summary>
        /// Both Update and CalculateNumberOfPixels rewrite this as the sum of the scan-line Items.
        /// </summary>
        protected int _numPixels;
        protected global::Valvobex.Cronos.Measurements.Polygon pol;
        protected bool _isHotSpotEnabled;
        protected bool _isHotSpotMarkerVisible;
        protected bool _isColdSpotEnabled;
        protected bool _isColdSpotMarkerVisible;
        protected bool _isAverageEnabled;

        public override void Update()
        {
            // Scan lines are rebuilt from the current vertices on every update, so a newly
            // assigned Points list takes effect here.
            var scanLines = _scanLineResolver.ResolveScanLines(_points);
            _statistics = _radiometric.GetStatistics(scanLines);
            _numPixels = 0;
            // Each scan line adds its Items count. For example, lines holding 4, 5 and 6 items
            // give 15 pixels.
            for (var i = 0; i < scanLines.Length; i++)
            {
                _numPixels += scanLines[i].Items;
            }
            _isdirty = false;
        }

        public override IRValue[] GetValues()
        {
            // The array must match the pixel count before the radiometric source fills it. A
            // polygon with no vertices or no covered pixels gives zero, and the method then
            // returns null rather than an empty array.
            var count = CalculateNumberOfPixels();
            if (count <= 0)
            {
                return null;
            }
            _values = new IRValue[count];
            // Each slot gets its own IRValue instance for the radiometric source to fill.
            for (var i = 0; i < count; i++)
            {
                _values[i] = new IRValue();
            }
            _scanLineResolver.ResolveScanLines(_points);
            _radiometric.GetValues(_scanLineResolver.ResolveScanLines(_points), _values);
            return _values;
        }

        public virtual IRValue Min
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Min;
            }
        }

        public virtual IRValue Max
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Max;
            }
        }

        public virtual IRValue Average
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Avg;
            }
        }

        public virtual IRValue StdDev
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.StdDev;
            }
        }

        public virtual IRValue Sum
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Sum;
            }
        }

        public virtual int NumPixels
        {
            get
            {
                UpdateIfNeeded();
                return _numPixels;
            }
        }

        public virtual Point Coldspot
        {
            get
            {
                // The statistics position is in origin space. It is rotated first and then
                // mirrored to give the displayed position.
                UpdateIfNeeded();
                var coldSpot = _statistics.ColdSpot;
                var rotated = GetRotatePosition(coldSpot);
                return GetMirrorPosition(rotated, _flipType);
            }
        }

        public virtual Point Hotspot
        {
            get
            {
                UpdateIfNeeded();
                var hotSpot = _statistics.HotSpot;
                var rotated = GetRotatePosition(hotSpot);
                return GetMirrorPosition(rotated, _flipType);
            }
        }

        public virtual bool IsHotSpotEnabled
        {
            get
            {
                return _isHotSpotEnabled;
            }
            set
            {
                _isHotSpotEnabled = value;
            }
        }

        public virtual bool IsHotSpotMarkerVisible
        {
            get
            {
                return _isHotSpotMarkerVisible;
            }
            set
            {
                _isHotSpotMarkerVisible = value;
            }
        }

        public virtual bool IsColdSpotEnabled
        {
            get
            {
                return _isColdSpotEnabled;
            }
            set
            {
                _isColdSpotEnabled = value;
            }
        }

        public virtual bool IsColdSpotMarkerVisible
        {
            get
            {
                return _isColdSpotMarkerVisible;
            }
            set
            {
                _isColdSpotMarkerVisible = value;
            }
        }

        public virtual bool IsAverageEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public virtual bool IsAreaEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public virtual float AreaDistance
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }

        public virtual short AreaX
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual short AreaY
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual bool Valid
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public virtual short ValiedRadius
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual float AreaM2
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }

        public virtual float Fov
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }

        public virtual float ObjectDistance
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }

        public virtual List<Point> Points
        {
            get
            {
                // Returns a fresh list of the vertices rotated into display orientation, so
                // changing the returned list does not change the measurement.
                return new List<Point>(GetRotateVerticesPosition(_points));
            }
            set
            {
                // The old vertices are dropped and the measurement is marked dirty even when the
                // new value is rejected below.
                _points.Clear();
                _isdirty = true;
                // Fewer than three points cannot enclose an area. A null list, or a list of one or
                // two points, leaves the polygon with no vertices.
                if (value != null && value.Count >= 3)
                {
                    // Incoming points are in displayed orientation and are converted back to
                    // origin space before being stored.
                    var originPoints = GetOriginVerticesPositionFromRotated(value);
                    _points.AddRange(originPoints);
                }
            }
        }

        public virtual List<ScanLine> ScanLines
        {
            get
            {
                // Update runs on every read, whatever the dirty flag says. The scan lines are then
                // resolved again to build the returned copy.
                Update();
                var scanLines = _scanLineResolver.ResolveScanLines(_points);
                var result = new List<ScanLine>();
                for (var i = 0; i < scanLines.Length; i++)
                {
                    result.Add(scanLines[i]);
                }
                return result;
            }
        }

        /// <summary>
        /// Sums the scan-line item counts without touching the statistics or the dirty flag.
        /// GetValues uses the result to size its buffer.
        /// </summary>
        protected int CalculateNumberOfPixels()
        {
            var scanLines = _scanLineResolver.ResolveScanLines(_points);
            _numPixels = 0;
            for (var i = 0; i < scanLines.Length; i++)
            {
                _numPixels += scanLines[i].Items;
            }
            return _numPixels;
        }

        public void ClearCachedState()
        {
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the resolver even if the base disposal throws.
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                    ((IDisposable)_scanLineResolver).Dispose();
                }
            }
            else
            {
                // When disposing is false, only the base disposal runs and the resolver is not
                // touched.
                base.Dispose(false);
            }
        }
    }
}
