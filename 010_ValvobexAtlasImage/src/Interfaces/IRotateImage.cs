using System;
using System.Linq;

namespace Valvobex.Atlas.Image.Interfaces
{
	/// <summary>
	/// Interface to rotation functionality for images in arbitrary angnle
	/// </summary>
	public interface IRotateImage
	{
        /// <summary>
        /// Rotates an image by a double degree value
        /// </summary>
        /// <param name="deg">Degree to rotate image</param>
        void Rotate(double deg);

        /// <summary>
        /// Double value indicating the amount of rotation from original image
        /// </summary>
        double Rotation { get; }
	}
}
