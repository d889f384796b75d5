/*
 * Pairs a display title with a section type, forming one option in the add-section dialog.
 */
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Template.Editor.ViewModels
{
    public class SectionTypeModel : Observable
    {
        #region Properties

        public string Title { get; set; }

        public DefinedSections Type { get; set; }

        #endregion
    }
}
