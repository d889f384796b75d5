/*
 * Two constructors put a polygon measurement into the same empty starting state: an empty point
 * list, no radiometric data, an empty name, new statistics values, a new scan-line resolver and
 * the dirty flag set. The base constructor receives the rotation, mirror mode and image rectangle.
 * The only difference between them is that the second also passes a caller-given Guid to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using ScanLineResolver = Valvobex.Cronos.Measurements.ScanLineResolver;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    public partial class Polygon
    {
        public Polygon(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(rotationType, flipType, imageRect)
        {
            _points = new List<Point>();
            _radiometric = null;
            _name = "";
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
            _isdirty = true;
        }

        public Polygon(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
            : base(guid, rotationType, flipType, imageRect)
        {
            _points = new List<Point>();
            _radiometric = null;
            _name = "";
            _statistics = new StatisticsValues();
            _scanLineResolver = new ScanLineResolver();
            _isdirty = true;
        }
    }
}
