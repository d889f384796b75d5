/*
 * Lists one, two or three dimensions as enum values.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public enum Dimensions
    {
        OneDimension, TwoDimensions, ThreeDimensions
    }
}
