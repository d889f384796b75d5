/*
 * Lists profile scale choices: Unset, IRScale, Auto and Fixed.
 */
namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    public enum ProfileScaleOptions
    {
        Unset,
        IRScale,
        Auto,
        Fixed
    }
}
