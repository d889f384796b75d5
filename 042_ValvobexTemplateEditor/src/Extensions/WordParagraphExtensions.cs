/*
 * Paragraph spacing helpers for a ParagraphFormat: the header, label and value styles each set 1
 * point of space before and after, and StyleAs picks the label or value variant from a flag.
 */
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Extensions
{
    public static class WordParagraphExtensions
    { 
        public static void StyleAsHeader(this ParagraphFormat paragraphFormat)
        {
            // SpaceBefore and SpaceAfter are in points, so this leaves a 1 pt gap on each side.
            paragraphFormat.SpaceBefore = 1.0f;
            paragraphFormat.SpaceAfter = 1.0f; 
        }

        public static void StyleAs(this ParagraphFormat paragraphFormat, bool asLabel)
        {
            if (asLabel)
                paragraphFormat.StyleAsLabel();
            else
                paragraphFormat.StyleAsValue();
        }

        public static void StyleAsLabel(this ParagraphFormat paragraphFormat)
        {
            paragraphFormat.SpaceBefore = 1.0f;
            paragraphFormat.SpaceAfter = 1.0f;
        }

        public static void StyleAsValue(this ParagraphFormat paragraphFormat)
        {
            paragraphFormat.SpaceBefore = 1.0f;
            paragraphFormat.SpaceAfter = 1.0f;
        }
    }
}
