namespace Valvobex.Atlas.Live.Discovery
{
	/// <summary>
	/// ValvobexFileFormat is 0, so an uninitialised ImageFormat reads as that format, not as
	/// Unknown.
	/// </summary>
	public enum ImageFormat
	{
		ValvobexFileFormat,
		Argb,
		Dual,
		Unknown
	}
}
