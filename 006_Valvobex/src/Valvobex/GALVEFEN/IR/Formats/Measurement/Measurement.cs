/*
 * Holds the shared state of an image measurement: its name, identifier, color, radiometric source,
 * rotation and mirror settings, and the histogram storage. Each property setter and SetRotateFlip
 * sets _isdirty, and UpdateIfNeeded then runs the derived class's Update, so changes are
 * recomputed lazily. The protected vertex helpers convert points between original image
 * coordinates and the rotated and mirrored view, using the state stored by SetRotateFlip. Dispose
 * drops the managed histogram array and disposes the native histogram handle.
 */
namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    using Valvobex.Cronos.IR;
    using Valvobex.Cronos.IR.Formats;
    using Valvobex.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    /// <summary>
    /// Abstract base class for measurements.
    /// </summary>
    public abstract partial class Measurement : IMeasurement, IHistogram, IDisposable
    {
        protected Guid _UniqueIdentifier;
        protected String _name;
        protected IRadiometric _radiometric;
        protected IRadiometricData _radiometricData;
        protected StatisticsValues _statistics;
        /// <summary>
        /// Null means no rotation. Together with _flipType == MirrorMode.None, it lets the vertex
        /// helpers return their input unchanged.
        /// </summary>
        protected Nullable<RotateFlipType> _rotateType;
        /// <summary>
        /// This is the image rectangle before rotation. The mirror helpers take their width and
        /// height from it and swap them for quarter-turn rotations.
        /// </summary>
        protected Rectangle _imageRect;
        protected MirrorMode _flipType;
        protected Color _color;
        /// <summary>
        /// Set by every setter in this class. It is read by UpdateIfNeeded to decide whether Update
        /// must run.
        /// </summary>
        protected Boolean _isdirty;
        protected PTWio m_io;
        protected Int32[] _histogram;
        /// <summary>
        /// A native histogram table. It is reached through GetFreqTable and released only in
        /// Dispose(true).
        /// </summary>
        protected readonly HistogramTableHandle _histogramData;

        public abstract void Update();

        public abstract IRValue[] GetValues();
        /// <summary>
        /// Only drops the reference to the managed histogram array. The native table in
        /// _histogramData is released separately in Dispose.
        /// </summary>
        private void ReleaseHistogram()
        {
            if (_histogram != null)
            {
                _histogram = null;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the unique guid for this measurement.
        /// </summary>
        /// <value>The unique guid for this measurement.</value>
        virtual public Guid UniqueIdentifier
        {
            get { return _UniqueIdentifier; }
            set
            {
                _isdirty = true;
                _UniqueIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the the descriptive name of this measurement.
        /// </summary>
        /// <value>The descriptive name of this measurement.</value>
        virtual public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
                _isdirty = true;
            }
        }

        /// <summary>
        /// Sets an IRadiometric interface that will be used to calculate radiometric values for this measurement.
        /// </summary>
        virtual public IRadiometric Radiometric
        {
            set
            {
                _radiometric = value;
                _isdirty = true;
            }
        }

        virtual public IRadiometricData RadiometricData
        {
            get { return _radiometricData; }
            set
            {
                // This is a reference comparison. Assigning the same instance again leaves the
                // dirty flag untouched.
                if (_radiometricData !=  value)
                {
                    _radiometricData = value;
                    _isdirty = true;
                }
            }
        }

        virtual public Color RGBColor
        {
            get { return _color; }
            set
            {
                _color = value;
                _isdirty = true;
            }
        }
        #endregion  /// Properties

        #region Functions

        virtual public void SetRotateFlip(Rectangle imageRectBeforeRotation, Nullable<RotateFlipType> rotationType, MirrorMode flipType)
        {
            _rotateType = rotationType; // rotation type
            _imageRect = imageRectBeforeRotation; // imageRect Before Rotation
            _flipType = flipType;
            _isdirty = true;
        }

        virtual public Rectangle GetZoomWindow()
        {
            // The base class reports an empty rectangle with zero origin and size.
            return (new Rectangle());
        }

        virtual public Valvobex.Cronos.IR.Formats.HistogramScale Scale
        {
            // Always reports Linear, and the setter discards any assigned value.
            get { return Valvobex.Cronos.IR.Formats.HistogramScale.Linear; }
            set { }
        }

        /// <summary>
        /// Sets the number of values in this measurement.
        /// </summary>
        virtual public Int32 Count
        {
            set
            {
                try
                {
                    // The measurement is cleared before Resize runs, so existing values are not
                    // carried over to the new count.
                    Clear();
                    Resize(value);
                }
                finally
                {

                }
            }
        }

        virtual public void Calculate()
        {

        }
        #endregion  /// Functions

        #region Internal Properties
        /// <summary>
        /// Sets the IO instance for this measurement.
        /// </summary>
        public PTWio Io
        {
            set
            {
                m_io = value;
            }
        }

        protected Int32[] Histogram
        {
            get
            {
                return _histogram;
            }
            set
            {
                _histogram = value;
            }
        }
        #endregion  /// Internal Properties

        #region Internal Functions
        protected List<Point> GetRotateVerticesPosition(List<Point> ptOriginPos)
        {
            // With no transform, the caller's own list instance is returned rather than a copy.
            // Callers that modify the result therefore modify their input.
            if ((_rotateType == null) && (_flipType == MirrorMode.None))
                return ptOriginPos;

            // Each point is rotated first and then mirrored. GetOriginVerticesPositionFromRotated
            // undoes the two steps in the opposite order.
            List<Point> RotatedPos = new List<Point>(ptOriginPos);
            for (int n = 0; n < RotatedPos.Count; n++)
            {
                RotatedPos[n] = GetRotatePosition(RotatedPos[n]);
                RotatedPos[n] = GetMirrorPosition(RotatedPos[n], _flipType);
            }

            return RotatedPos;
        }

        protected List<Point> GetOriginVerticesPositionFromRotated(List<Point> ptPos)
        {
            if ((_rotateType == null) && (_flipType == MirrorMode.None))
                return ptPos;

            List<Point> OriginPos = new List<Point>(ptPos);
            for (int n = 0; n < OriginPos.Count; n++)
            {
                // Mirroring is undone before rotation, reversing the forward order. Swapping these
                // two lines would give wrong points for combined rotate and flip settings.
                OriginPos[n] = GetOriginMirrorPosition(OriginPos[n], _flipType);
                OriginPos[n] = GetOriginRotatePosition(OriginPos[n]);
            }
            return OriginPos;
        }

        protected Point GetMirrorPosition(Point ptOrigin, MirrorMode flipType)
        {
            Size size = _imageRect.Size;
            // Any rotation other than 180 degrees swaps the axes, so the mirror uses the rotated
            // width and height. For example, a 320x240 image rotated 90 degrees is mirrored within
            // 240x320.
            if (_rotateType != null && _rotateType != RotateFlipType.Rotate180FlipNone)
            {
                size.Width = _imageRect.Height;
                size.Height = _imageRect.Width;
            }
            if ((int)(flipType & MirrorMode.Horizontal) != 0)
            {
                // Horizontal mirroring reflects Y as |Height - 1 - Y|. For example, with Height
                // 240, Y 10 gives offset -11 and a result of 229, while Y 239 maps to 0.
                int offset = -1 - ptOrigin.Y;
                Point ptMirrored = new Point(
                    ptOrigin.X,
                    Math.Abs(size.Height + offset)
                );
                ptOrigin = ptMirrored;
            }
            if ((int)(flipType & MirrorMode.Vertical) != 0)
            {
                // Vertical mirroring reflects X the same way as |Width - 1 - X|. For example, with
                // Width 320, X 0 becomes 319. When both flags are set, both reflections apply.
                int offset = -1 - ptOrigin.X;
                Point ptMirrored = new Point(
                    Math.Abs(size.Width + offset),
                    ptOrigin.Y
                );
                ptOrigin = ptMirrored;
            }

            return ptOrigin;
        }

        protected Point GetOriginMirrorPosition(Point ptPos, MirrorMode flipType)
        {
            // The early exit tests the stored mode, but the reflection below uses the flipType
            // argument.
            if (_flipType == MirrorMode.None)
                return ptPos;

            // A reflection is its own inverse, so the same size choice and formula as in
            // GetMirrorPosition restore the pre-mirror point.
            Size sizeBefore = new Size(_imageRect.Width, _imageRect.Height);
            Size size = sizeBefore;
            if (_rotateType != null && _rotateType != RotateFlipType.Rotate180FlipNone)
            {
                size = new Size(_imageRect.Height, _imageRect.Width);
            }

            if ((int)(flipType & MirrorMode.Horizontal) != 0)
            {
                int offset = -1 - ptPos.Y;
                Point ptMirrored = new Point(
                    ptPos.X,
                    Math.Abs(size.Height + offset)
                );
                ptPos = ptMirrored;
            }
            if ((int)(flipType & MirrorMode.Vertical) != 0)
            {
                int offset = -1 - ptPos.X;
                Point ptMirrored = new Point(
                    Math.Abs(size.Width + offset),
                    ptPos.Y
                );
                ptPos = ptMirrored;
            }

            return ptPos;
        }
        #endregion  /// Internal Functions

        #region Overridable Functions

        /// <summary>
        /// Update if property was changed
        /// </summary>
        protected void UpdateIfNeeded()
        {
            if (_isdirty)
            {
                // Update is invoked only when a setter or SetRotateFlip has marked the measurement
                // changed since construction.
                Update();
            }
        }

        /// <summary>
        /// Protected unsafe access to reinterpreted native HistogramTable pointer
        /// </summary>
        unsafe protected Valvobex.Utilities.HistogramTable * GetFreqTable()
        {
            // Reinterprets the handle as a raw HistogramTable pointer. Callers must use it inside
            // an unsafe context.
            return ((Valvobex.Utilities.HistogramTable*)_histogramData);
        }
        #endregion  /// Overridable Functions

        #region IDisposable implementation
        [HandleProcessCorruptedStateExceptions]
        virtual protected void Dispose(
          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
            // Cleanup runs only on explicit disposal.
            if (disposing)
            {
                // The try/finally ensures the native histogram handle is disposed even if
                // releasing the managed array throws.
                try {
                    ReleaseHistogram();
                }
                finally {
                    _histogramData.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Disposes the resources, then suppresses finalization because cleanup has already
            // been done.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion /// IDisposable implementation
    }
}
