namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Change between manual or automatic NUC mode.
    /// </summary>
    public enum NucMode
    {
        /// <summary>
        /// Values are sent as the camera's NUCMode enumeration integers.
        /// </summary>
        Off = 0,
        Automatic = 1,
    }
}
