/*
 * Contract for an object whose reordering can be switched on or off.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface ICanReorder
    {
        bool CanReorder { get; set; }
    }
}
