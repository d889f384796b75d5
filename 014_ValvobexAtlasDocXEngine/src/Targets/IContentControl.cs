using System.IO;

namespace Valvobex.Atlas.DocXEngine.Targets
{
    /// <summary>
    /// Represents a structured document tag, aka Microsoft Content Control.
    /// </summary>
    public interface IContentControl : IDocElement
    {
        /// <summary>
        /// Identifier that TemplateAnalysis compares against Field.RefId to link a text field to
        /// its parent control.
        /// </summary>
        string GetWordId();

        void ChangeRefId(string newId);

        void FillText(string text, string color = null);

        void FillHyperlink(string text, string link);
        void FillImage(string path, int width, int height, bool fixProportions);    
        void FillImage(Stream sourceStream, int width, int height, bool fixProportions);

        /// <summary>
        /// Runs all paragraphs together
        /// </summary>
        void Flatten();

        /// <summary>
        /// Size of the control, for use with FillImage width and height.
        /// </summary>
        int GetHeight();

        int GetWidth();
    }
}
