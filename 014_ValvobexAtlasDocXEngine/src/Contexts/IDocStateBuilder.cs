/*
 * Contract that builds an output file at a path from a report state.
 */
using Valvobex.Atlas.DocXEngine.ReportStates;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public interface IDocStateBuilder
    {
        bool Build(ReportState report, string outputPath);
    }
}
