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
        HighContrast
    }

    public enum FusionLevelSpanMode
    {
        DCOnly,
        Above,
        Below,
        Interval,
        IROnly
    }
}
