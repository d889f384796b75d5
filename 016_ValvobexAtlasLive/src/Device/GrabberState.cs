namespace Valvobex.Atlas.Live.Device
{
	/// <summary>
	/// The adapter reports 0 for NotReady, 1 for Cooling and anything else for Ready.
	/// </summary>
	public enum GrabberState
	{
		NotReady,
		Cooling,
		Ready
	}
}
