/*
 * Lists the kinds of value a GenICam feature node can have.
 */
namespace Valvobex.Atlas.Live.Device
{
	public enum GenICamType
	{
		Integer,
		Boolean,
		Float,
		Enum,
		String,
		Command
	}
}
