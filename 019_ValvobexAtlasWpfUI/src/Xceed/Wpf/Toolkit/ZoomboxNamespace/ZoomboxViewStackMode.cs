/*
 * Repeats the Zoombox namespace's four view stack modes here.
 */
using Xceed.Wpf.Toolkit.Zoombox;

namespace Xceed.Wpf.Toolkit.ZoomboxNamespace
{
    public enum ZoomboxViewStackMode
    {
        Auto,
        Default,
        Disabled,
        Manual
    }
}
