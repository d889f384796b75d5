namespace Valvobex.Atlas.Image.Alarms
{
    /// <summary>
    /// Describes flags used for alarms
    /// </summary>
	[System.Flags]
    public enum AlarmFlags
    {
		/// <summary>
		/// No flags
		/// </summary>
		None = 0,

        /// <summary>
        /// Bit flags that can be combined with each other.
        /// </summary>
        IsoIndication = 1 << 0,

        IsoCoverage = 1 << 1
    }
}
