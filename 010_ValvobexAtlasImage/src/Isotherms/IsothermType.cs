using System;

namespace Valvobex.Atlas.Image.Isotherms
{
    /// <summary>
    /// Specifies the type of an isotherm.
    /// </summary>
    public enum IsothermType
    {
        /// <summary>
        /// Above isotherm
        /// </summary>
        Above,
        /// <summary>
        /// Below isotherm
        /// </summary>
        Below,
        /// <summary>
        /// Interval isotherm
        /// </summary>
        Interval,
		/// <summary>
		/// Inverted Interval isotherm
		/// </summary>
		[Obsolete("Use an above isotherm combined with a below isotherm to create an interval.")]
        InvertedInterval,
		/// <summary>
		/// Not supported isotherm
		/// </summary>
		[Obsolete("This enum value is not used.")]
        Off
    }
}
