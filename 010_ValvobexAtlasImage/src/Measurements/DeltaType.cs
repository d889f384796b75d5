/*
 * Internal delta kinds; Unknown is 0, the default for unset values.
 */
namespace Valvobex.Atlas.Image.Measurements
{
	internal enum DeltaType
	{
		Unknown,
		Analysis,
		Image,
		Isotherm
	}
}
