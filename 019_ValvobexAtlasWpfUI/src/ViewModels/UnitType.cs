namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Defines a unit type
    /// </summary>
    public enum UnitType
	{
        /// <summary>
        /// temperature unit
        /// </summary>
		Temperature,

        /// <summary>
        /// distance unit
        /// </summary>
		Dist
	}
}
