/*
 * Repeats the Zoombox namespace's view-changed handler signature in this namespace.
 */
using Xceed.Wpf.Toolkit.Zoombox;

namespace Xceed.Wpf.Toolkit.ZoomboxNamespace
{
    public delegate void ZoomboxViewChangedEventHandler(object sender, ZoomboxViewChangedEventArgs e);
}
