/*
 * Only one category, Remote, with the value 0.
 */
namespace Valvobex.Atlas.Live.Remote.Script
{
	public enum CommandCategory
	{
		Remote
	}
}
