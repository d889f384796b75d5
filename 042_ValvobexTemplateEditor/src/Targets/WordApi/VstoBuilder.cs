/*
 * Fills the document-builder contract for the Word-object-model target, taking an analysis,
 * data-section info and an output path.
 */
using System;
using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.Contexts;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public class VstoBuilder : IDocBuilder
    {
        public bool Build(Valvobex.Atlas.DocXEngine.TemplateAnalysis analysis, List<DataSectionInfo> sectionsInfo, string outputPath)
        {
            throw new NotImplementedException();
        }
    }
}
