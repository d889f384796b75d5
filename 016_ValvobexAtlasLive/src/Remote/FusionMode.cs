/*
 * ThermalOnly is 0 and 1 has no name. PictureInPicture is 2, which makes Msx 3 and VisualOnly 4.
 */
namespace Valvobex.Atlas.Live.Remote
{
	public enum FusionMode
	{
		ThermalOnly,
		PictureInPicture = 2,
		Msx,
		VisualOnly
	}
}
