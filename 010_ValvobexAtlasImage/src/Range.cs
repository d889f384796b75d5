using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// A range class that has two properties: Min and Max (which can have the same value).
    /// </summary>
    public class Range<T> where T : IComparable<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range`1"/> class.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public Range(T min, T max)
        {
            // The constructor does not check the order of the bounds, so min may be greater than
            // max; IsValid reports that case.
            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// The minimum value igf the segment.
        /// </summary>
        public T Minimum { get; internal set; }

        /// <summary>
        /// The maximum value igf the segment.
        /// </summary>
        public T Maximum { get; internal set; }

        /// <summary>
        /// Retrieves a string representation of the segment.
        /// </summary>
        public override string ToString()
        {
            // Example: a range from 0.01 to 1.0 prints as "[0.01 - 1]".
            return string.Format("[{0} - {1}]", Minimum, Maximum);
        }
        /// <summary>
        /// Returns a value indicating whether this segment is valid, i.e. whether <see cref="Maximum"/> is larger or equal to <see cref="Minimum"/>.
        /// </summary>
        public bool IsValid()
        {
            // Equal bounds count as valid, so a single value forms a range of width zero.
            return Minimum.CompareTo(Maximum) <= 0;
        }
        /// <summary>
        /// Returns a value indicating whether the specified value is inside the current segment.
        /// </summary>
        public bool ContainsValue(T value)
        {
            // simply check against the two bounds
            return Minimum.CompareTo(value) <= 0 && value.CompareTo(Maximum) <= 0;
        }
        /// <summary>
        /// Returns a value indicating whether the current segment is fully inside the specified segment.
        /// </summary>
        public bool IsInsideRange(Range<T> range)
        {
            // check we are valid, then check this segment is inside the passed in segment
            return IsValid() && range.IsValid() && range.ContainsValue(Minimum) && range.ContainsValue(Maximum);
        }
        /// <summary>
        /// Returns a value indicating whether the specified segment is fully inside the current segment.
        /// </summary>
        public bool ContainsRange(Range<T> range)
        {
            // check we are valid, then check the passed in segment is inside this segment
            return IsValid() && range.IsValid() && ContainsValue(range.Minimum) && ContainsValue(range.Maximum);
        }

    }

}
