/*
 * Pending is 0, so an unset status reads as Pending.
 */
namespace Valvobex.Atlas.Live.Security
{
	public enum AuthenticationStatus
	{
		Pending,
		Approved,
		Unknown
	}
}
