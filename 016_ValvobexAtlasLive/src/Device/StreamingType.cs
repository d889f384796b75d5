/*
 * Lists the four streaming types: thermal Mono16, JPEG, PPM ARGB and YUY2.
 */
namespace Valvobex.Atlas.Live.Device
{
	public enum StreamingType
	{
		ThermalMono16,
		Jpg,
		PpmArgb,
		Yuy2
	}
}
