/*
 * Contract for a view model that exposes the underlying object it wraps, typed as object.
 */
namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IWrapped
    {
        object Wrapped { get; }
    }
}
