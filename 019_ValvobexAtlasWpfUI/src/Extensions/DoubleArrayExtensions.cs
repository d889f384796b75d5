using System.Collections.Generic;

namespace Valvobex.Atlas.Wpf.UI.Extensions
{
    public static class DoubleArrayExtensions
    {
        /// <summary>
        /// Returns a new array with all values outside of the given min-max range removed
        /// </summary>
        /// <param name="values"></param>
        /// <param name="min">Inclusive lower bound</param>
        /// <param name="max">Inclusive upper bound</param>
        /// <returns></returns>
        public static double[] Filter(this double[] values, double min, double max)
        {
            var valueList = new List<double>();
            for(int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                // The bounds are inclusive; NaN fails both comparisons and is dropped.
                if (value >= min && value <= max)
                {
                    valueList.Add(value);
                }
            }
            return valueList.ToArray();
        }
    }
}
