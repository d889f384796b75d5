namespace Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization
{
    /// <summary>
    ///     A localized text looked up by key in the culture of <see cref="LocalizeDictionary" /> at each read.
    /// </summary>
    public class LocText
    {
        public LocText()
        {
        }

        public LocText(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        /// <exception cref="System.ArgumentException">The key is empty or missing from every resource assembly.</exception>
        public string GetLocalizedObject()
        {
            return LocalizeDictionary.Instance.GetLocalizedString(Key);
        }

        /// <exception cref="System.ArgumentException">The key is empty or missing from every resource assembly.</exception>
        public static string GetString(string key)
        {
            return new LocText(key).GetLocalizedObject();
        }
    }
}
