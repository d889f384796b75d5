/*
 * Preview generator contract; IsAvailable is nullable, so unknown is a third state beside yes and
 * no.
 */
namespace Valvobex.Reporting.Common.Interfaces
{
    public interface ITemplatePreviewGenerator
    {
        bool? IsAvailable { get; }
        bool Update();
    }
}
