namespace Valvobex.Atlas.Image.Measurements
{
	/// <summary>
	/// Describes value members 
	/// </summary>
	public enum ValueMember
	{
		/// <summary>
		/// Min value
		/// </summary>
		Min,
		/// <summary>
		/// Max value
		/// </summary>
		Max,
		/// <summary>
		/// Avg value
		/// </summary>
		Avg,
		/// <summary>
		/// Point value
		/// </summary>
		Value,
		/// <summary>
		/// Ref value
		/// </summary>
		RefTemp,
		/// <summary>
		/// Unknown value
		/// </summary>
		Unknown,
		// Names used by other parts.
		Average = Avg,
		AvgTemperature = Avg,
		MaxTemperature = Max
	}
}
