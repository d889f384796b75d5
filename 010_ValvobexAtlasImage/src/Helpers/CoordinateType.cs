namespace Valvobex.Atlas.Image.Helpers
{
	/// <summary>
	/// Describes coordinate types
	/// </summary>
	public enum CoordinateType
	{
		/// <summary>
		/// Longitude
		/// </summary>
		Longitude,
		/// <summary>
		/// Latitude
		/// </summary>
		Latitude
	}
}
