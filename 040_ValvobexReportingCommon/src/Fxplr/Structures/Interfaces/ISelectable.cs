/*
 * Contract for an item whose selection state can be read and changed.
 */
namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
