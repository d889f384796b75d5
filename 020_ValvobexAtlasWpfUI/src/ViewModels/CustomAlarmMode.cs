/*
 * Six named custom alarm modes, Above through Insulation, in order.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
	public enum CustomAlarmMode
	{
		Above,
		Below,
		Interval,
		Custom,
		Humidity,
		Insulation
	}
}
