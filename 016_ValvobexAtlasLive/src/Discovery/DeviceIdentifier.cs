/*
 * A mutable struct naming a device by its name, id and source, plus its Interface flags.
 */
namespace Valvobex.Atlas.Live.Discovery
{
	public struct DeviceIdentifier
	{
		public string Name;

		public string DeviceId;

		public Interface Interface;

		public string Source;
	}
}
