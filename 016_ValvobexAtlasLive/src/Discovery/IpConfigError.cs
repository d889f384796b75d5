/*
 * Result codes for IP configuration, from NoError as 0 to Unknown as 5.
 */
namespace Valvobex.Atlas.Live.Discovery
{
	public enum IpConfigError
	{
		NoError,
		NotConnected,
		ConnectionFailed,
		CameraNotFound,
		CameraLocked,
		Unknown
	}
}
