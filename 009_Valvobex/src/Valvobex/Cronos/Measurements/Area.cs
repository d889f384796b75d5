/*
 * Area is a rectangular measurement on a radiometric image that reports min, max, average,
 * standard deviation, sum, hot and cold spots, and a physical area in square metres. The rectangle
 * is held in _rectangle and converted through the base class's rotation, mirror and zoom helpers
 * whenever it crosses the public API. Every change to the rectangle sets _isdirty. Each statistic
 * getter first calls UpdateIfNeeded, and Update refreshes _statistics from _radiometric and then
 * clears _isdirty. GetValues and the vertex methods work directly on the stored rectangle rather
 * than on the zoomed view.
 */
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Collections.Generic;
using System.Drawing;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Measurements
{
    public class Area : Measurement, IArea
    {
        #region message
        /// <summary>
        /// Stored position of the area, kept in the form produced by GetFromZoomToOriginalPosition
        /// followed by GetOriginPosition, not in display coordinates.
        /// </summary>
        private Rectangle _rectangle;
        #endregion

        #region constructor
        /// <summary>
        /// These two constructors leave _radiometric null and the rectangle empty, so a radiometric
        /// source and a rectangle must be in place before any statistic is read, because Update
        /// calls through _radiometric.
        /// </summary>
        public Area(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        public Area(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        public Area(string name, Rectangle rectangle,
                    IRadiometric radiometric,
                    RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _radiometric = radiometric;
            _name = name;
            // The caller's rectangle is in display coordinates, so it is mapped back the same way
            // as in the AreaRect setter before being stored.
            Rectangle rect = GetFromZoomToOriginalPosition(rectangle);
            _rectangle = GetOriginPosition(rect);
            _isdirty = true;
        }

        public Area(string name, Guid guid, Rectangle rectangle,
                    IRadiometric radiometric,
                    RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _radiometric = radiometric;
            _name = name;
            Rectangle rect = GetFromZoomToOriginalPosition(rectangle);
            _rectangle = GetOriginPosition(rect);
            _isdirty = true;
        }
        #endregion

        #region IArea implementation
        public IRValue Min
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Min;
            }
        }

        public IRValue Max
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Max;
            }
        }

        public IRValue StdDev
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.StdDev;
            }
        }

        public IRValue Sum
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Sum;
            }
        }

        public IRValue Average
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Avg;
            }
        }

        public Rectangle AreaRect
        {
            get
            {
                // The getter maps the stored rectangle through GetRotatePosition and then
                // GetZoomPosition, and the setter maps the other way, so a value read back may
                // differ from the one written once rounding in those helpers applies.
                Rectangle rect = GetRotatePosition(_rectangle);
                return GetZoomPosition(rect);
            }
            set
            {
                // The base flag is raised before the conversion so that
                // GetFromZoomToOriginalPosition works with current zoom information.
                _needToReadZoomInfo = true;
                Rectangle rect = GetFromZoomToOriginalPosition(value);
                _rectangle = GetOriginPosition(rect);
                _isdirty = true;
            }
        }

        public Point Coldspot
        {
            get
            {
                UpdateIfNeeded();
                // Spot positions come from _statistics in stored coordinates and are rotated,
                // mirrored by _flipType, then zoomed, so they line up with what is displayed.
                Point point = GetRotatePosition(_statistics.ColdSpot);
                point = GetMirrorPosition(point, _flipType);
                return GetZoomPosition(point);
            }
        }

        public Point Hotspot
        {
            get
            {
                UpdateIfNeeded();
                Point point = GetRotatePosition(_statistics.HotSpot);
                point = GetMirrorPosition(point, _flipType);
                return GetZoomPosition(point);
            }
        }

        public bool IsHotSpotEnabled
        {
            get;
            set;
        }

        public bool IsHotSpotMarkerVisible
        {
            get;
            set;
        }

        public bool IsColdSpotEnabled
        {
            get;
            set;
        }

        public bool IsColdSpotMarkerVisible
        {
            get;
            set;
        }

        public bool IsAverageEnabled
        {
            get;
            set;
        }

        public float AreaDistance
        {
            get;
            set;
        }

        public float ObjectDistance
        {
            get;
            set;
        }

        public short AreaX
        {
            get;
            set;
        }

        public short AreaY
        {
            get;
            set;
        }

        public bool Valid
        {
            get;
            set;
        }

        public short ValiedRadius
        {
            get;
            set;
        }

        public bool IsAreaEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Physical size of the area, computed on every read, with a setter that ignores its value.
        /// With Fov 250, a distance of 2 and a 320×240 frame: 2·tan(12.5°)·2/320 ≈ 0.00277 per
        /// pixel, so a 100×50 AreaRect gives about 0.277 × 0.139 ≈ 0.0384.
        /// </summary>
        public float AreaM2
        {
            get
            {
                double distance = 0;
                if (RadiometricData != null)
                {
                    distance = RadiometricData.Distance;
                }
                else
                {
                    // Without RadiometricData, the distance is taken from the frame itself, which
                    // must be an IRadiometricData.
                    distance = (_radiometric as IFrame as IRadiometricData).Distance;
                }

                // Fov is kept at ten times its value in degrees. When it is unset (below 0.1), it
                // is filled once from the frame's IFov and reused on later reads.
                if (Fov < 0.1)
                {
                    Fov = (float)(_radiometric as IFrame as IFov).Fov * 10f;
                }
                int pipelineWidth = (_radiometric as IFrame).Width;
                int pipelineHeigth = (_radiometric as IFrame).Height;
                // The larger frame dimension is used as the span that the field of view covers.
                if (pipelineHeigth > pipelineWidth) pipelineWidth = pipelineHeigth;

                // This value is the side length covered by one pixel at the object distance, not
                // an area. The rectangle's width and height in pixels are each scaled by it.
                double pixelArea = 2 * Math.Tan((Fov / 10d) / 2 * Math.PI / 180) * distance / pipelineWidth;
                double rectWidth = AreaRect.Width * pixelArea;
                double rectHeight = AreaRect.Height * pixelArea;
                return (float)(rectWidth * rectHeight);
            }
            set
            {
            }
        }

        public float Fov
        {
            get;
            set;
        }
        #endregion

        #region Measurement implementation
        public override void Update()
        {
            // For any output unit other than Signal, the stored rectangle is passed unchanged. For
            // Signal, the zoomed rectangle is used and trimmed to the frame.
            if (_radiometric.OutputUnit != OutputUnit.Signal)
            {
                _statistics = RadiometricData == null
                            ? _radiometric.GetStatistics(_rectangle)
                            : _radiometric.GetStatistics(_rectangle, RadiometricData);
            }
            else
            {
                Rectangle zoomPosition = GetZoomPosition(_rectangle);
                var pipeLine = _radiometric as IFrame;
                if (zoomPosition.Width > pipeLine.Width)
                {
                    // An oversize width is clamped to one less than the frame's. For example, a
                    // zoomed width of 400 on a 320-wide frame becomes 319.
                    zoomPosition.Width = pipeLine.Width - 1;
                }
                if (zoomPosition.Height > pipeLine.Height)
                {
                    zoomPosition.Height = pipeLine.Height - 1;
                }
                // A rectangle starting left of or above the image (negative X or Y) is skipped,
                // and the previous statistics remain while the dirty flag is still cleared.
                if (zoomPosition.X >= 0 && zoomPosition.Y >= 0)
                {
                    _statistics = RadiometricData == null
                                ? _radiometric.GetStatistics(zoomPosition)
                                : _radiometric.GetStatistics(zoomPosition, RadiometricData);
                }
            }
            _isdirty = false;
        }

        public override IRValue[] GetValues()
        {
            // One IRValue is allocated per pixel of the stored rectangle, row by row, and each is
            // pre-created so that _radiometric.GetValues can fill it. A 10×4 rectangle yields 40
            // values.
            IRValue[] values = new IRValue[_rectangle.Width * _rectangle.Height];
            for (int i = 0; i < _rectangle.Width * _rectangle.Height; ++i) values[i] = new IRValue();
            // PreProcess and PostProcess bracket the read, so they must stay paired around
            // _radiometric.GetValues.
            PreProcess();
            _radiometric.GetValues(_rectangle, values);
            PostProcess();
            return values;
        }

        protected override List<Point> GetVerticesPosition()
        {
            // Corners are listed top-left, top-right, bottom-right, bottom-left.
            // SetVerticesPosition relies on this order.
            return new List<Point>
            {
                new Point(_rectangle.Left, _rectangle.Top),
                new Point(_rectangle.Right, _rectangle.Top),
                new Point(_rectangle.Right, _rectangle.Bottom),
                new Point(_rectangle.Left, _rectangle.Bottom)
            };
        }

        protected override void SetVerticesPosition(List<Point> pt)
        {
            // Exactly four points are required. Only pt[0] (top-left) and pt[2] (the opposite
            // corner) are used: (10,20),(50,20),(50,60),(10,60) becomes Rectangle(10,20,40,40).
            if (pt.Count != 4) throw new System.InvalidOperationException("Valvobex.Cronos.Measurements.Area.SetVerticesPosition");
            int i = 0;
            _rectangle = new Rectangle(pt[i].X, pt[i].Y, pt[i + 2].X - pt[i].X, pt[i + 2].Y - pt[i].Y);
            _isdirty = true;
        }
        #endregion
    }
}
