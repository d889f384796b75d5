/*
 * Extends the file-system object contract with a read-only flag telling whether a folder fills in
 * its children automatically.
 */
namespace Valvobex.Reporting.Common.Fxplr.Io
{
    public interface IFolder : IIOObject
    {
        bool PopulateAutomatically { get; }
    }
}
