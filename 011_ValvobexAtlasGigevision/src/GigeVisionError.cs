namespace Valvobex.Atlas.Gigevision
{
    /// <summary>
    /// ErrorCodes for commands
    /// </summary>
    public enum GigeVisionError
    {
        /// <summary>
        /// Zero means success; every other value is a failure.
        /// </summary>
        OK = 0,
        CameraNotFound = 1,
        Timeout = 2,
    }
}
