/*
 * Mirrors IArea for a region bounded by EllipseRect, leaving out the area rectangle and adding
 * NumPixels and a list of ScanLine entries.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IEllipse : IMeasurement, IMinMaxAvgProperties, IAreaCalculationScalar
    {
        IRValue Min { get; }
        IRValue Max { get; }
        IRValue Average { get; }
        IRValue StdDev { get; }

        IRValue Sum { get; }
        int NumPixels { get; }

        Rectangle EllipseRect { get; set; }

        Point Coldspot { get; }
        Point Hotspot { get; }

        List<ScanLine> ScanLines { get; }
    }
}
