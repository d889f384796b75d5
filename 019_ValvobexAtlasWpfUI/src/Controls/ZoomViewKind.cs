/*
 * Names seven zoom view kinds, from Absolute through Region, plus Normal.
 */
namespace Valvobex.Atlas.Wpf.UI.Controls
{
    public enum ZoomViewKind
    {
        Absolute,
        Fit,
        Fill,
        Center,
        Empty,
        Region,
        /// <summary>An explicit scale (ZoomParameters.Scale).</summary>
        Normal
    }
}
