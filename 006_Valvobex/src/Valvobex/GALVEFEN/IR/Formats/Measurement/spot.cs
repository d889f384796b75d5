using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Measurements;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    [DefaultMember("Item")]
    public class Spot : Measurement, ISpot
    {
        private Point _position;

        /// <summary>
        /// Stores the position in unrotated, unmirrored image space. The mirror is undone first and
        /// then the rotation, which is the reverse of the order the Point getter applies them.
        /// </summary>
        public Spot(string name, Guid guid, Point position, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
        {
            Point position2;
            var tmp = GetOriginMirrorPosition(position, _flipType);
            position2 = GetOriginRotatePosition(tmp);
            _position = position2;
            _radiometric = radiometric;
            _name = name;
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        /// <summary>
        /// Leaves _position at its default (0,0) and _radiometric null, so Update and GetValues
        /// need a radiometric source assigned before they can be used.
        /// </summary>
        public Spot(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        public Spot(string name, Point position, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(rotationType, flipType, imageRect)
        {
            Point position2;
            var tmp = GetOriginMirrorPosition(position, _flipType);
            position2 = GetOriginRotatePosition(tmp);
            _position = position2;
            _radiometric = radiometric;
            _name = name;
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        public Spot(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        private void ClearCachedState()
        {
        }

        /// <summary>
        /// A spot covers a single pixel, so the maximum of its statistics is that pixel's value.
        /// </summary>
        public virtual IRValue Value
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Max;
            }
        }

        /// <summary>
        /// Reads map stored origin coordinates to display space by rotating and then mirroring.
        /// Writes undo those steps in reverse order and mark the cached statistics stale.
        /// </summary>
        public virtual Point Point
        {
            get
            {
                Point result = GetRotatePosition(_position);
                return GetMirrorPosition(result, _flipType);
            }
            set
            {
                Point point;
                var tmp_1 = GetOriginMirrorPosition(value, _flipType);
                point = GetOriginRotatePosition(tmp_1);
                _position = point;
                _isdirty = true;
            }
        }

        /// <summary>
        /// Statistics are computed at the stored origin position, not at the displayed one, because
        /// the radiometric data is indexed in unrotated image space.
        /// </summary>
        public override void Update()
        {
            var points = new Point[]
            {
                _position
            };
            _statistics = _radiometric.GetStatistics(points, _radiometricData);
            _isdirty = false;
        }

        /// <summary>
        /// Always returns a one-element array that the radiometric source fills in place.
        /// </summary>
        public override IRValue[] GetValues()
        {
            var points = new Point[]
            {
                _position
            };
            var array = new IRValue[1];
            _radiometric.GetValues(points, array);
            return array;
        }

        /// <summary>
        /// Base disposal runs in finally, so it still happens if clearing the cached state throws.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            try
            {
                if (disposing)
                {
                    ClearCachedState();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
