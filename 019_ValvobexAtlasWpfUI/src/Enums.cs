/*
 * Declares three enums for source type, viewer mode and shape label visibility; ViewerMode.Normal
 * equals Analyze.
 */
namespace Valvobex.Atlas.Wpf.UI
{
    public enum SourceType
    {
        Image,
        Playback,
        Live,
        None
    }

    public enum ViewerMode
    {
        Analyze,
        Cropping,
        Normal = Analyze
    }

    public enum ShapeLabelVisibility
    {
        Name,
        Locals,
        NameAndLocals
    }
}
