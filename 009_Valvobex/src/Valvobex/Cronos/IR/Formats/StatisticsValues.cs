using System.Collections.Generic;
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

        /// <summary>
        /// Min, max, average, sum and standard deviation of values[i] measured at points[i], with the
        /// points of the first minimum (cold spot) and first maximum (hot spot); no values give the
        /// empty result.
        /// </summary>
        public static StatisticsValues Of(IList<Point> points, IList<IRValue> values)
        {
            var result = new StatisticsValues();
            if (values.Count == 0)
                return result;
            int min = 0, max = 0;
            double sum = 0, squares = 0;
            for (int i = 0; i < values.Count; i++)
            {
                double v = values[i].Value;
                sum += v;
                squares += v * v;
                if (v < values[min].Value) min = i;
                if (v > values[max].Value) max = i;
            }
            double avg = sum / values.Count;
            result.Min = new IRValue(values[min]);
            result.Max = new IRValue(values[max]);
            result.Avg = new IRValue(avg, IRValueState.Ok);
            result.Sum = new IRValue(sum, IRValueState.Ok);
            result.StdDev = new IRValue(System.Math.Sqrt(System.Math.Max(0, squares / values.Count - avg * avg)), IRValueState.Ok);
            result.ColdSpot = points[min];
            result.HotSpot = points[max];
            return result;
        }
    }
}
