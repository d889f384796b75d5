/*
 * Returns three angles through out parameters, with a bool result reporting whether they were
 * obtained.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public interface ICompassInfo
    {
        bool GetCompassInformation(out int deg, out int roll, out int pitch);
    }
}
