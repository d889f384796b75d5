namespace Valvobex.Atlas.Wpf.UI.ViewModels 
{ 
	/// <summary>
	/// The origin of the scale range 
	/// </summary>
	public enum ScaleRangeOriginType
	{
		/// <summary>
		/// Minimum and maximum follows the isotherm range.
		/// </summary>
		Isotherm,
		/// <summary>
		/// Minimum and maximum follows the alarm range.
		/// </summary>
		Alarm
	}
}
