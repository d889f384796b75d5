using System;

namespace Valvobex.Atlas.Image.Interfaces
{
	/// <summary>
	/// Describes the pixel formats supported as an input and output for filters.
	/// </summary>
	public enum ImagePixelFormat
	{
		/// <summary>
		/// The pixel format is unknown.
		/// </summary>
		FormatUndefined = 0,
		/// <summary>
		/// Unsigned 8-bit
		/// </summary>
		Format8u,
		/// <summary>
		/// Unsigned 16-bit
		/// </summary>
		Format16u,
		/// <summary>
		/// ARGB 32-bit
		/// </summary>
		Format32bppArgb,
		/// <summary>
		/// RGB 24-bit
		/// </summary>
		Format24bppRgb,
		/// <summary>
		/// 32-bit floating point
		/// </summary>
		Format32f,
		/// <summary>
		/// Signed 32-bit
		/// </summary>
		Format32s,
		/// <summary>
		/// 3 x 32-bit floatin point format
		/// </summary>
		Format32f_C3
	}

	/// <summary>
	/// Describes an image filter.
	/// </summary>
	public interface IFilter
	{
		/// <summary>
		/// Comment about this filter.
		/// </summary>
		string FriendlyName { get; }

		/// <summary>
		/// Unique identifier.
		/// </summary>
		System.Guid Identifier { get; }

		/// <summary>
		/// Supported format on input
		/// </summary>
		ImagePixelFormat PixelFormatIn { get; }
		/// <summary>
		/// Format on output
		/// </summary>
		ImagePixelFormat PixelFormatOut { get; }
	}

}
