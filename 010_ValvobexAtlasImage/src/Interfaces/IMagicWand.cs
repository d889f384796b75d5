using System.Drawing;

namespace Valvobex.Atlas.Image.Interfaces
{
    /// <summary>
    /// Describes functionality to segmentate an image using magic wand places to start in the image
    /// </summary>
    internal interface IMagicWand : ISegmentation
    {
        /// <summary>
        /// Value which allows the user to specify a temperature range when segmentating a image
        /// </summary>
        float ToleranceLevel { get; set; }

        /// <summary>
        /// This method allow the user to specify a place to start the segmentation from
        /// </summary>
        /// <param name="seed">A place in the image to start segmentation from</param>
        void AddRegion(Point seed);

        /// <summary>
        /// Removes a seed point from the calculations based on the position of this point
        /// </summary>
        /// <param name="seed">A point to search for in the seed array</param>
        void RemoveRegion(Point seed);
    }
}
