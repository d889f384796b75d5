/*
 * Lists four view stack modes: Auto, Default, Disabled and Manual.
 */
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    public enum ZoomboxViewStackMode
    {
        Auto,
        Default,
        Disabled,
        Manual
    }
}
