/*
 * Declares the handler signature for events carrying ZoomboxViewChangedEventArgs.
 */
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Zoombox
{
    public delegate void ZoomboxViewChangedEventHandler(object sender, ZoomboxViewChangedEventArgs e);
}
