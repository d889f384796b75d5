namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Direction of the focus mechanism, far is towards the object.
    /// </summary>
    public enum FocusDirection
    {
        /// <summary>
        /// Values are sent as the camera's FocusDirection enumeration integers.
        /// </summary>
        Stop = 0,
        Far = 1,
        Near = 2,
    }
}
