namespace Valvobex.Atlas.Image
{
	/// <summary>
	/// Describes formats that does not support additional annotations
	/// </summary>
	internal enum ImageFormats
	{
		/// <summary>
		/// Jpeg image format
		/// </summary>
		Jpeg, 
		/// <summary>
		/// Png image format
		/// </summary>
		Png,
		/// <summary>
		/// Icon image format
		/// </summary>
		Icon, 
		/// <summary>
		/// Gif image format
		/// </summary>
		Gif, 
		/// <summary>
		/// Bmp image format
		/// </summary>
		Bmp,
		/// <summary>
		/// Emf image format
		/// </summary>
		Emf,
		/// <summary>
		/// Wmf image format
		/// </summary>
		Wmf,
		/// <summary>
		/// Tiff image format
		/// </summary>
		Tiff,
		/// <summary>
		/// Unknown image format
		/// </summary>
		Unknown
	}
}
