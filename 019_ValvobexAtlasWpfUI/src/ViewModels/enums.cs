namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// This defines the three main colorization tools
    /// </summary>
    public enum ColorizationGroup
    {
        /// <summary>
        /// This means the colorization mode is defined by the image.
        /// The image can be corrupt and not be able to provide a mode.
        /// </summary>
        FromImage,
        /// <summary>
        /// This means that the colorization mode is defined by the Palette class
        /// </summary>
        Palette,
        /// <summary>
        /// This means that the colorization mode is defiend by the Isotherm and Alarm classes
        /// </summary>
        IsothermOrAlarm
    }

	/// <summary>
	/// This defines three sub-modes of Isotherm and Alarm
	/// </summary>
	public enum ColorizationType
    {
        /// <summary>
        /// Defines Palette colorization
        /// </summary>
        Palette,
        /// <summary>
        /// Defines the use of the Isotherm class. 
        /// This can be either an above, below, interval or custom isotherm
        /// </summary>
        Isotherm,
        /// <summary>
        /// Defines the use the Alarm class.
        /// This can be either an above, below, interval or custom/signal alarm
        /// </summary>
        Alarm
    }

    /// <summary>
    /// Defines whether the parameter does represent Emissivity, Reflected Temperature or Distance.
    /// This is useful for overview statusbars.
    /// </summary>
    public enum ParameterValueType
    {
        /// <summary>
        /// Emissivity parameter
        /// </summary>
        Emissivity,

        /// <summary>
        /// Reflected temperature parameter
        /// </summary>
        ReflectedTemperature,

        /// <summary>
        /// Distance parameter
        /// </summary>
        Distance
    }
}
