/*
 * Contract that builds an output file from a template analysis and section data.
 */
using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public interface IDocBuilder
    {
        bool Build(TemplateAnalysis analysis, List<DataSectionInfo> sectionsInfo, string outputPath);
    }
}
