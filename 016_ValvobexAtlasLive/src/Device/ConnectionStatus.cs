namespace Valvobex.Atlas.Live.Device
{
	/// <summary>
	/// Ordered so that Connected is highest: the connection worker tests status &gt;= Connected and
	/// Camera tests status &lt; Connected.
	/// </summary>
	public enum ConnectionStatus
	{
		Disconnected,
		Disconnecting,
		Connecting,
		Connected
	}
}
