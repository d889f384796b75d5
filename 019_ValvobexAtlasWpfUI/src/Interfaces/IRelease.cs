/*
 * Declares Release; ScaleViewModel implements it by unhooking scale events and clearing its
 * references.
 */
namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    public interface IRelease
    {
        void Release();
    }
}
