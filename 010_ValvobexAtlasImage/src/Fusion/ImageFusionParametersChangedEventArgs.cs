using System;

namespace Valvobex.Atlas.Image.Fusion
{
    /// <summary>
    /// Image.ImageFusion parameter changed event args.
    /// </summary>
    internal class ImageFusionParametersChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageFusionParametersChangedEventArgs"/> class.
        /// </summary>
        public ImageFusionParametersChangedEventArgs()
        {
        }
    }
}
