/*
 * Wraps a polygon measurement from the IR library as a MeasurementShape, storing the same IPolygon
 * the base class receives. The outline is the Points list. Setting it, like setting any flag,
 * writes through to the polygon and calls Invalidate. The hot spot, cold spot, Min, Max and
 * Average getters call UpdateIfNeeded before reading. Min, Max and Average first pass the stored
 * value to VerifyState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Measurements
{
    public class MeasurementPolygon : MeasurementShape
    {
        internal readonly IPolygon Polygon;

        internal MeasurementPolygon(IPolygon measurementObject, IrsdkWrapper irsdkWrapper) : base(measurementObject, irsdkWrapper)
        {
            this.Polygon = measurementObject;
        }

        public override void Copy(MeasurementShape source)
        {
            // Base state is copied for any source; the polygon part is copied only when the source
            // is a polygon.
            base.Copy(source);

            var polyGon = source as MeasurementPolygon;

            if (polyGon == null)
            {
                return;
            }

            IsColdSpotEnabled = polyGon.IsColdSpotEnabled;
            IsColdSpotMarkerVisible = polyGon.IsColdSpotMarkerVisible;
            IsHotSpotEnabled = polyGon.IsHotSpotEnabled;
            IsHotSpotMarkerVisible = polyGon.IsHotSpotMarkerVisible;

            // Points goes through the setter, so the copy ends with an Invalidate.
            Points = polyGon.Points;
        }

        public override bool IsEqual(MeasurementShape source)
        {
            var otherPolyGon = source as MeasurementPolygon;
            if (otherPolyGon == null)
            {
                return false;
            }
            // Vertices are compared in order, so the same outline starting at a different vertex
            // counts as different. The base comparison runs only after all points match.
            if (otherPolyGon.Points.Count != Points.Count)
            {
                return false;
            }
            for (int i = 0; i < otherPolyGon.Points.Count; i++)
            {
                if (Points[i] != otherPolyGon.Points[i])
                {
                    return false;
                }
            }
            return base.IsEqual(source);
        }

        public Point HotSpot
        {
            get
            {
                UpdateIfNeeded();
                return Polygon.Hotspot;
            }
        }

        public bool IsHotSpotMarkerVisible
        {
            get => Polygon.IsHotSpotMarkerVisible;
            set
            {
                Polygon.IsHotSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsHotSpotEnabled { get => Polygon.IsHotSpotEnabled; set { Polygon.IsHotSpotEnabled = value; Invalidate(); } }


        public Point ColdSpot
        {
            get
            {
                UpdateIfNeeded();
                return Polygon.Coldspot;
            }
        }

        public bool IsColdSpotEnabled { get => Polygon.IsColdSpotEnabled; set { Polygon.IsColdSpotEnabled = value; Invalidate(); } }

        public bool IsColdSpotMarkerVisible
        {
            get => Polygon.IsColdSpotMarkerVisible;
            set
            {
                Polygon.IsColdSpotMarkerVisible = value;
                Invalidate();
            }
        }

        public bool IsAverageEnabled { get => Polygon.IsAverageEnabled; set { Polygon.IsAverageEnabled = value; Invalidate(); } }

        public ThermalValue Min
        {
            get
            {
                // VerifyState sees the value as stored before UpdateIfNeeded runs. The returned
                // value is read again afterwards.
                VerifyState(Polygon.Min);
                UpdateIfNeeded();
                return new ThermalValue(Polygon.Min);
            }
        }

        public ThermalValue Max
        {
            get
            {
                VerifyState(Polygon.Max);
                UpdateIfNeeded();
                return new ThermalValue(Polygon.Max);
            }
        }

        public ThermalValue Average
        {
            get
            {
                VerifyState(Polygon.Average);
                UpdateIfNeeded();
                return new ThermalValue(Polygon.Average);
            }
        }

        public List<ScanLine> ScanLines
        {
            get
            {
                // Built afresh on each read; a null from the library stays null.
                var temp = Polygon.ScanLines;
                if (temp == null)
                {
                    return null;
                }

                var lines = new List<ScanLine>(temp.Count);
                lines.AddRange(temp.Select(line => new ScanLine { Items = line.Items, Start = line.Start }));
                return lines;
            }
        }

        /// <summary>
        /// Declared new to hide the base class's Points, so callers holding a MeasurementShape
        /// reference reach the base member instead.
        /// </summary>
        public new List<Point> Points { get => Polygon.Points; set { Polygon.Points = value; Invalidate(); } }

        public bool IsAreaEnabled
        {
            // Enabled only while the polygon is also marked Valid; the setter sets Valid to true.
            get => Polygon.IsAreaEnabled && Polygon.Valid;
            set
            {
                Polygon.IsAreaEnabled = value;
                SetObjectAreaValid = true;
                Invalidate();
            }
        }

        public ThermalValue ObjectArea
        {
            get
            {
                // Square meters from the library, converted when DistanceUnit is Feet, with Valid
                // passed on as the validity flag.
                double area = Polygon.AreaM2;
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    area = IrsdkWrapper.SquareMetersToFeet(area);
                }
                return new ThermalValue(area, Polygon.Valid);
            }
        }

        /// <summary>
        /// Write-only; the IsAreaEnabled setter uses it to mark the polygon valid.
        /// </summary>
        internal bool SetObjectAreaValid { set => Polygon.Valid = value; }
    }
}
