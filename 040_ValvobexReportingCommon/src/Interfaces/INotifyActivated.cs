/*
 * Contract for an object that is told through NotifyActivated when it becomes active.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface INotifyActivated
    {
        void NotifyActivated();
    }
}
