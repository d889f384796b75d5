/*
 * Converts a scale value to a raw signal: kept as is when the output unit is already SIGNAL,
 * otherwise converted by the radiometric model, then truncated to uint.
 */
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class IsothermLUT
    {
        private static uint GetValueAsSignal(double val, IRadiometric radiometric)
        {
            if (radiometric.OutputUnit == OutputUnit.SIGNAL)
                return (uint)val;
            else
                return (uint)radiometric.ExtrapSignalFromOutput(val);
        }
    }
}
