namespace Valvobex.Atlas.Image.ImageProcessing
{
    /// <summary>
    /// A enumeration containing the available detection methods
    /// </summary>
    internal enum GasDetectionMethod
    {
        /// <summary>
        /// The power spectral density detection method, where consecutive frames are used to detect gas
        /// </summary>
        PowerSpectralDensity = 0,

        /// <summary>
        /// The difference detection method, where subtraction image is used to detect gas
        /// </summary>
        Difference = 1,

        /// <summary>
        /// The optical flow detection method
        /// </summary>
        OpticalFlow = 2
    }
}
