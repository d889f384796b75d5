using System;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Provides helper methods for IDD display logic.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Checks whether two values differ by less than a given amount
        /// </summary>
        /// <param name="a">The first value</param>
        /// <param name="b">The second value</param>
        /// <param name="mindiff">The difference below which the values count as equal</param>
        public static bool ApproximatelyEqual(double a, double b, double mindiff)
        {
            // The comparison is strict, so a difference exactly equal to mindiff counts as
            // unequal. For example, (2, 3, 1) gives false.
            return (Math.Abs(a - b) < mindiff);
        }
    }
}
