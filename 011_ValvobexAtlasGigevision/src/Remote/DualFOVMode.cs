namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Camera modes for a dual FOV camera, i.e a thermal camera with two lenses of different FOV.
    /// </summary>
    public enum DualFOVMode
    {
        /// <summary>
        /// Values are sent as the camera's CurrentFOV enumeration integers.
        /// </summary>
        Wide = 0,
        Tele = 1,
    }
}
