/*
 * Styling helpers for Word tables. Each returns the same table, so calls can be chained, e.g.
 * table.Style().CreateHeader().
 */
using Microsoft.Office.Interop.Word;
using Valvobex.Template.Editor.Helpers;

namespace Valvobex.Template.Editor.Extensions
{
    public static class WordTableExtensions
    {
        /// <summary>
        /// Gives the outer top and bottom edges and all inner horizontal and vertical lines a
        /// single light grey line (RGB 232, 232, 232); the outer left and right edges are left as
        /// they are.
        /// </summary>
        public static Table Style(this Table table)
        {
            WdBorderType[] types = new WdBorderType[]
                {
                WdBorderType.wdBorderTop,
                WdBorderType.wdBorderBottom,
                WdBorderType.wdBorderHorizontal,
                WdBorderType.wdBorderVertical
                };

            WdColor borderColor = WordColor.FromRGB(232, 232, 232);

            foreach (var type in types)
            {
                Border border = table.Borders[type];
                border.LineStyle = WdLineStyle.wdLineStyleSingle;
                border.Color = borderColor;
            }

            return table;
        }

        /// <summary>
        /// When mergeCells is true, merges the first two cells of row 1, which needs at least two
        /// columns. It then replaces row 1's text with headerText when that is not blank, and gives
        /// the row a near-white background (248, 248, 248) and header spacing.
        /// </summary>
        public static Table CreateHeader(this Table table, bool mergeCells = true, string headerText = null)
        {
            if (mergeCells)
                table.Cell(1, 1).Merge(table.Cell(1, 2));

            if (!string.IsNullOrWhiteSpace(headerText))
                table.Rows[1].Range.Text = headerText;

            // Apply header styles...
            table.Rows[1].Shading.BackgroundPatternColor = WordColor.FromRGB(248, 248, 248);

            table.Rows[1].Range.ParagraphFormat.StyleAsHeader();

            return table;
        }
    }
}
