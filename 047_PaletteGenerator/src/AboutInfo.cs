/*
 * Builds the program's about and license text as one StringBuilder, each paragraph followed by an
 * empty line so the paragraphs stay apart when shown.
 */
using System.Text;
using System.Windows.Forms;

public static class AboutInfo
{
    /// <summary>
    /// Copy Right Information
    /// </summary>
    /// <returns> StringBuilder containing information</returns>
    public static System.Text.StringBuilder Description()
    {
        // A new builder on each call means a caller that edits the returned builder does not
        // change what later calls return.
        StringBuilder strBuilder = new StringBuilder();

        strBuilder.AppendLine("The Palette Generator is powered by VALVOBEX Atlas SDK. Go to http://www.valvobex.com for more info.");
        // AppendLine with no argument adds only a line break, leaving an empty line between
        // paragraphs.
        strBuilder.AppendLine();
        strBuilder.AppendLine("This program is a freeware and to be used “as is” by anyone. This program can be used in any situation, but is not to be sold or been charged for. Developer of this program is not to be claimed for any missing functions, errors or any problems that may occur when using this software. If disapproval of these terms, do not use this program. The license agreement can be changed by software creator.");
        strBuilder.AppendLine();
        strBuilder.AppendLine("This product is free of charge and to use by anyone. If this program has been paid for, the amount should be refunded by the seller!");
        strBuilder.AppendLine();
        strBuilder.AppendLine("Visit https://downloads.example/palette-generator-binary/ for more information and downloads.");
        strBuilder.AppendLine();
        strBuilder.AppendLine("For any questions or required information, go to Support and Question form at https://forum.example/palette-generator.");
        // The builder is returned, not its string, so ToString is needed to get the text.
        return strBuilder;
    }
}
