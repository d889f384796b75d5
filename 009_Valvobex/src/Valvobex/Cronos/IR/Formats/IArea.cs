/*
 * Describes a rectangular measurement area that reports its statistics as IRValue objects and
 * exposes Coldspot and Hotspot positions, combining three base interfaces.
 */
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IArea : IMeasurement, IMinMaxAvgProperties, IAreaCalculationScalar
    {
        IRValue Min { get; }
        IRValue Max { get; }
        IRValue Average { get; }
        IRValue StdDev { get; }
        IRValue Sum { get; }

        Rectangle AreaRect { get; set; }

        Point Coldspot { get; }
        Point Hotspot { get; }
    }
}
