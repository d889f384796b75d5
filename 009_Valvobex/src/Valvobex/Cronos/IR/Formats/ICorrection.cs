/*
 * Pairs read-only flags for whether NUC and BP exist with settable switches that turn applying
 * them on or off.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public interface ICorrection
    {
        bool HasNUC { get; }
        bool HasBP { get; }
        bool ApplyNUC { get; set; }
        bool ApplyBP { get; set; }
    }
}
