namespace Valvobex.Atlas.Image.Alarms
{
	/// <summary>
	/// Describes possible conditions for an alarm
	/// </summary>
	public enum AlarmCondition
	{
		/// <summary>
		/// Condition an alarm checks; Invalid marks an unusable condition.
		/// </summary>
		Below,
		Above,
		Match,
		Invalid,
	}
}
