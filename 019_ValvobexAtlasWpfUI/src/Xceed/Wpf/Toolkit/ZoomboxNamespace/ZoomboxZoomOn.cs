/*
 * Repeats the Zoombox zoom targets: Content is 1 and View is 2.
 */
using Xceed.Wpf.Toolkit.Zoombox;

namespace Xceed.Wpf.Toolkit.ZoomboxNamespace
{
    public enum ZoomboxZoomOn
    {
        Content = 1,
        View
    }
}
