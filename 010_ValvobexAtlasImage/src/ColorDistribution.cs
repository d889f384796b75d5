namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Specifies the distribution of colors used when colorizing an image.
    /// </summary>
    /// <remarks>For each option there is a corresponding static member of the <see cref="ColorDistributionSettings"/> class.</remarks>
    public enum ColorDistribution
    {
        /// <summary>
        /// Uses a linear method that distributes the colors with the same interval between the temperatures in the range.
        /// </summary>
        TemperatureLinear = 0,

        /// <summary>
        /// This method calculates a histogram for the range of temperatures and then saturates it using a histogram filter. Each value in the histogram represents an interval of temperatures and determines how many colors are distributed in that interval.
        /// </summary>
        HistogramEqualization = 1,

        /// <summary>
        /// Looks at the input values contributing to the uncolorized image and colors them linearly. One can think of this as a histogram where the amplitudes of the histogram are equally spaced, but the concept of temperatures does not apply since the scale is unitless.
        /// </summary>
        SignalLinear = 2,

        /// <summary>
        /// For palettization operations, the Digital Detail Enhancement mode equalizes the histogram like the Histogram Equalized mode when using a pseudo palette.
		/// <para>
		/// However, when used with a gray palette, Digital Detail Enhancement can enhance details up to the native sensor resolution, such that subtle temperature differences between objects at close temperatures are visible.
		/// </para>
        /// </summary>
        DigitalDetailEnhancement = 3,

        /// <summary>
        /// Used for palettization of images, this mode is only available with a grayscale palette, not pseudocolor. Ade enhances image details, resolving the underlying temperature differences into shades of grey instead of colors. Ade calculates neighborhood contrasts to accumulate enhanced global image contrast and details.
        /// <para>
        /// The gray colors of the palette are spread by Ade across all 16,384 (14-bit) possible values of signal. While the maximum bit resolution of gray levels available on an 8-bit display monitor is 256, the number of possible different values in the object signal is 16,384, provided by a 14-bit camera. Therefore, the mean number of values in the object signal bound up with each palette value is 64. This effect magnifies the smallest temperature differences that the camera can detect. In the default setting, Ade filters the number of values down to a 4-fold magnification in the average object signal, with a maximum of 8-fold and a minimum of 2.7-fold. This prevents noise  from being amplified to an undesirable level.
        /// </para>
        /// </summary>
        Ade = 4,

		/// <summary>
		/// Entropy Mode uses a histogram proportional to the logarithm of the input value. This process enhances contrast in dark areas of the image. This is useful in low signal-to-noise environments.
		/// </summary>
        Entropy = 5,
		/// <summary>
		/// This non-linear mode saturates the histogram adaptively by distributing the colors in proportion to how many pixels fall in a specific temperature value.
		/// </summary>
        PlateauHistogramEq = 6,

		/// <summary>
		/// Digital Detail Enhancement based on a guided filter.
		/// </summary>
        GuidedFilterDDE = 7,
    }
}
