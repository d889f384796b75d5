/*
 * Wraps an IR-SDK spot measurement, a single point whose temperature is read through Value.
 * Position edits through X, Y, Point or Offset write a new Point to the format's spot and call
 * Invalidate. Value calls UpdateIfNeeded, so the temperature is recomputed lazily on the next
 * read.
 */
namespace Valvobex.Atlas.Image.Measurements
{
    using Cronos.IR;
    using Cronos.IR.Formats;
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Xml.Linq;

    /// <summary>
    /// Implements the IR-SDK use of IrsdkSpot.
    /// </summary>
    public class MeasurementSpot : MeasurementShape
    {
        private Cronos.IR.Formats.ISpot _spot;
        /// <summary>
        /// Holds the same wrapper that is passed to the base, under a private field that hides the
        /// base's internal field of the same name.
        /// </summary>
        private IrsdkWrapper _irsdk;

        /// <summary>
        /// Zoom and pan state that GetMeta fills from frame metadata; zoom starts at 1 and the
        /// other fields at 0.
        /// </summary>
        private int _panXImage;
        private int _panYImage;
        private int _orgWith;
        private float _zoomFactorImage = 1.0f;

        internal MeasurementSpot(Cronos.IR.Formats.ISpot spot, IrsdkWrapper irsdk)
            : base(spot, irsdk)
        {
            _spot = spot;
            _irsdk = irsdk;
        }

        public override void Copy(MeasurementShape source)
        {
            base.Copy(source);

            var sourceMeasurementSpot = source as MeasurementSpot;
            if (sourceMeasurementSpot == null)
                return;
                
            // X and Y are assigned separately, so up to two Changed events are raised, one for
            // each coordinate that differs.
            X = sourceMeasurementSpot.X;
            Y = sourceMeasurementSpot.Y;
        }

        public override bool IsEqual(MeasurementShape source)
        {
            MeasurementSpot sourceMeasurementSpot = source as MeasurementSpot;
            if (sourceMeasurementSpot == null)
                return false;

            // Spots are equal only at the same point and with equal thermal parameters.
            if(sourceMeasurementSpot.Point != Point)
                return false;

            return base.IsEqual(source);
        }

        public override void Offset(Point point)
        {
            // Each nonzero axis is applied as its own assignment, but Invalidate runs once and
            // only when something moved. An offset of (0,0) raises no event.
            if (point.X != 0)
            {
                _spot.Point = new Point(_spot.Point.X + point.X, _spot.Point.Y);
            }
            if (point.Y != 0)
            {
                _spot.Point = new Point(_spot.Point.X, _spot.Point.Y + point.Y);
            }
            if (point.X != 0 || point.Y != 0)
                Invalidate();
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public ThermalValue Value
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_spot.Value);
            }
        }

        private void GetMeta(Cronos.IR.Formats.IFrame frame)
        {
            XElement metadata = frame.MetaData();
            // Missing attributes leave the fields unchanged and parse failures are swallowed, so
            // the fields may keep values from an earlier call or be only partly updated.
            try
            {
                XAttribute zoomAttribute = metadata.Attribute(XNames.ZoomFactorAttributeXName);
                if (zoomAttribute != null)
                {
                    _zoomFactorImage = float.Parse(zoomAttribute.Value, CultureInfo.InvariantCulture); 
                }
                XAttribute panXAttribute = metadata.Attribute(XNames.PanXAttributeXName);
                if (panXAttribute != null)
                {
                    int panX = (int)(float.Parse(panXAttribute.Value, CultureInfo.InvariantCulture));
                    _panXImage = panX; 
                }
                XAttribute panYAttribute = metadata.Attribute(XNames.PanYAttributeXName);
                if (panYAttribute != null)
                {
                    int panY = (int)(float.Parse(panYAttribute.Value, CultureInfo.InvariantCulture));
                    _panYImage = panY;
                }
                XAttribute orgwidthAttribute = metadata.Attribute(XNames.OrgWidthAttributeXName);
                if (orgwidthAttribute != null)
                {
                    _orgWith = int.Parse(orgwidthAttribute.Value); 
                    // Zero falls back to the current frame width.
                    if (_orgWith == 0)
                        _orgWith = _irsdk.Frame.Width;
                }
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Gets and sets the X-coordinate.
		/// Only temperature spots are supported.
		/// </summary>
        public int X
        {
            get
            {
                return _spot.Point.X;
            }
            set
            {
                // Writing the same X raises no Changed event; Y behaves the same.
                if (_spot.Point.X != value)
                {
                    _spot.Point = new Point(value, _spot.Point.Y);
                    this.Invalidate();
                }
            }
        }
        
		/// <summary>
		/// Gets and sets the Y-coordinate.
		/// Only temperature spots are supported.
		/// </summary>
        public int Y
        {
            get
            {
                return _spot.Point.Y;
            }
            set
            {
                if (_spot.Point.Y != value)
                {
                    _spot.Point = new Point(_spot.Point.X, value); ;
                    this.Invalidate();
                }
            }
        }
        public Point Point
        {
            get
            {
                return _spot.Point;
            }
            set
            {
                // Unlike X and Y, Point invalidates even when the new value equals the current
                // one.
                _spot.Point = value;
                this.Invalidate();
            }
        }


    }
}
