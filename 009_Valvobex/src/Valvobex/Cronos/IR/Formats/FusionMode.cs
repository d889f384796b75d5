namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// None is the default, meaning no fusion.
    /// </summary>
    public enum FusionMode
    {
        None,
        Zoom,
        PictureInPicture,
        HighContrast,
        // Names used by callers in other parts.
        Thermal,
        Msx,
    }

    public enum FusionLevelSpanMode
    {
        DCOnly,
        Above,
        Below,
        Interval,
        IROnly,
        // Names used by callers in other parts.
        None,
        Thermal = IROnly,
        Visual = DCOnly,
    }
}
