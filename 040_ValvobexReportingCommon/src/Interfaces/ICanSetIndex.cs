/*
 * Contract asking whether an item may be placed at the given index.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface ICanSetIndex
    {
        bool CanSetIndex(int index);
    }
}
