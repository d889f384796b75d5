using System.Drawing;

namespace Valvobex.Atlas.Image.Interfaces
{
    /// <summary>
    /// Describes functionality for interacting with a segmentation
    /// </summary>
    internal interface ISegmentation
    {  

        /// <summary>
        /// Gets the segmentation area minimum value
        /// </summary>
        ThermalValue Min { get; }

        /// <summary>
        /// Gets the segmentation area maximum value
        /// </summary>
        ThermalValue Max { get; }

        /// <summary>
        /// Gets the segmentation area average value
        /// </summary>
        ThermalValue Average { get; }

        /// <summary>
        /// Gets the segmentation area standard deviation value
        /// </summary>
        ThermalValue StdDev { get; }

        /// <summary>
        /// Gets the segmentation area sum value
        /// </summary>
        ThermalValue Sum { get; }

        /// <summary>
        /// Gets the coldspot of the segmentation area
        /// </summary>
        Point Coldspot { get; }

        /// <summary>
        /// Gets the hotspot of the segmentation area
        /// </summary>
        Point Hotspot { get; }     

        /// <summary>
        /// Gets or sets an array of bytes describing a the mask for the segmentation
        /// </summary>
        byte[] Mask { get; set; }

        /// <summary>
        /// Gets or sets the name of the segmentation
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Dilates the segmentation area in all directions
        /// </summary>
        void Dilate();

        /// <summary>
        /// Erodes the segmentation area in all directions
        /// </summary>
        void Erode();

        /// <summary>
        /// Inverts the segmentation area
        /// </summary>
        void Invert();

        /// <summary>
        /// Resets the segmentation area
        /// </summary>
        void Reset();

    }
}
