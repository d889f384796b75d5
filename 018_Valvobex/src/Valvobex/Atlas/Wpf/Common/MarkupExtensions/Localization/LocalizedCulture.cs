using System.Globalization;

namespace Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization
{
    /// <summary>
    ///     Cultures that follow the selected language.
    /// </summary>
    public static class LocalizedCulture
    {
        /// <summary>
        ///     The culture value converters and formatters use: the one <see cref="LocalizeDictionary" /> looks texts up in.
        /// </summary>
        public static CultureInfo ForConverters
        {
            get { return LocalizeDictionary.Instance.Culture; }
        }
    }
}
