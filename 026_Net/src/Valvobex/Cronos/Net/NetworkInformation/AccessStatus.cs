namespace Valvobex.Cronos.Net.NetworkInformation
{
    /// <summary>
    /// Access status
    /// </summary>
    public enum AccessStatus
    {
        Locked = 1,
        Error = 2,
        /// <summary>
        /// Open is zero, so a default or unset AccessStatus reads as Open.
        /// </summary>
        Open = 0,
    }
}
