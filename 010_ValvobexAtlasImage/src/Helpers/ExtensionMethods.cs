namespace Valvobex.Atlas.Image.Helpers
{
    using System;

    /// <summary>
    /// Basic real number comparer
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// An absolute tolerance, not a relative one: 1.0005 and 1.0 count as equal, while 1.002
        /// and 1.0 do not.
        /// </summary>
        private const double DefaultDifferenceAllowed = 0.001;

        /// <summary>
        /// Tests for approximate equality of two real
        /// numbers using <see cref="DefaultDifferenceAllowed"/>
        /// as the maximum difference allowed.
        /// </summary>
        /// <param name="initialValue">Current number to check.</param>
        /// <param name="value">Number to check initialValue against.</param>
        /// <returns>True is numbers are considered "equal"</returns>
        public static bool IsApproximatelyEqualTo(
            this double initialValue, double value)
        {
            return initialValue.IsApproximatelyEqualTo(
                value, DefaultDifferenceAllowed);
        }


        /// <summary>
        /// Tests for approximate equality of two real
        /// numbers using the maximum difference allowed
        /// specified.
        /// </summary>
        /// <param name="initialValue">Current number to check.</param>
        /// <param name="value">Number to check initialValue against.</param>
        /// <param name="maximumDifferenceAllowed">
        /// Maximum difference between numbers to be considered
        /// "not different".
        /// </param>
        /// <returns>True is numbers are considered "equal"</returns>
        public static bool IsApproximatelyEqualTo(
            this double initialValue, double value,
            double maximumDifferenceAllowed)
        {
            // The comparison is strict, so a difference exactly equal to the tolerance is not
            // equal. A NaN operand always yields false, and a tolerance of 0 never reports
            // equality.
            return Math.Abs(initialValue - value) < maximumDifferenceAllowed;
        }
    }
}
