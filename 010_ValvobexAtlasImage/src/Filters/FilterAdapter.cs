/*
 * Maps an Atlas wrapper filter to the Cronos core filter it wraps, so core-level code can work
 * with the object the wrapper was built around.
 */
using Valvobex.Atlas.Image.Interfaces;

namespace Valvobex.Atlas.Image.Filters
{
    internal static class FilterAdapter
    {
        /// <summary>
        /// Returns null for any filter type not listed, and for a null argument.
        /// </summary>
        public static Valvobex.Cronos.Filter.IFilter GetCoreFilter(IFilter filter)
        {           
            Valvobex.Cronos.Filter.IFilter parent = null;
            // Each is test guarantees the following as-cast is non-null. A new wrapper type needs
            // its own branch here to be resolved.
            if (filter is DDEColorizationFilter)
            {
                parent = (filter as DDEColorizationFilter).GetFilter();
            }
            else if (filter is HistogramEqualizationColorizationFilter)
            {
                parent = (filter as HistogramEqualizationColorizationFilter).GetFilter();
            }
            else if (filter is SignalLinearColorizationFilter)
            {
                parent = (filter as SignalLinearColorizationFilter).GetFilter();
            }
            else if (filter is TemperatureLinearColorizationFilter)
            {
                parent = (filter as TemperatureLinearColorizationFilter).GetFilter();
            }
            
            return parent;
        }
    }
}
