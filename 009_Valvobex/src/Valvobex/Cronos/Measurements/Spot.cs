/*
 * Measures a single pixel. A position given to a constructor or to the Point setter is stored in
 * unrotated, unmirrored image space, and the Point getter reapplies rotation and then mirroring
 * for display. Update asks the radiometric source for statistics over a one-element point array.
 * Value reports the Max of those statistics, which for one pixel is that pixel's reading.
 * Constructors that take no position leave it at (0,0) with no radiometric source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Measurements
{
    /// <summary>
    /// Single-pixel measurement. The position is kept in unrotated, unmirrored image space.
    /// </summary>
    public class Spot : Measurement, ISpot
    {
        /// <summary>
        /// Origin-space position. GetVerticesPosition and SetVerticesPosition read and write it
        /// without any conversion.
        /// </summary>
        private Point _position;

        /// <summary>
        /// The mirror is undone first and then the rotation, the reverse of the order the Point
        /// getter applies them.
        /// </summary>
        public Spot(string name, Guid guid, Point position, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
        {
            _position = GetOriginRotatePosition(GetOriginMirrorPosition(position, _flipType));
            _radiometric = radiometric;
            _name = name;
            _statistics = new StatisticsValues();
            // Marked dirty because the new statistics object holds no measured data yet.
            _isdirty = true;
        }

        public Spot(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
        {
            _radiometric = null;
            _name = "";
            _statistics = new StatisticsValues();
            _isdirty = true;
        }

        public Spot(string name, Point position, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(rotationType, flipType, imageRect)
        {
            _position = GetOriginRotatePosition(GetOriginMirrorPosition(position, _flipType));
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

        public virtual IRValue Value
        {
            get
            {
                UpdateIfNeeded();
                return _statistics.Max;
            }
        }

        public virtual Point Point
        {
            get
            {
                return GetMirrorPosition(GetRotatePosition(_position), _flipType);
            }
            set
            {
                // Uses the same inverse conversion as the constructors and marks the statistics
                // stale.
                _position = GetOriginRotatePosition(GetOriginMirrorPosition(value, _flipType));
                _isdirty = true;
            }
        }

        /// <summary>
        /// Statistics are computed at the stored origin position, because the radiometric data is
        /// indexed in unrotated image space.
        /// </summary>
        public override void Update()
        {
            var points = new Point[] { _position };
            // When RadiometricData is set, it is passed as the data to read from; otherwise only
            // the point is passed.
            _statistics = RadiometricData == null
                        ? _radiometric.GetStatistics(points)
                        : _radiometric.GetStatistics(points, RadiometricData);
            _isdirty = false;
        }

        public override IRValue[] GetValues()
        {
            var points = new Point[] { _position };
            // One slot for the single point, which the radiometric source fills.
            var values = new IRValue[1];
            _radiometric.GetValues(points, values);
            return values;
        }

        protected override List<Point> GetVerticesPosition()
        {
            return new List<Point> { _position };
        }

        protected override void SetVerticesPosition(List<Point> pt)
        {
            // Only the first vertex is used: an empty list throws, and any extra entries are
            // ignored. The point is taken as already being in origin space.
            _position = pt[0];
            _isdirty = true;
        }
    }
}
