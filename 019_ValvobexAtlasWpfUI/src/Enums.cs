namespace Valvobex.Atlas.Wpf.UI
{
    /// <summary>
    /// Where the viewer's frames come from.
    /// </summary>
    public enum SourceType
    {
        Image,
        Playback,
        Live
    }

    public enum ViewerMode
    {
        Analyze,
        Cropping
    }

    public enum ShapeLabelVisibility
    {
        Name,
        Locals,
        NameAndLocals
    }
}
