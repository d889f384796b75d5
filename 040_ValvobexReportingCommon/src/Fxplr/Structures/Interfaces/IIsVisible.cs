/*
 * Contract for an item whose visibility can be read and changed.
 */
namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IIsVisible
    {
        bool IsVisible { get; set; }
    }
}
