/*
 * Repeats the Zoombox view kinds: negative codes from Absolute to Empty, and Region at zero.
 */
using Xceed.Wpf.Toolkit.Zoombox;

namespace Xceed.Wpf.Toolkit.ZoomboxNamespace
{
    public enum ZoomboxViewKind
    {
        Absolute = -5,
        Fit = -4,
        Fill = -3,
        Center = -2,
        Empty = -1,
        Region = 0
    }
}
