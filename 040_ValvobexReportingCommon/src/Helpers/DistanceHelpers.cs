namespace Valvobex.Reporting.Common.Helpers
{
    using System;

    /// <summary>
    /// Class that stores distance Functions.
    /// </summary>
    public static class DistanceHelpers
    {
        /// <summary>
        /// Computes the distance between a spot for comparison statistics.
        /// </summary>
        /// <param name="srcStart">Start for the source spot.</param>
        /// <param name="srcEnd">End for the source spot.</param>
        /// <param name="testStart">Start for the test spot.</param>
        /// <param name="testEnd">End for the test spot.</param>
        /// <returns>Distance between the two points.</returns>
        public static decimal FindDistanceAlt(int srcStart, int srcEnd, int testStart, int testEnd)
        {
            // Smallest gap between any end of one spot and any end of the other; e.g. source
            // (0,10) and test (12,20) give min(12,20) and min(2,10), so 2.
            int aInner = Math.Min(Math.Abs(srcStart - testStart), Math.Abs(srcStart - testEnd));
            int bInner = Math.Min(Math.Abs(srcEnd - testStart), Math.Abs(srcEnd - testEnd));

            return Math.Min(aInner, bInner);
        }

        /// <summary>
        /// Compute the midpoints of the spot and compares them.
        /// </summary>
        /// <param name="srcStart">Start for the source spot.</param>
        /// <param name="srcEnd">End for the source spot.</param>
        /// <param name="testStart">Start for the test spot.</param>
        /// <param name="testEnd">End for the test spot.</param>
        /// <returns>Distance between the two points.</returns>
        public static decimal FindDistance(int srcStart, int srcEnd, int testStart, int testEnd)
        {
            // The int sum is formed before the decimal cast, so very large ends can overflow;
            // halving in decimal keeps half units, e.g. (2,5) gives 3.5 and (10,12) gives 11,
            // distance 7.5.
            decimal k = 0.5M;
            decimal a = k * (decimal)(srcStart + srcEnd);
            decimal b = k * (decimal)(testStart + testEnd);

            // absolute difference of the midpoints
            return Math.Abs(a - b);
        }
    }
}
