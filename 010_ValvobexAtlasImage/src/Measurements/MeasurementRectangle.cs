/*
 * Wraps a rectangular area measurement from the IR library as a MeasurementShape, and also exposes
 * the area's histogram when the area object provides one. The geometry lives in AreaRect, with
 * Location, Width, Height and Rectangle as views of it. Setters write through and call Invalidate,
 * and the statistic and spot getters call UpdateIfNeeded first. Copy, IsEqual and Offset override
 * the base versions to cover the rectangle as well.
 */
using System.Drawing;
using System.Linq;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Measurements
{
    public class MeasurementRectangle : MeasurementShape
    {
        internal readonly IArea _area;

        internal MeasurementRectangle(IArea area, IrsdkWrapper irsdk)
            : base(area, irsdk)
        {
            _area = area;
            // The histogram is the area object itself seen as IHistogram, so it stays bound to
            // this area. When the area does not implement IHistogram, Histogram stays null.
            if (area is IHistogram histogram)
            {
                Histogram = new Histogram(histogram);
            }
        }

        public override void Copy(MeasurementShape source)
        {
            // Base state is copied from any source; the area part is copied only from another
            // rectangle.
            base.Copy(source);
            var rectangle = source as MeasurementRectangle;

            if (rectangle == null)
            {
                return;
            }

            IsAverageEnabled = rectangle.IsAverageEnabled;
            // Height, Width and Location each invalidate only when their value changes. Location
            // comes last, after the size is set.
            Height = rectangle.Height;
            Width = rectangle.Width;
            IsColdSpotEnabled = rectangle.IsColdSpotEnabled;
            IsColdSpotMarkerVisible = rectangle.IsColdSpotMarkerVisible;
            IsHotSpotEnabled = rectangle.IsHotSpotEnabled;
            IsHotSpotMarkerVisible = rectangle.IsHotSpotMarkerVisible;
            Location = rectangle.Location;
        }

        public override bool IsEqual(MeasurementShape source)
        {
            // The type and the rectangle must match before the base comparison runs.
            if (!(source is MeasurementRectangle rectangle))
            {
                return false;
            }
            if (rectangle.Rectangle != Rectangle)
            {
                return false;
            }
            return base.IsEqual(source);
        }

        public override void Offset(Point point)
        {
            // AreaRect is a struct, so it is moved on a copy and assigned back. For example, an
            // offset of (-2, 4) moves (0, 0, 8, 8) to (-2, 4, 8, 8).
            var rect = _area.AreaRect;
            rect.Offset(point);
            _area.AreaRect = rect;
            Invalidate();
        }

        internal Histogram Histogram { get; private set; }

        /// <summary>
        /// Like Min, Max and Average, the hot and cold spots are read after UpdateIfNeeded, so
        /// they reflect the current area after an invalidation.
        /// </summary>
        public Point HotSpot
        {
            get
            {
                UpdateIfNeeded();
                return _area.Hotspot;
            }
        }

        public bool IsHotSpotMarkerVisible
        {
            get => _area.IsHotSpotMarkerVisible;
            set
            {
                _area.IsHotSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsHotSpotEnabled
        {
            get => _area.IsHotSpotEnabled;
            set
            {
                _area.IsHotSpotEnabled = value;
                Invalidate();
            }
        }

        public Point ColdSpot
        {
            get
            {
                UpdateIfNeeded();
                return _area.Coldspot;
            }
        }

        public bool IsColdSpotEnabled
        {
            get => _area.IsColdSpotEnabled;
            set
            {
                _area.IsColdSpotEnabled = value;
                Invalidate();
            }
        }

        public bool IsColdSpotMarkerVisible
        {
            get => _area.IsColdSpotMarkerVisible;
            set
            {
                _area.IsColdSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsAverageEnabled
        {
            get => _area.IsAverageEnabled;
            set
            {
                _area.IsAverageEnabled = value;
                Invalidate();
            }
        }

        public ThermalValue Min
        {
            get
            {
                // UpdateIfNeeded precedes the read, as in Max and Average.
                UpdateIfNeeded();
                return new ThermalValue(_area.Min);
            }
        }

        public ThermalValue Max
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_area.Max);
            }
        }

        public ThermalValue Average
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_area.Average);
            }
        }

        public Point Location
        {
            get => _area.AreaRect.Location;
            set
            {
                // Keeps the size, and skips both the write and Invalidate when the location is
                // unchanged.
                if (_area.AreaRect.Location != value)
                {
                    _area.AreaRect = new Rectangle(value, _area.AreaRect.Size);
                    Invalidate();
                }
            }
        }

        public bool IsAreaEnabled
        {
            // Reported as enabled only while the area is also marked Valid.
            get => _area.IsAreaEnabled && _area.Valid;
            set
            {
                _area.IsAreaEnabled = value;
                // Setting the flag either way marks the area valid, so afterwards the getter
                // follows the flag alone.
                SetObjectAreaValid = true;
                Invalidate();
            }
        }

        public ThermalValue ObjectArea
        {
            get
            {
                // AreaM2 is in square meters. With DistanceUnit set to Feet it is converted, and
                // Valid travels with the result.
                double area = _area.AreaM2;
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    area = IrsdkWrapper.SquareMetersToFeet(area);
                }
                return new ThermalValue(area, _area.Valid);
            }
        }

        internal bool SetObjectAreaValid { set => _area.Valid = value; }

        public int Width
        {
            get => _area.AreaRect.Width;
            set
            {
                if (_area.AreaRect.Width != value)
                {
                    // Only the width changes; X, Y and Height are taken from the current
                    // rectangle.
                    _area.AreaRect = new Rectangle(_area.AreaRect.X, _area.AreaRect.Y, value, _area.AreaRect.Height);
                    Invalidate();
                }
            }
        }

        public int Height
        {
            get => _area.AreaRect.Height;
            set
            {
                if (_area.AreaRect.Height != value)
                {
                    _area.AreaRect = new Rectangle(_area.AreaRect.X, _area.AreaRect.Y, _area.AreaRect.Width, value);
                    Invalidate();
                }
            }
        }

        public Rectangle Rectangle
        {
            get => _area.AreaRect;
            // No equality check is made here, so assigning the same rectangle still invalidates.
            set
            {
                _area.AreaRect = value;
                Invalidate();
            }
        }
    }
}
