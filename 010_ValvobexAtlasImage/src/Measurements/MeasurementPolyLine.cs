/*
 * Adds nothing to MeasurementLine; the constructor hands the line and wrapper straight to it.
 */
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Measurements
{
    public class MeasurementPolyLine : MeasurementLine
    {
        internal MeasurementPolyLine(Valvobex.Cronos.IR.Formats.ILine line, IrsdkWrapper irsdk)
            : base(line, irsdk)
        {

        }
    }
}
