/*
 * Abstract base for measurements placed on an infrared frame. It keeps a dirty flag, swaps
 * per-measurement radiometric parameters into the shared radiometric object around a computation,
 * and converts points and rectangles between three views: the unrotated image, its rotated and
 * mirrored view, and a zoomed window. Setting the name, the radiometric source, the radiometric
 * data or the rotate/flip state marks the measurement dirty, so UpdateIfNeeded then calls the
 * subclass's Update. Forward transforms rotate and then mirror; inverse transforms undo the mirror
 * first and then the rotation, both measured against _imageRect as it was before rotation. Zoom
 * conversion reads zoom and pan attributes from the frame metadata once per radiometric source and
 * shifts points by the zoom window's top-left corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Measurements
{
    public abstract class Measurement : IMeasurement
    {
        #region Fields

        /// <summary>
        /// Holds the per-measurement parameter set. PreProcess pushes it into _radiometric, and its
        /// presence decides whether PostProcess restores anything.
        /// </summary>
        private IRadiometricData _radiometricData;
        protected string _name;
        protected IRadiometric _radiometric;
        protected StatisticsValues _statistics;
        /// <summary>
        /// Set by the Name, Radiometric and RadiometricData setters and by SetRotateFlip.
        /// UpdateIfNeeded reads it but does not reset it.
        /// </summary>
        protected bool _isdirty;
        protected int _id;
        /// <summary>
        /// These three hold the values _radiometric had before PreProcess overwrote them, so
        /// PostProcess can put them back.
        /// </summary>
        private double _emissivity;
        private double _distance;
        private double _reflTemp;
        protected RotateFlipType? _rotateType;
        /// <summary>
        /// Image bounds before rotation. Every rotation and mirror formula measures against its
        /// Right/Bottom or Width/Height.
        /// </summary>
        protected Rectangle _imageRect;
        protected MirrorMode _flipType;
        protected bool _isZoomActive;
        protected float _zoomFactor;
        protected short _panX;
        protected short _panY;
        protected Rectangle _zoomWindow;
        /// <summary>
        /// True from construction and after each Radiometric assignment. It is cleared only after
        /// ReadIRZoomParameters completes, so a failed read is retried on the next call.
        /// </summary>
        protected bool _needToReadZoomInfo;
        protected Color _color;

        #endregion

        #region Public abstract methods

        /// <summary>
        /// Called by UpdateIfNeeded only while _isdirty is set.
        /// </summary>
        public abstract void Update();

        protected abstract List<Point> GetVerticesPosition();

        protected abstract void SetVerticesPosition(List<Point> pt);

        public abstract IRValue[] GetValues();

        #endregion

        #region Construct

        /// <summary>
        /// With _rotateType left null and no mirror, every transform helper returns its input
        /// unchanged.
        /// </summary>
        protected Measurement()
        {
            UniqueIdentifier = Guid.NewGuid();
            _flipType = MirrorMode.None;
            _needToReadZoomInfo = true;
        }

        protected Measurement(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
        {
            UniqueIdentifier = Guid.NewGuid();
            _flipType = MirrorMode.None;
            _rotateType = rotationType;
            _flipType = flipType;
            _imageRect = imageRect;
            _needToReadZoomInfo = true;
        }

        /// <summary>
        /// Keeps the caller's Guid instead of generating one, so a rebuilt measurement can keep its
        /// identity.
        /// </summary>
        protected Measurement(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
        {
            UniqueIdentifier = guid;
            _flipType = MirrorMode.None;
            _rotateType = rotationType;
            _flipType = flipType;
            _imageRect = imageRect;
            _needToReadZoomInfo = true;
        }
        #endregion

        #region Properties
        public Guid UniqueIdentifier { get; set; }
        #endregion

        #region MeasurementSizeAndPosition

        /// <summary>
        /// Returns the cached window without reading metadata. It is an empty rectangle until
        /// ReadIRZoomParameters has found zoom active.
        /// </summary>
        public Rectangle GetZoomWindow()
        {
            return _zoomWindow;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before PostProcess: it saves the current emissivity, distance and reflected
        /// temperature of _radiometric into the private fields. It then overwrites them with this
        /// measurement's RadiometricData, if any, so the computation that follows uses the
        /// measurement's own parameters.
        /// </summary>
        protected void PreProcess()
        {
            if (_radiometric is IRadiometricData)
            {
                this._emissivity = (_radiometric as IRadiometricData).Emissivity;
                this._distance = (_radiometric as IRadiometricData).Distance;
                this._reflTemp = (_radiometric as IRadiometricData).ReflectedTemperature;

                if (RadiometricData != null)
                {
                    (_radiometric as IRadiometricData).Emissivity = RadiometricData.Emissivity;
                    (_radiometric as IRadiometricData).Distance = RadiometricData.Distance;
                    (_radiometric as IRadiometricData).ReflectedTemperature = RadiometricData.ReflectedTemperature;
                }
            }
        }

        /// <summary>
        /// Restores the saved values only when RadiometricData is non-null. This matches
        /// PreProcess, which changes _radiometric only in that case, so a measurement without its
        /// own data leaves the source untouched.
        /// </summary>
        protected void PostProcess()
        {
            if (_radiometric is IRadiometricData && RadiometricData != null)
            {
                (_radiometric as IRadiometricData).Emissivity = this._emissivity;
                (_radiometric as IRadiometricData).Distance = this._distance;
                (_radiometric as IRadiometricData).ReflectedTemperature = this._reflTemp;
            }
        }

        /// <summary>
        /// Update is expected to recompute the result; calling this repeatedly while _isdirty stays
        /// set calls Update each time.
        /// </summary>
        protected void UpdateIfNeeded()
        {
            if (_isdirty)
            {
                Update();
            }
        }

        /// <summary>
        /// imageRectBeforeRotation must be the unrotated image bounds, because the rotation
        /// formulas use its Right and Bottom to reflect coordinates.
        /// </summary>
        public void SetRotateFlip(Rectangle imageRectBeforeRotation, RotateFlipType? rotationType, MirrorMode fliptype)
        {
            this._rotateType = rotationType;
            this._imageRect = imageRectBeforeRotation;
            this._flipType = fliptype;

            _isdirty = true;
        }

        #endregion

        #region Common properties

        public string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
                this._isdirty = true;
            }
        }

        /// <summary>
        /// Write-only. A new source may carry different zoom metadata, so the zoom info is flagged
        /// to be read again.
        /// </summary>
        public IRadiometric Radiometric
        {
            set
            {
                _radiometric = value;
                _isdirty = true;
                _needToReadZoomInfo = true;
            }
        }

        /// <summary>
        /// The setter stores a new RadiometricData built from value rather than the caller's
        /// instance; null clears the per-measurement override.
        /// </summary>
        public IRadiometricData RadiometricData
        {
            get { return _radiometricData; }
            set 
            {
                if (value != null)
                {
                    _radiometricData = new RadiometricData(value);
                }
                else
                {
                    _radiometricData = null;
                }
                _isdirty = true; 
            }
        }

        /// <summary>
        /// Unlike Name, changing Identifier or RGBColor does not mark the measurement dirty.
        /// </summary>
        public int Identifier
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public Color RGBColor
        {
            get { return this._color; }
            set { this._color = value; }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Maps unrotated vertices into the displayed view, rotating each point and then mirroring
        /// it. When there is no rotation and no mirror, the same list instance is returned, not a
        /// copy.
        /// </summary>
        protected List<Point> GetRotateVerticesPosition(List<Point> ptOriginPos)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return ptOriginPos;
            }

            List<Point> ptNewLinePos = new List<Point>(ptOriginPos);

            for (int iCount = 0; iCount < ptNewLinePos.Count; iCount++)
            {
                ptNewLinePos[iCount] = GetRotatePosition(ptNewLinePos[iCount]);
                ptNewLinePos[iCount] = GetMirrorPosition(ptNewLinePos[iCount], _flipType);
            }
            return ptNewLinePos;
        }

        /// <summary>
        /// Always returns a new list. Each point is shifted only when zoom is active.
        /// </summary>
        protected List<Point> GetZoomedVerticesPosition(List<Point> ptOriginPos)
        {
            List<Point> ptNewLinePos = new List<Point>(ptOriginPos);

            for (int iCount = 0; iCount < ptNewLinePos.Count; iCount++)
            {
                ptNewLinePos[iCount] = GetZoomPosition(ptNewLinePos[iCount]);
            }
            return ptNewLinePos;
        }

        protected List<Point> GetOriginVerticesPositionFromZoom(List<Point> ptOriginPos)
        {
            List<Point> ptNewLinePos = new List<Point>(ptOriginPos);

            for (int iCount = 0; iCount < ptNewLinePos.Count; iCount++)
            {
                ptNewLinePos[iCount] = GetFromZoomToOriginalPosition(ptNewLinePos[iCount]);
            }
            return ptNewLinePos;
        }

        /// <summary>
        /// Example with a 320x240 _imageRect at the origin and point (10,20): Rotate90 gives
        /// (|239-20|, 10) = (219,10); Rotate180 gives (309,219); Rotate270 gives (20,309). Any
        /// other rotation value throws InvalidOperationException.
        /// </summary>
        protected Point GetRotatePosition(Point ptOrigin)
        {
            
            if (_rotateType == null)
            {
                return ptOrigin;
            }

            switch (_rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        ptOrigin = new Point(Math.Abs(_imageRect.Bottom - 1 - ptY), ptX);
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        ptOrigin = new Point(Math.Abs(_imageRect.Right - 1 - ptOrigin.X), Math.Abs(_imageRect.Bottom - 1 - ptOrigin.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        ptOrigin = new Point(ptY, Math.Abs(_imageRect.Right - 1 - ptX));
                    }
                    break;
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptOrigin;
        }

        /// <summary>
        /// After a 90 or 270 rotation, the displayed image has width and height swapped, so
        /// mirroring uses the swapped size. Horizontal flips Y and Vertical flips X, and both flags
        /// may apply. Example: 320x240 rotated 90 gives a 240x320 view; Horizontal maps (219,10) to
        /// (219,309).
        /// </summary>
        protected Point GetMirrorPosition(Point ptOrigin, MirrorMode flipType)
        {
            Size sizeOfOriginalImage = _imageRect.Size; 
            if(_rotateType != null && _rotateType.Value != RotateFlipType.Rotate180)
            {
                sizeOfOriginalImage.Width = _imageRect.Height; sizeOfOriginalImage.Height = _imageRect.Width;
            }

            if ((flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                ptOrigin = new Point(ptOrigin.X, Math.Abs(sizeOfOriginalImage.Height - 1 - ptOrigin.Y));
            }

            if ((flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                ptOrigin = new Point(Math.Abs(sizeOfOriginalImage.Width - 1 - ptOrigin.X), ptOrigin.Y);
            }

            return ptOrigin;
        }

        /// <summary>
        /// Inverse of GetRotateVerticesPosition: it undoes the mirror before the rotation, the
        /// reverse of the forward order, so that each step works in the space its forward
        /// counterpart produced.
        /// </summary>
        protected List<Point> GetOriginVerticesPositionFromRotated(List<Point> ptOriginPos)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return ptOriginPos;
            }

            List<Point> ptNewLinePos = new List<Point>(ptOriginPos);

            for (int iCount = 0; iCount < ptNewLinePos.Count; iCount++)
            {
                ptNewLinePos[iCount] = GetOriginMirrorPosition(ptNewLinePos[iCount], _flipType);
                ptNewLinePos[iCount] = GetOriginRotatePosition(ptNewLinePos[iCount]);
            }
            return ptNewLinePos;
        }

        /// <summary>
        /// Inverse of GetRotatePosition. Example with 320x240: Rotate90 maps (219,10) back to (10,
        /// |239-219|) = (10,20), and Rotate270 maps (20,309) back to (|319-309|, 20) = (10,20).
        /// Rotate180 is its own inverse.
        /// </summary>
        protected Point GetOriginRotatePosition(Point ptPos)
        {
            if (_rotateType == null)
            {
                return ptPos;
            }

            switch (_rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        ptPos = new Point(ptY, Math.Abs(_imageRect.Bottom - 1 - ptX));
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        ptPos = new Point(Math.Abs(_imageRect.Right - 1 - ptPos.X), Math.Abs(_imageRect.Bottom - 1 - ptPos.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        ptPos = new Point(Math.Abs(_imageRect.Right - 1 - ptY), ptX);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptPos;
        }

        /// <summary>
        /// The early exit tests the field _flipType, while the flips actually applied come from the
        /// flipType argument. Mirroring is its own inverse, so the formulas match
        /// GetMirrorPosition.
        /// </summary>
        protected Point GetOriginMirrorPosition(Point ptPos, MirrorMode flipType)
        {
            if (_flipType == MirrorMode.None)
            {
                return ptPos;
            }

            Size sizeOfOriginalImage = new Size(_imageRect.Width, _imageRect.Height);
            if (_rotateType != null && _rotateType.Value != RotateFlipType.Rotate180)
            {
                sizeOfOriginalImage = new Size(_imageRect.Height, _imageRect.Width);
            }

            if ((flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                ptPos = new Point(ptPos.X, Math.Abs(sizeOfOriginalImage.Height - 1 - ptPos.Y));
            }

            if ((flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                ptPos = new Point(Math.Abs(sizeOfOriginalImage.Width - 1 - ptPos.X), ptPos.Y);
            }
            return ptPos;
        }

        /// <summary>
        /// The rotated rectangle's new top-left is the image of one original corner. Example: rect
        /// (10,20,30,40) in a 320x240 image under Rotate90: corner (10,59) maps to (180,10), the
        /// size swaps to 40x30, and the result is (180,10,40,30). Right-1 and Bottom-1 are used
        /// because Right and Bottom lie one pixel outside the rectangle.
        /// </summary>
        protected Rectangle GetRotatePosition(Rectangle rectOrigin)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return rectOrigin;
            }

            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = rectOrigin.Location;
            Rectangle rectNew = rectOrigin;

            if (_rotateType.HasValue)
            {
                switch (_rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            newPos = GetRotatePosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            newPos = GetRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            newPos = GetRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
                rectNew = new Rectangle(newPos, newSize);
            }

            // newSize already holds the rotated size here, so the mirrored rectangle keeps the
            // dimensions of the rotated view.
            if ((_flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                newPos = GetMirrorPosition(new Point(rectNew.Left, rectNew.Bottom - 1), MirrorMode.Horizontal);
                rectNew = new Rectangle(newPos, newSize);
            }

            if ((_flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                newPos = GetMirrorPosition(new Point(rectNew.Right - 1, rectNew.Top), MirrorMode.Vertical);
                rectNew = new Rectangle(newPos, newSize);
            }

            return rectNew;
        }

        /// <summary>
        /// Undoes the mirror first, using the rectangle's displayed size, and then the rotation.
        /// Example: (180,10,40,30) under Rotate90 takes corner (219,10) back to (10,20) and swaps
        /// the size to 30x40, which restores (10,20,30,40).
        /// </summary>
        protected Rectangle GetOriginPosition(Rectangle rectPos)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return rectPos;
            }

            Rectangle rectOrigin = rectPos;
            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = new Point();

            if ((_flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                newPos = GetOriginMirrorPosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1), MirrorMode.Horizontal);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }

            if ((_flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                newPos = GetOriginMirrorPosition(new Point(rectOrigin.Right - 1, rectOrigin.Top), MirrorMode.Vertical);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }
            
            if (_rotateType.HasValue)
            {
                switch (_rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
            }

            // When there is no rotation, newPos comes from the last mirror step. When there is a
            // rotation, it comes from the switch.
            rectOrigin.Location = newPos;
            rectOrigin.Size = newSize;

            return rectOrigin;
        }

        protected Point GetZoomPosition(Point ptPos)
        {
            // The read is done at most once per radiometric source, so later calls only consult
            // the cached zoom fields.
            ReadIRZoomParameters(_radiometric as IFrame);
            if (this._isZoomActive == false)
            {
                return ptPos;
            }
            return new Point(ptPos.X - this._zoomWindow.Left, ptPos.Y - this._zoomWindow.Top);
        }

        /// <summary>
        /// Converts the top-left corner and the exclusive bottom-right corner separately. Because
        /// the conversion is a pure shift, the size comes out unchanged.
        /// </summary>
        protected Rectangle GetZoomPosition(Rectangle rectPos)
        {
            ReadIRZoomParameters(_radiometric as IFrame);
            if (this._isZoomActive == false)
            {
                return rectPos;
            }

            Point leftTopZoom = GetZoomPosition(rectPos.Location);
            Point rightBottomZoom = GetZoomPosition(new Point(rectPos.Right, rectPos.Bottom));

            return new Rectangle(leftTopZoom,
                                 new Size(rightBottomZoom.X - leftTopZoom.X,
                                          rightBottomZoom.Y - leftTopZoom.Y));
        }

        /// <summary>
        /// Exact inverse of GetZoomPosition(Point): it adds the zoom window offset back.
        /// </summary>
        protected Point GetFromZoomToOriginalPosition(Point ptPos)
        {
            ReadIRZoomParameters(_radiometric as IFrame);
            if (this._isZoomActive == false)
            {
                return ptPos;
            }
            return new Point(ptPos.X + this._zoomWindow.Left, ptPos.Y + this._zoomWindow.Top);
        }

        protected Rectangle GetFromZoomToOriginalPosition(Rectangle rectPos)
        {
            ReadIRZoomParameters(_radiometric as IFrame);
            if (this._isZoomActive == false)
            {
                return rectPos;
            }

            Point leftTopOriginal = GetFromZoomToOriginalPosition(rectPos.Location);
            Point rightBottomOriginal = GetFromZoomToOriginalPosition(new Point(rectPos.Right, rectPos.Bottom));

            return new Rectangle(leftTopOriginal,
                                 new Size(rightBottomOriginal.X - leftTopOriginal.X,
                                          rightBottomOriginal.Y - leftTopOriginal.Y));
        }

        /// <summary>
        /// Leaves the state of an unzoomed view, so an inactive or failed read keeps points
        /// unshifted.
        /// </summary>
        private void ResetZoomParameters()
        {
            _isZoomActive = false;
            _zoomFactor = 1.0f;
            _panX = 0;
            _panY = 0;
            _zoomWindow = new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Reads only when a re-read is pending and a frame is available. If _radiometric is not an
        /// IFrame, frame is null, nothing is read, and the flag stays set.
        /// </summary>
        protected void ReadIRZoomParameters(IFrame frame)
        {
            try
            {
                if (_needToReadZoomInfo && frame != null)
                {
                    // Resetting first means a missing or false ZoomActive attribute leaves zoom
                    // inactive rather than keeping values from an earlier source.
                    this.ResetZoomParameters();

                    XElement frameMetaData = frame.MetaData();
                    if (frameMetaData != null)
                    {
                        XAttribute zoomActiveXEAttr = frameMetaData.Attribute(XNames.ZoomActiveAttributeXName);
                        // bool.Parse throws on any text other than true or false. The exception is
                        // caught below and zoom stays inactive.
                        if ((zoomActiveXEAttr != null) && (bool.Parse(zoomActiveXEAttr.Value) == true))
                        {
                            // Get current zoom factor
                            XAttribute zoomFactorXEAttr = frameMetaData.Attribute(XNames.ZoomFactorAttributeXName);
                            if (zoomFactorXEAttr != null)
                            {
                                // Parsed with the invariant culture, so a value such as "1.5"
                                // reads the same under any locale. The pan values are parsed with
                                // the current culture.
                                this._zoomFactor = Single.Parse(zoomFactorXEAttr.Value, CultureInfo.InvariantCulture.NumberFormat);
                            }

                            // Get zoomed image panned in Horizontal direction
                            XAttribute panXXEAttr = frameMetaData.Attribute(XNames.PanXAttributeXName);
                            if (panXXEAttr != null)
                            {
                                this._panX = Int16.Parse(panXXEAttr.Value);
                            }

                            // Get zoomed image panned in Vertical direction
                            XAttribute panYXEAttr = frameMetaData.Attribute(XNames.PanYAttributeXName);
                            if (panYXEAttr != null)
                            {
                                this._panY = Int16.Parse(panYXEAttr.Value);
                            }

                            // Prepare display rectangle (Zoom window)
                            IPixels ipixels = frame as IPixels;
                            // The window is a frame-sized rectangle centred on the scaled image
                            // and offset by the pan. Example: a 320x240 frame at factor 2 with no
                            // pan gives centre (320,240) and window (160,120,320,240).
                            int zoomWindowCenterX = (int)Math.Round(ipixels.Width * this._zoomFactor / 2f);
                            int zoomWindowCenterY = (int)Math.Round(ipixels.Height * this._zoomFactor / 2f);

                            this._zoomWindow = new Rectangle(zoomWindowCenterX - (int)Math.Round((ipixels.Width / 2f)) + this._panX,
                                                            zoomWindowCenterY - (int)Math.Round((ipixels.Height / 2f)) + this._panY,
                                                            ipixels.Width,
                                                            ipixels.Height);

                            // Set last, so an exception anywhere above (for example a frame that
                            // is not IPixels) leaves zoom inactive after the reset.
                            this._isZoomActive = true;
                        }
                    }
                    // Skipped when an exception occurs, which keeps the read pending for the next
                    // conversion call.
                    this._needToReadZoomInfo = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
