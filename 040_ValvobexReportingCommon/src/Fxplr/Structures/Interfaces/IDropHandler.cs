/*
 * Contract for receiving a dropped item, passed untyped as object so the handler decides what it
 * accepts.
 */
namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IDropHandler
    {
        void Drop(object o);
    }
}
