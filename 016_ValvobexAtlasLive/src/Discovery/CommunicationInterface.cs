/*
 * Usb is 1 and Network 2, so a zero value names neither member.
 */
namespace Valvobex.Atlas.Live.Discovery
{
	internal enum CommunicationInterface
	{
		Usb = 1,
		Network
	}
}
