namespace Valvobex.Atlas.Image.Interfaces
{
	/// <summary>
	/// Describes functionality for interacting with a histogram.
	/// </summary>
	public interface IHistogramExt
    {
        /// <summary>
		/// Gets or sets the number of buckets for the histogram.
		/// </summary>
		int Count { get;set;}

        /// <summary>
		/// Gets the total of all the buckets for the histogram.
		/// </summary>
		int Total {get;}

        /// <summary>
		/// Gets the total number of samples in the file.
		/// </summary>
		int Samples {get;}

        /// <summary>
		/// Gets the number of calibrated data values below the leveling range of the histogram (calibrated temperatures or signal IDs).
		/// </summary>
		int Underflow {get;}

        /// <summary>
		/// Gets the number of calibrated data values above the spanning (calibrated temperatures or signal IDs).
		/// </summary>
		int Overflow { get;}

        /// <summary>
		/// Gets an array of ints representing the frequency to color mapping.
		/// </summary>
        int[] Frequency { get; }

        /// <summary>
        /// Gets or sets whether the histogram should be calculated automatically.
        /// </summary>
        bool IsAutoEnabled { get; set; }

        /// <summary>
        /// Gets or sets the minimum threshold temperature or the 0% marker for the histogram.
        /// </summary>
        double MinThreshold { get; set; }

        /// <summary>
        /// Gets or sets the maximum temperature threshold or the 100% marker for the histogram.
        /// </summary>
        double MaxThreshold { get; set; }

    }
}
