using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.SegmentationTools
{
    /// <summary>
    /// Class for working with image mask.
    /// </summary>
    public partial class Segmentation : ISegmentation, IDisposable
    {
        private bool _disposed = false;

        /// <summary>
        /// Unique identifier
        /// </summary>
        protected Guid _uniqueIdentifier;

        /// <summary>
        /// Name
        /// </summary>
        protected String _name;

        /// <summary>
        /// Color of the mask
        /// </summary>
        protected Color _color;
        
        /// <summary>
        /// Source frame with IR data.
        /// </summary>
        protected IFrame _frame;
        
        /// <summary>
        /// Cached radiometric data.
        /// </summary>
        protected IRadiometricData _radiometricData;
        
        /// <summary>
        /// Statistics of the mask.
        /// </summary>
        protected StatisticsValues _statistics;
        
        /// <summary>
        /// Area of the image where the statistics have been calculated.
        /// </summary>
        protected Rectangle _imageRect;
        
        /// <summary>
        /// Rotation type applied to the mask. Could be null.
        /// </summary>
        protected RotateFlipType? _rotateType;
        
        /// <summary>
        /// Flip type applied to the mask.
        /// </summary>
        protected MirrorMode _flipType;
        
        /// <summary>
        /// Local flag marking that the statistics are outdated. 
        /// </summary>
        protected bool _isDirty;

        /// <summary>
        /// Width of the mask.
        /// </summary>
        protected int _width;

        /// <summary>
        /// Height of the mask.
        /// </summary>
        protected int _height;

        /// <summary>
        /// Mask data.
        /// </summary>
        protected byte[] _mask;

        /// <summary>
        /// Constructor
        /// </summary>
        public Segmentation(string name, IFrame frame)
        {
            // Every instance gets a fresh identifier, so two masks built on the same frame never
            // share one unless the setter overwrites it.
            _uniqueIdentifier = Guid.NewGuid();
            this._name = name;
            this._frame = frame;
            _radiometricData = null;
            _flipType = MirrorMode.None;
            // Starts dirty so the first read of any statistic runs Update before returning a
            // value.
            _isDirty = true;
            // Width and height stay zero with no mask buffer until AllocateMask sizes them from
            // the frame.
            _width = 0;
            _height = 0;
            _mask = null;
        }

        public Segmentation(IFrame frame)
        {
            // Same initial state as the named constructor, with the name set to an empty string
            // instead of null.
            _uniqueIdentifier = Guid.NewGuid();
            this._name = "";
            this._frame = frame;
            _radiometricData = null;
            _flipType = MirrorMode.None;
            _isDirty = true;
            _width = 0;
            _height = 0;
            _mask = null;
        }

        #region IMeasurement methods & properties

        /// <summary>
        /// Gets unique identifier for internal use and specially formatted serialization.
        /// </summary>
        public virtual System.Guid UniqueIdentifier
        { get { return _uniqueIdentifier; } set { _uniqueIdentifier = value; } }

        /// <summary>
        /// Gets the name of the measurement object.
        /// </summary>
        public virtual System.String Name
        { get { return _name; } set { _name = value; } }

        #endregion

        /// <summary>
        /// The setter ignores the value; assigning here changes neither the frame nor the
        /// statistics.
        /// </summary>
        public virtual IRadiometric Radiometric
        {
            set
            {
            }
        }

        /// <summary>
        /// Gets the color of the mask.
        /// </summary>
        public virtual Color RGBColor
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Gets the cached radiometric data.
        /// </summary>
        public virtual IRadiometricData RadiometricData
        {
            get
            {
                return _radiometricData;
            }

            set
            {
                _radiometricData = value;
            }
        }

        /// <summary>
        /// Empty here, so neither the rotation nor the flip fields change; derived classes must
        /// override it to apply a transform.
        /// </summary>
        public virtual void SetRotateFlip(System.Drawing.Rectangle imageRectBeforeRotation, RotateFlipType? rotationType, MirrorMode flipType)
        {
        }

        /// <summary>
        /// Gets the values of the mask.
        /// </summary>
        public virtual IRValue[] GetValues() {
            // Returns null, so callers must handle a missing value array unless a derived class
            // overrides this.
            return null;
        }

        #region IRadiometric properties

        /// <summary>
        /// Returns Min value of the mask's radiometric data of the source frame.
        /// </summary>
        public virtual IRValue Min
        {
            get
            {
                // Each statistic refreshes lazily: a read after Frame, Mask or a size change
                // recomputes before returning from _statistics.
                if (_isDirty)
                    Update();
                return _statistics.Min;
            }
        }

        /// <summary>
        /// Gets Max value of the mask's radiometric data of the source frame.
        /// </summary>
        public virtual IRValue Max
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.Max;
            }
        }

        /// <summary>
        /// Gets Average value of the mask's radiometric data of the source frame.
        /// </summary>
        public virtual IRValue Average
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.Avg;
            }
        }

        /// <summary>
        /// Gets Standard deviation value of the mask's radiometric data of the source frame.
        /// </summary>
        public virtual IRValue StdDev
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.StdDev;
            }
        }

        /// <summary>
        /// Gets sum of all pixels in the mask radiometric data of the source frame.
        /// </summary>
        public virtual IRValue Sum
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.Sum;
            }
        }

        /// <summary>
        /// Gets the coldspot of the mask.
        /// </summary>
        public virtual Point Coldspot
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.ColdSpot;
            }
        }

        /// <summary>
        /// Gets the hotspot of the mask.
        /// </summary>
        public virtual Point Hotspot
        {
            get
            {
                if (_isDirty)
                    Update();
                return _statistics.HotSpot;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the source frame. 
        /// </summary>
        public virtual IFrame Frame
        {
            get
            {
               return _frame;
            }
            set
            {
                // Replacing the frame invalidates the cached statistics even when the same frame
                // is assigned again.
                _frame = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Gets the position of the mask in the image. 
        /// </summary>
        public virtual Point MaskLocation
        {
            get
            {
                // Always reports the origin and the setter discards its value, so the mask is
                // treated as covering the frame from (0,0).
                return new Point(0, 0);
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the width (in pixels) of the mask.
        /// </summary>
        public virtual int MaskWidth
        {
            get { return _width; }
            set
            {
                // Only a real change marks the statistics dirty; setting the same width leaves the
                // cache valid.
                if (_width != value)
                {
                    _width = value;
                    _isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the height (in pixels) of the mask.
        /// </summary>
        public virtual int MaskHeight
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    _isDirty = true;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the raw mask
        /// </summary>
        public virtual byte[] Mask
        {
            get
            {
                return _mask;
            }
            set
            {
                // The array is stored as given, so a caller that keeps the reference and writes
                // into it later does not mark the statistics dirty.
                _mask = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Resets the mask
        /// </summary>
        public virtual void Reset()
        {
            // Reads the field once into a local so the clear and the length refer to the same
            // array.
            byte[] Mask = _mask;
            if (Mask != null)
            {
                Array.Clear(Mask, 0, Mask.Length);
                // Dirty is set only when a buffer exists; with no mask nothing changes.
                _isDirty = true;
            }
        }

        /// <summary>
        /// Gets the window that contains the zoomed area of the mask.
        /// </summary>
        public virtual Rectangle GetZoomWindow()
        {
            // Always an empty rectangle here: zero location and zero size.
            return new Rectangle();
        }

        protected void Clear(Boolean disposing)
        {
            if (!_disposed)
            {
                // Sets the flag only; this base class holds no handle to release.
                _disposed = true;
            }
        }

        /// <summary>
        /// Checks if the list of values is dirty (statistics are outdated) and updates it if needed.
        /// </summary>
        protected void UpdateIfNeeded()
        {
            if (_isDirty)
                Update();
        }

        /// <summary>
        /// Allocates the internal mask.
        /// </summary>
        protected void AllocateMask()
        {
            // Frames that do not expose IPixels leave the mask untouched, possibly still null.
            IPixels pixels = _frame as IPixels;
            if (pixels != null)
            {
                // Reallocates only when there is no buffer or the frame size changed, so an
                // existing mask of the right size keeps its content.
                if (_mask == null || MaskWidth != pixels.Width || MaskHeight != pixels.Height)
                {
                    MaskWidth = pixels.Width;
                    MaskHeight = pixels.Height;
                    MaskLocation = new Point(0, 0);
                    // One byte per pixel in row order; a 640 x 480 frame gives 307200 bytes.
                    _mask = new byte[pixels.Width * pixels.Height];
                    int maskSize = pixels.Width * pixels.Height;
                    // A new byte array is already zero, so this clear does not change its
                    // contents.
                    Array.Clear(_mask, 0, maskSize);
                    _isDirty = true;
                }
            }
        }

        /// <summary>
        /// Cleans up the object
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // The empty try puts the cleanup in a finally block, which a thread abort cannot
                // interrupt once started.
                try { }
                finally
                {
                    Clear(disposing);
                    GC.SuppressFinalize(this);
                }
            }
            else
            {
                Clear(disposing);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
