/*
 * Ellipse is an elliptical measurement defined by its bounding rectangle, reporting the same
 * statistics as the rectangular area plus the number of pixels inside it. A ScanLineResolver turns
 * the bounding rectangle into horizontal scan lines. Those lines are handed to _radiometric for
 * statistics and raw values, and their Items counts are summed to give the pixel count. As with
 * the rectangular area, mutators set _isdirty and Update clears it. Public rectangles and spot
 * points pass through the base class's rotation, mirror and zoom helpers, while the stored
 * _rectangle stays in the form those helpers map back to.
 */
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Measurements
{
    public class Ellipse : Measurement, IEllipse
    {
        #region message
        /// <summary>
        /// Bounding rectangle of the ellipse in stored coordinates. The scan lines are always
        /// derived from it and never stored on their own.
        /// </summary>
        private Rectangle _rectangle;
        /// <summary>
        /// Each instance owns one resolver. ScanLines reads the lines the resolver kept from its
        /// most recent resolve.
        /// </summary>
        private ScanLineResolver _scanLineResolver;
        /// <summary>
        /// Pixel count from the last Update, read through NumPixels.
        /// </summary>
        private int _numPixels;
        #endregion

        #region constructor
        /// <summary>
        /// As in the rectangular area, these constructors leave _radiometric null, and Update calls
        /// through it, so a source must be set before statistics are read.
        /// </summary>
        public Ellipse(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _isdirty = true;
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
        }

        public Ellipse(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _isdirty = true;
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
        }

        public Ellipse(string name, Rectangle rectangle,
                     IRadiometric radiometric,
                      RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
            _radiometric = radiometric;
            _name = name;
            // The caller's rectangle is in display coordinates and is mapped back the same way as
            // in the EllipseRect setter.
            Rectangle rect = GetFromZoomToOriginalPosition(rectangle);
            _rectangle = GetOriginPosition(rect);
            _isdirty = true;
        }

        public Ellipse(string name, Guid guid, Rectangle rectangle,
                     IRadiometric radiometric,
                      RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _rectangle = new Rectangle();
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
            _radiometric = radiometric;
            _name = name;
            Rectangle rect = GetFromZoomToOriginalPosition(rectangle);
            _rectangle = GetOriginPosition(rect);
            _isdirty = true;
        }
        #endregion

        #region IEllipse implementation
        public List<ScanLine> ScanLines
        {
            get
            {
                // Update runs unconditionally here, ignoring the dirty flag, so each read
                // re-resolves the scan lines and recomputes the statistics.
                Update();
                var ret = _scanLineResolver.ScanLines;
                var newRet = new List<ScanLine>(ret.Count());

                // The returned list holds new ScanLine objects carrying only Items and Start, so
                // callers cannot change the resolver's own lines through it.
                newRet.AddRange(_scanLineResolver.ScanLines.Select(line => new ScanLine
                {
                    Items = line.Items,
                    Start = line.Start
                }));

                return newRet;
            }
        }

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

        public IRValue Average
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Avg;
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

        /// <summary>
        /// Pixel count is refreshed together with the statistics, so it follows the same dirty-flag
        /// rule as Min or Max.
        /// </summary>
        public int NumPixels
        {
            get
            {
                UpdateIfNeeded();
                return _numPixels;
            }
        }

        public Rectangle EllipseRect
        {
            get
            {
                // Getter and setter mirror each other, as with the rectangular area: rotate then
                // zoom on the way out, and un-zoom then GetOriginPosition on the way in.
                Rectangle rect = GetRotatePosition(_rectangle);
                return GetZoomPosition(rect);
            }
            set
            {
                _needToReadZoomInfo = true;
                Rectangle rect = GetFromZoomToOriginalPosition(value);
                _rectangle = GetOriginPosition(rect);
                _isdirty = true;
            }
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
        /// Ellipse area is π times the two semi-axes after pixel-to-length scaling. With Fov 250, a
        /// distance of 2 and a 320×240 frame, one pixel spans about 0.00277, so a 100×50
        /// EllipseRect gives 0.1386 × 0.0693 × π ≈ 0.0302.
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
                    distance = (_radiometric as IFrame as IRadiometricData).Distance;
                }

                // Fov holds ten times the degrees. An unset value is copied once from the frame's
                // IFov.
                if (Fov < 0.1)
                {
                    Fov = (float)(_radiometric as IFrame as IFov).Fov * 10f;
                }
                int pipelineWidth = (_radiometric as IFrame).Width;
                int pipelineHeigth = (_radiometric as IFrame).Height;
                // The larger of the frame's width and height is taken as the span the field of
                // view covers.
                if (pipelineHeigth > pipelineWidth) pipelineWidth = pipelineHeigth;

                double pixelArea = 2 * Math.Tan((Fov / 10d) / 2 * Math.PI / 180) * distance / pipelineWidth;
                double rectWidth = EllipseRect.Width / 2d * pixelArea;
                double rectHeight = EllipseRect.Height / 2d * pixelArea;

                return (float)(rectWidth * rectHeight * Math.PI);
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

        public Point Coldspot
        {
            get
            {
                UpdateIfNeeded();
                // Spots are rotated, mirrored by _flipType and zoomed, so they match the displayed
                // ellipse.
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
        #endregion

        #region Measurement implemeatation
        public override void Update()
        {
            // Unlike the rectangular area, there is no output-unit branch here. The scan lines
            // always come from the stored rectangle.
            ScanLine[] scanLines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
            _statistics = RadiometricData == null
                         ? _radiometric.GetStatistics(scanLines)
                         : _radiometric.GetStatistics(scanLines, RadiometricData);
            // The pixel count is rebuilt from zero as the sum of each line's Items, so it reflects
            // exactly the lines passed for statistics.
            _numPixels = 0;
            for (int i = 0; i < scanLines.Length; i++)
            {
                _numPixels += scanLines[i].Items;
            }
            _isdirty = false;
        }

        /// <summary>
        /// Resolves the scan lines afresh and sums their Items without touching the statistics or
        /// the dirty flag.
        /// </summary>
        private int CalculateNumberOfPixels()
        {
            int numPixels = 0;
            ScanLine[] scanLines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
            for (int i = 0; i < scanLines.Length; i++)
            {
                numPixels += scanLines[i].Items;
            }

            return numPixels;
        }

        public override IRValue[] GetValues()
        {
            // The array is sized from one resolve and filled using a second resolve of the same
            // _rectangle. Both produce the same lines only as long as the rectangle does not
            // change in between.
            int numberOfPixels = CalculateNumberOfPixels();
            IRValue[] values = new IRValue[numberOfPixels];
            for (int i = 0; i < numberOfPixels; ++i) values[i] = new IRValue();
            // PreProcess and PostProcess must stay paired around the read from _radiometric.
            PreProcess();
            ScanLine[] scanLines = _scanLineResolver.ResolveEllipseScanLines(_rectangle);
            _radiometric.GetValues(scanLines, values);
            PostProcess();
            return values;
        }

        protected override List<Point> GetVerticesPosition()
        {
            // Corners are listed top-left, top-right, bottom-right, bottom-left, the order
            // SetVerticesPosition expects.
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
            // Exactly four points are required. The bounding rectangle is rebuilt from pt[0] and
            // the diagonal corner pt[2], with the other two points ignored.
            if (pt.Count != 4) throw new InvalidOperationException("Valvobex.Cronos.Measurements.Ellipse.SetVerticesPosition");
            int i = 0;
            _rectangle = new Rectangle(pt[i].X, pt[i].Y, pt[i + 2].X - pt[i].X, pt[i + 2].Y - pt[i].Y);
            _isdirty = true;
        }
        #endregion
    }
}
