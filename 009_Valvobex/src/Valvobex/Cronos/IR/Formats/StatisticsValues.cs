using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Statistics of a measured region. A new instance holds invalid values, which serves as the
    /// empty result.
    /// </summary>
    public class StatisticsValues
    {
        public StatisticsValues()
        {
            Min = new IRValue(0, IRValueState.Invalid);
            Max = new IRValue(0, IRValueState.Invalid);
            Avg = new IRValue(0, IRValueState.Invalid);
            StdDev = new IRValue(0, IRValueState.Invalid);
            Sum = new IRValue(0, IRValueState.Invalid);
        }

        public IRValue Min { get; set; }

        public IRValue Max { get; set; }

        public IRValue Avg { get; set; }

        public IRValue StdDev { get; set; }

        public IRValue Sum { get; set; }

        public Point HotSpot { get; set; }

        public Point ColdSpot { get; set; }
    }
}
