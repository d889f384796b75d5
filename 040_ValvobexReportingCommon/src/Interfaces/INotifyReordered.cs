/*
 * Contract notified after a reorder; the call receives the item involved as an untyped object.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface INotifyReordered
    {
        void Reordered(object oldItem);
    }
}
