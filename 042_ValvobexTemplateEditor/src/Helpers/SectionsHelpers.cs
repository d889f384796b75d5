using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Helpers
{
    public static class SectionsHelpers
    {
        /// <summary>
        /// Puts a locked text control tagged with the border name over the range; the border's title
        /// is the part type and, for a named part, its name.
        /// </summary>
        public static ContentControl CreateSectionBorder(Range range, string borderName, DefinedSections sectionType, string sectionName)
        {
            object target = range;
            var control = range.Document.ContentControls.Add(WdContentControlType.wdContentControlText, ref target);
            control.Tag = borderName;
            control.Title = string.IsNullOrEmpty(sectionName) ? sectionType.ToString() : sectionType + " " + sectionName;
            control.Range.Text = borderName;
            control.Lock();
            return control;
        }
    }
}
