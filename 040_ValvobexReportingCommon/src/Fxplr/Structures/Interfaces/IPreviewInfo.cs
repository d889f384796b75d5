/*
 * Contract for an item that exposes a read-only PreviewInformation object.
 */
namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IPreviewInfo
    {
        PreviewInformation PreviewInformation { get; }
    }
}
