namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Hold information regarding the extention of files we work with 
    /// </summary>
    public static class ExtensionHelpers
    {
        /// <summary>
        /// Extensions such as .jpg, .bmp, .png
        /// </summary>
        public static string[] ImageExtensions = new string[]
            {
                ".jpg",
                ".jpeg",
                ".bmp",
                ".png",
                ".fff"
            };

        /// <summary>
        /// Extensions relating to sequences, i.e with more than one frame
        /// </summary>
        public static string[] SequenceExtensions = new string[]
            {
                ".seq",
                ".csq",
                ".fcf"
            };

        /// <summary>
        /// Extensions relating to Report measurement-templates
        /// </summary>
        public static string[] TemplateExtensions = new string[]
            {
                ".dotx",
                ".docx"
            };
    }
}
