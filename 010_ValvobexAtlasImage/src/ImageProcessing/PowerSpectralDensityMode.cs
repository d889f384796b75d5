namespace Valvobex.Atlas.Image.ImageProcessing
{
    /// <summary>
    /// Mode used to cacluate fourier transform for powerspectral detection method
    /// </summary>
    internal enum PowerSpectralDensityMode
    {
        /// <summary>
        /// Fourier transform is performed on horisontal 1d-situation
        /// </summary>
        Horizontal = 0,

        /// <summary>
        /// Fourier transform is performed on vertical 1d-situation
        /// </summary>
        Vertical = 1,

        /// <summary>
        /// Fourier transform is performed on a 2d-situation
        /// </summary>
        Combined = 2
        
    }
}
