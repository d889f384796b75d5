/*
 * Area is a rectangular measurement over radiometric image data that caches statistics and
 * per-pixel values. Its rectangle is stored in the form GetOriginPosition returns, and callers see
 * it mapped back through GetRotatePosition. Hot and cold spots are also mirrored by _flipType.
 * Statistic getters call UpdateIfNeeded before reading _statistics. Update refills _statistics
 * from _radiometric and clears _isdirty, which the constructors and the AreaRect setter set.
 * GetValues fills a reused IRValue buffer from _radiometric.
 */
namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    using Valvobex.Cronos.IR;
    using Valvobex.Cronos.IR.Formats;
    using System;
    using System.Drawing;
    using System.Runtime.ExceptionServices;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    [System.Reflection.DefaultMember("Item")]
    public class Area : Measurement, IArea
    {
        /// <summary>
        /// Holds the rectangle as GetOriginPosition returned it. The AreaRect getter maps it back
        /// with GetRotatePosition.
        /// </summary>
        Rectangle _rectangle;

        /// <summary>
        /// Reusable buffer handed out by GetValues. Its length follows Width * Height of
        /// _rectangle, and it is null after the constructors that take no rectangle.
        /// </summary>
        IRValue[] _values;

        /// <summary>
        /// All five flags default to true and are plain values stored and returned by their
        /// properties.
        /// </summary>
        System.Boolean _isHotSpotEnabled = true;
        System.Boolean _isHotSpotMarkerVisible = true;
        System.Boolean _isColdSpotEnabled = true;
        System.Boolean _isColdSpotMarkerVisible = true;
        System.Boolean _isAverageEnabled = true;

        #region Constructors

        public Area(
          String name,
          Guid guid,
          Rectangle rectangle,
          IRadiometric radiometric,
          Nullable<RotateFlipType> rotationType,
          MirrorMode flipType,
          Rectangle imageRect
        )
          : base(guid, rotationType, flipType, imageRect)
        {
            // Sizes the values buffer from the converted rectangle: a 4 by 3 rectangle gives 12
            // IRValue entries, each created up front. If the product is negative, for example 3 by
            // -2, the array allocation throws OverflowException.
            try
            {
                Rectangle rect = GetOriginPosition(rectangle);
                _rectangle = rect;
                _radiometric = radiometric;
                _name = name;
                _statistics = new StatisticsValues();
                _isdirty = true;
                IRValue[] _value = new IRValue[_rectangle.Height * _rectangle.Width];
                _values = _value;
                for (int i = 0; i < _values.Length; i++)
                {
                    _values[i] = new IRValue();
                }
            }
            catch
            {
                // Releases what the base constructor acquired before rethrowing, since a
                // constructor that fails leaves the caller no object to dispose.
                base.Dispose(disposing: true);
                throw;
            }
        }

        public Area(
            Guid guid,
            Nullable<RotateFlipType> rotationType,
            MirrorMode flipType,
            Rectangle imageRect
        )
            : base(guid, rotationType, flipType, imageRect)
        {
            try
            {
                // Leaves _radiometric and _values null and _rectangle empty. GetValues therefore
                // returns null, and _radiometric must be assigned before Update or GetValues can
                // use it.
                _radiometric = null;
                _name = "";
                _statistics = new StatisticsValues();
                _isdirty = true;
                _values = null;
            }
            catch
            {
                base.Dispose(disposing: true);
                throw;
            }
        }

        public Area(
          String name,
          Rectangle rectangle,
          IRadiometric radiometric,

          Nullable<RotateFlipType> rotationType,
          MirrorMode flipType,
          Rectangle imageRect)
          : base(rotationType, flipType, imageRect)
        {
            try
            {
                // Same steps as the guid constructor above; the only difference is that no guid is
                // passed to the base.
                Rectangle rect = GetOriginPosition(rectangle);
                _rectangle = rect;
                _radiometric = radiometric;
                _name = name;
                _statistics = new StatisticsValues();
                _isdirty = true;
                IRValue[] _value = new IRValue[_rectangle.Height * _rectangle.Width];
                _values = _value;
                for (int i = 0; i < _values.Length; i++)
                {
                    _values[i] = new IRValue();
                }
            }
            catch
            {
                base.Dispose(disposing: true);
                throw;
            }
        }

        public Area(
            Nullable<RotateFlipType> rotationType,
            MirrorMode flipType,
            Rectangle imageRect
        )
            : base(rotationType, flipType, imageRect)
        {
            try
            {
                _radiometric = null;
                _name = "";
                _statistics = new StatisticsValues();
                _isdirty = true;
                _values = null;
            }
            catch
            {
                base.Dispose(disposing: true);
                throw;
            }
        }

    #endregion  // Constructors

        /// <summary>
        /// Min, Max, Average, StdDev and Sum each call UpdateIfNeeded and then return the matching
        /// field of the cached _statistics.
        /// </summary>
        public virtual IRValue Min
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Min;
            }
        }

        public virtual IRValue Max
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Max;
            }
        }

        public virtual IRValue Average
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Avg;
            }
        }

        public virtual IRValue StdDev
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.StdDev;
            }
        }

        public virtual IRValue Sum
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Sum;
            }
        }

        public virtual Rectangle AreaRect
        {
            get
            {
                return GetRotatePosition(_rectangle);
            }
            set
            {
                // Converts from the caller's coordinates before storing, the reverse of the
                // getter. _values is not resized here; GetValues resizes it on demand.
                Rectangle newValue = GetOriginPosition(value);
                _rectangle = newValue;
                // Marks _statistics as stale. Update is the only method here that clears the flag.
                _isdirty = true;
            }
        }

        public virtual Point Coldspot
        {
            get
            {
                UpdateIfNeeded();
                Point rotated, mirrored;
                // The cached spot is rotated first and the rotated point is then mirrored by
                // _flipType; Hotspot uses the same order.
                rotated = GetRotatePosition(_statistics.ColdSpot);
                mirrored = GetMirrorPosition(rotated, _flipType);
                return mirrored;
            }
        }

        public virtual Point Hotspot
        {
            get
            {
                UpdateIfNeeded();
                Point rotated, mirrored;
                rotated = GetRotatePosition(_statistics.HotSpot);
                mirrored = GetMirrorPosition(rotated, _flipType);
                return mirrored;
            }
        }

        public override void Update()
        {
            // Recomputes all statistics over the stored rectangle from _radiometricData in one
            // call, then clears _isdirty. It throws NullReferenceException if _radiometric is
            // null.
            _statistics = _radiometric.GetStatistics(_rectangle, _radiometricData);
            _isdirty = false;
        }

        public override IRValue[] GetValues()
        {
            int nArea = _rectangle.Width * _rectangle.Height;
            // A rectangle with a zero or negative pixel count, including the default one from the
            // constructors without a rectangle, yields null rather than an empty array.
            if (nArea <= 0)
                return null;

            IRValue[] retValue;
            // Reallocates only when the pixel count has changed. Growing from 4 by 3 to 5 by 5
            // replaces the 12-entry buffer with 25 new IRValue objects; otherwise the existing
            // objects are refilled.
            if (_values == null || nArea != _values.Length)
            {
                retValue = new Valvobex.Cronos.IR.IRValue[nArea];
                _values = retValue;
                for (int i = 0; i < _values.Length; i++)
                {
                    _values[i] = new IRValue();
                }
            }
            _radiometric.GetValues(_rectangle, _values);
            // Returns the internal buffer itself, so a later call overwrites the values that
            // earlier callers hold.
            return _values;
        }

        public virtual bool IsHotSpotEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return _isHotSpotEnabled; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { _isHotSpotEnabled = value; }
        }

        public virtual bool IsHotSpotMarkerVisible
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return _isHotSpotMarkerVisible; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { _isHotSpotMarkerVisible = value; }
        }

        public virtual bool IsColdSpotEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return _isColdSpotEnabled; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { _isColdSpotEnabled = value; }
        }

        public virtual bool IsColdSpotMarkerVisible
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return _isColdSpotMarkerVisible; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { _isColdSpotMarkerVisible = value; }
        }

        public virtual bool IsAverageEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return _isAverageEnabled; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { _isAverageEnabled = value; }
        }

        /// <summary>
        /// These interface members hold fixed values: each getter returns false or zero, and each
        /// setter discards its argument.
        /// </summary>
        virtual public System.Boolean IsAreaEnabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return false; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { }
        }

        virtual public float AreaDistance
        {
            get { return 0.0f; }
            set { }
        }

        virtual public Int16 AreaX
        {
            get { return 0; }
            set { }
        }

        virtual public Int16 AreaY
        {
            get { return 0; }
            set { }
        }

        virtual public System.Boolean Valid
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]get { return false; }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]set { }
        }

        virtual public Int16 ValiedRadius
        {
            get { return 0; }
            set { }
        }

        virtual public float AreaM2
        {
            get { return (float)0; }
            set { }
        }

        virtual public float Fov
        {
            get { return (float)0; }
            set { }
        }

        virtual public float ObjectDistance
        {
            get { return 0.0f; }
            set { }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
          [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
            // Both branches only forward the disposing flag to base.Dispose.
            if (!disposing)
            {
                base.Dispose(false);
                return;
            }
            base.Dispose(true);
        }
    }
}
