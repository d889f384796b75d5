/*
 * Wraps an ellipse measurement from the IR library as a MeasurementShape, holding the same
 * IEllipse the base class receives. Setters write through to the ellipse and then call Invalidate.
 * The Min, Max, Average and ObjectArea getters call UpdateIfNeeded before reading. The geometry
 * lives in EllipseRect, and Location, Width, Height and Rectangle are views of it. The ScanLine
 * struct declared here is also used by MeasurementPolygon.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Measurements
{
    public struct ScanLine
    {
        public Point Start { get; set; }
        public int Items { get; set; }
    }

    public class MeasurementEllipse : MeasurementShape
    {
        internal readonly IEllipse _ellipse;

        internal MeasurementEllipse(IEllipse ellipse, IrsdkWrapper irsdk)
            : base(ellipse, irsdk)
        {
            _ellipse = ellipse;
        }

        public override void Copy(MeasurementShape source)
        {
            // The base copy runs first for every source. The ellipse-specific part is skipped when
            // the source is another shape type.
            base.Copy(source);

            var ellipse = source as MeasurementEllipse;

            if (ellipse == null)
            {
                return;
            }
            IsAverageEnabled = ellipse.IsAverageEnabled;
            // Each geometry setter compares with the current rectangle and invalidates only on a
            // change, so copying identical geometry causes no Invalidate through these setters.
            Height = ellipse.Height;
            Width = ellipse.Width;
            IsColdSpotEnabled = ellipse.IsColdSpotEnabled;
            IsColdSpotMarkerVisible = ellipse.IsColdSpotMarkerVisible;
            IsHotSpotEnabled = ellipse.IsHotSpotEnabled;
            IsHotSpotMarkerVisible = ellipse.IsHotSpotMarkerVisible;
            Location = ellipse.Location;
        }

        public override void Offset(Point point)
        {
            // Rectangle is a value type, so the copy is moved and written back; offsetting
            // EllipseRect in place would change only a temporary. For example, an offset of (5,
            // -3) moves a corner at (10, 10) to (15, 7) and keeps the size.
            var rect = _ellipse.EllipseRect;
            rect.Offset(point);
            _ellipse.EllipseRect = rect;
            Invalidate();
        }

        public override bool IsEqual(MeasurementShape source)
        {
            if (!(source is MeasurementEllipse ellipse))
            {
                return false;
            }

            // The rectangle comparison comes before the base comparison.
            if (ellipse.Rectangle != Rectangle)
            {
                return false;
            }

            return base.IsEqual(source);
        }

        public List<ScanLine> ScanLines
        {
            get
            {
                // A new list is built on each read from the library's scan lines. A null from the
                // library is returned as null rather than as an empty list.
                var temp = _ellipse.ScanLines;
                if (temp == null)
                {
                    return null;
                }
                var lines = new List<ScanLine>(temp.Count);
                lines.AddRange(temp.Select(line => new ScanLine { Items = line.Items, Start = line.Start }));
                return lines;
            }
        }

        public Point HotSpot => _ellipse.Hotspot;

        public bool IsHotSpotMarkerVisible
        {
            get => _ellipse.IsHotSpotMarkerVisible;
            set
            {
                _ellipse.IsHotSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsHotSpotEnabled
        {
            get => _ellipse.IsHotSpotEnabled;
            set
            {
                _ellipse.IsHotSpotEnabled = value;
                Invalidate();
            }
        }

        public Point ColdSpot => _ellipse.Coldspot;

        public bool IsColdSpotMarkerVisible
        {
            get => _ellipse.IsColdSpotMarkerVisible;
            set
            {
                _ellipse.IsColdSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsColdSpotEnabled
        {
            get => _ellipse.IsColdSpotEnabled;
            set
            {
                _ellipse.IsColdSpotEnabled = value;
                Invalidate();
            }
        }

        public ThermalValue Min
        {
            get
            {
                // UpdateIfNeeded runs before the read, here and in Max, Average and ObjectArea.
                UpdateIfNeeded();
                return new ThermalValue(_ellipse.Min);
            }
        }

        public ThermalValue Max
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_ellipse.Max);
            }
        }

        public bool IsAverageEnabled
        {
            get => _ellipse.IsAverageEnabled;
            set
            {
                _ellipse.IsAverageEnabled = value;
                Invalidate();
            }
        }

        public ThermalValue Average
        {
            get
            {
                
                UpdateIfNeeded();
                return new ThermalValue(_ellipse.Average);
            }
        }

        public Point Location
        {
            get => _ellipse.EllipseRect.Location;
            set
            {
                // The size is kept, so only the top-left corner moves. Setting the same location
                // writes nothing and does not invalidate.
                if (_ellipse.EllipseRect.Location != value)
                {
                    _ellipse.EllipseRect = new Rectangle(value, _ellipse.EllipseRect.Size);
                    Invalidate();
                }
            }
        }

        public int Width
        {
            get => _ellipse.EllipseRect.Width;
            set
            {
                if (_ellipse.EllipseRect.Width != value)
                {
                    _ellipse.EllipseRect = new Rectangle(_ellipse.EllipseRect.X, _ellipse.EllipseRect.Y, value, _ellipse.EllipseRect.Height);
                    Invalidate();
                }
            }
        }

        public int Height
        {
            get => _ellipse.EllipseRect.Height;
            set
            {
                if (_ellipse.EllipseRect.Height != value)
                {
                    _ellipse.EllipseRect = new Rectangle(_ellipse.EllipseRect.X, _ellipse.EllipseRect.Y, _ellipse.EllipseRect.Width, value);
                    Invalidate();
                }
            }
        }

        public bool IsAreaEnabled
        {
            // Reports enabled only while the ellipse is also marked Valid.
            get => _ellipse.IsAreaEnabled && _ellipse.Valid;
            set
            {
                _ellipse.IsAreaEnabled = value;
                // Turning the area on or off also sets Valid to true, so the getter then reflects
                // only the flag.
                SetObjectAreaValid = true;
                Invalidate();
            }
        }

        public ThermalValue ObjectArea
        {
            get
            {
                UpdateIfNeeded();
                double area = _ellipse.AreaM2;
                // The library gives square meters. With DistanceUnit set to Feet the value is
                // converted, and Valid goes along as the ThermalValue's second argument.
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    area = IrsdkWrapper.SquareMetersToFeet(area);
                }
                return new ThermalValue(area, _ellipse.Valid);
            }
        }

        internal bool SetObjectAreaValid { set => _ellipse.Valid = value; }

        /// <summary>
        /// Like the other geometry setters, this one calls Invalidate.
        /// </summary>
        public Rectangle Rectangle
        {
            get => _ellipse.EllipseRect;
            // Unlike Location, Width and Height, no comparison is made, so assigning an equal
            // rectangle still invalidates.
            set
            {
                _ellipse.EllipseRect = value;
                Invalidate();
            }
        }
    }
}
