using System.Linq.Expressions;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Defines isotherm mode
    /// </summary>
	public enum IsothermMode
	{
        /// <summary>
        /// this defines an above isotherm		
        /// </summary>
		Above,

        /// <summary>
        /// this defines an below isotherm
        /// </summary>
		Below,

        /// <summary>
        /// this defines an interval isotherm
        /// </summary>
		Interval,

        /// <summary>
        /// this defines an inverted interval isotherm
        /// </summary>
		InvertedInterval,

        /// <summary>
        /// this defines an isotherm off
        /// </summary>
		Off
    }

    /// <summary>
    /// this defines whether both above and below is off
    /// </summary>
    public enum IsothermType
	{
        /// <summary>
        /// none selected
        /// </summary>
        None,

        /// <summary>
        /// above mode is selected
        /// </summary>
        Above,

        /// <summary>
        /// below mode is selected
        /// </summary>
        Below,

        /// <summary>
        /// interval mode
        /// </summary>
        Interval,

        /// <summary>
        /// custom interval mode
        /// </summary>
        Custom,

        /// <summary>
        /// humidity mode is selected
        /// </summary>
        Humidity,

        /// <summary>
        /// insulation mode is selected
        /// </summary>
        Insulation
    }
}
