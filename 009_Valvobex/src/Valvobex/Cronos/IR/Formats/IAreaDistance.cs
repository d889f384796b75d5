/*
 * Pairs a distance value with a flag telling whether it is valid.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public interface IAreaDistance
    {
        bool IsValid { get; set; }
        double Distance { get; set; }
    }
}
