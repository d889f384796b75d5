/*
 * Wraps an IR-SDK line measurement, so callers can edit its geometry and flags and read hot spot,
 * cold spot, minimum, maximum, average and length results. Edits go straight to the format's line
 * object and call Invalidate, which marks the shape stale and raises Changed. Most result getters
 * call UpdateIfNeeded first, so the line is recomputed once, lazily, on the next read after a
 * change.
 */
namespace Valvobex.Atlas.Image.Measurements
{
    using Cronos.IR;
    using Valvobex.Atlas.Image.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Represents the line functionality used in IR-SDK.
    /// </summary>
    public class MeasurementLine : MeasurementShape
    {
        readonly Cronos.IR.Formats.ILine _line;

        internal MeasurementLine(Cronos.IR.Formats.ILine line, IrsdkWrapper irsdk)
            : base(line, irsdk)
        {
            _line = line;
        }

        /// <summary>
        ///     Copy from another MeasurementLine.
        /// </summary>
        public override void Copy(MeasurementShape source)
        {
            // The base copies the name and thermal parameters first. Line-specific state is copied
            // only when the source is also a line, so copying from another shape type stops after
            // the shared part.
            base.Copy(source);

            var sourceMeasurementLine = source as MeasurementLine;
            if (sourceMeasurementLine == null)
                return;

            IsAverageEnabled = sourceMeasurementLine.IsAverageEnabled;
            IsColdSpotEnabled = sourceMeasurementLine.IsColdSpotEnabled;
            IsColdSpotMarkerVisible = sourceMeasurementLine.IsColdSpotMarkerVisible;
            IsHotSpotEnabled = sourceMeasurementLine.IsHotSpotEnabled;
            IsHotSpotMarkerVisible = sourceMeasurementLine.IsHotSpotMarkerVisible;
            Start = sourceMeasurementLine.Start;
            End = sourceMeasurementLine.End;
            // The points are copied into a new list, so this line is not handed the source's list
            // object.
            Points = new List<Point>(sourceMeasurementLine.Points);
        }

        /// <summary>
        /// Compares two lines. 
        /// </summary>
        /// <returns>True if they have the same status otherwise false. </returns>
        public override bool IsEqual(MeasurementShape source)
        {
            MeasurementLine sourceMeasurementLine = source as MeasurementLine;
            if (sourceMeasurementLine == null)
                return false;

            // Equality needs the same number of points and the same point at every index, so
            // identical points in a different order compare unequal. The base then compares the
            // thermal parameters.
            if (sourceMeasurementLine.Points.Count != Points.Count)
                return false;

            for (int i = 0; i < sourceMeasurementLine.Points.Count; i++)
            {
                if (Points[i] != sourceMeasurementLine.Points[i])
                    return false;
            }
            return base.IsEqual(source);
        }

        /// <summary>
        ///     Offset the points on theis line.
        /// </summary>
        /// <param name="point">Distance to offset the points on the line.</param>
        public override void Offset(Point point)
        {
            var points = _line.Points;
            // Point is a struct, so each element is copied out, shifted and written back; shifting
            // p alone would leave the list unchanged. For example, an offset of (3,-2) moves
            // (10,10) to (13,8). The list is then assigned back, so the format sees the change.
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                p.Offset(point);
                points[i] = p;
            }
            _line.Points = points;
            Invalidate();
        }

        public Point HotSpot
        {
            get
            {
                UpdateIfNeeded();
                return _line.Hotspot;
            }
        }
        
        public bool IsHotSpotMarkerVisible
        {
            get { return _line.IsHotSpotMarkerVisible; }
            set
            {
                _line.IsHotSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsHotSpotEnabled
        {
            get { return _line.IsHotSpotEnabled; }
            set
            {
                _line.IsHotSpotEnabled = value;
                Invalidate();
            }
        }

        public Point ColdSpot
        {
            get
            {
                UpdateIfNeeded();
                return _line.Coldspot;
            }
        }

        public bool IsColdSpotMarkerVisible
        {
            get { return _line.IsColdSpotMarkerVisible; }
            set
            {
                _line.IsColdSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsColdSpotEnabled
        {
            get { return _line.IsColdSpotEnabled; }
            set
            {
                _line.IsColdSpotEnabled = value;
                Invalidate();
            }
        }

        public ThermalValue Min
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_line.Min);
            }
        }

        public ThermalValue Max
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_line.Max);
            }
        }

        public bool IsAverageEnabled
        {
            get { return _line.IsAverageEnabled; }
            set
            {
                _line.IsAverageEnabled = value;
                Invalidate();
            }
        }

        public ThermalValue Average
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_line.Average);
            }
        }

        public List<Point> Points
        {
            get
            {
                return _line.Points;
            }
            set
            {
                // Invalidate runs before the new list is stored, so a Changed handler that reads
                // Points during the event still sees the previous list.
                Invalidate();
                _line.Points = value;
            }
        }

        public void AppendLine(Point start, Point end)
        {
            _line.AppendLine(start, end);
            Invalidate();
        }

        public Point Start
        {
            get { return _line.Start; }
            set
            {
                // Assigning the current value does nothing and raises no Changed event.
                if (_line.Start != value)
                {
                    _line.Start = value;
                    Invalidate();
                }
            }
        }

        public Point End
        {
            get { return _line.End; }
            set
            {
                // Same change check as Start.
                if (_line.End != value)
                {
                    _line.End = value;
                    Invalidate();
                }
            }
        }

        public bool IsLengthEnabled
        {
            // Reports the format's Valid flag only while the area option is on; with the option
            // off, the result is false whatever Valid holds.
            get { return _line.IsAreaEnabled ? _line.Valid : _line.IsAreaEnabled; }
            set
            {
                _line.IsAreaEnabled = value;
                // On both enabling and disabling, the valid flag is set to true before Invalidate
                // marks the shape stale.
                SetObjectAreaValid = true;
                Invalidate();
            }
        }

        public ThermalValue ObjectLength
        {
            get
            {
                // Read without UpdateIfNeeded, so this reflects the last recompute. The format
                // value is metric and is converted to feet only when the wrapper's distance unit
                // is feet; the result carries the line's Valid flag.
                double val = _line.AreaM2;

                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    val = IrsdkWrapper.MetricToFeet(val);
                }
                return new ThermalValue(val, _line.Valid);
            }
        }

        internal bool SetObjectAreaValid
        {
            set
            {
                _line.Valid = value;
            }
        }
    }
}
