/*
 * Set is 0 and Get is 1 for script commands.
 */
namespace Valvobex.Atlas.Live.Remote.Script
{
	public enum CommandType
	{
		Set,
		Get
	}
}
