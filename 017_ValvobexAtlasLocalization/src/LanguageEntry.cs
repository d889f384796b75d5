/*
 * Holds a fixed table of supported interface languages, each with a culture code, its name in its
 * own language and its English name. The table is built on the first read of All and kept in a
 * static field for later reads.
 */
namespace Valvobex.Atlas.Localization
{
    /// <summary>
    /// Represents a supported user interface language.
    /// </summary>
    public class LanguageEntry
    {
        #region Data

        /// <summary>
        /// Cache behind All; stays null until All is first read.
        /// </summary>
        private static LanguageEntry[] all;

        #endregion

        #region Properties

        /// <summary>
        /// Public setters mean any caller can change an entry, and since All returns the shared
        /// array, the change is seen by every later reader.
        /// </summary>
        public string CultureCode { get; set; }

        public string LocalizedName { get; set; }

        public string EnglishName { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds an entry from the three arguments as given, with no checks, so a null or empty
        /// code is stored unchanged.
        /// </summary>
        private static LanguageEntry E(string code, string localized, string english)
        {
            LanguageEntry e = new LanguageEntry();

            e.CultureCode = code;
            e.LocalizedName = localized;
            e.EnglishName = english;

            return e;
        }

        #endregion

        /// <summary>
        /// The list of languages this application currently supports.
        /// </summary>
        public static LanguageEntry[] All
        {
            get
            {
                // Only a null cache triggers construction; once set, the field is never rebuilt.
                if (all == null)
                {
                    // Array order is the order callers see, with "en" first. Both Chinese entries
                    // share the same LocalizedName, so only CultureCode or EnglishName tells them
                    // apart.
                    all = new LanguageEntry[]
                            {
                                E("en", "English (United States)", "English (United States)"),                                                                           
                                E("cs", "čeština", "Czech"),
                                E("da", "dansk", "Danish"),
                                E("de", "Deutsch", "German"),
                                E("el", "Ελληνικά", "Greek"),
                                E("es-es", "Español", "Spanish"),
                                E("et-ee", "Eesti keel", "Estonian"),
                                E("fi", "suomi", "Finnish"),
                                E("fr", "français", "French"),
                                E("hu", "magyar", "Hungarian"),
                                E("it", "italiano", "Italian"),
                                E("ja", "日本語", "Japanese"),
                                E("ko", "한국어", "Korean"),
                                E("nb-no", "norsk", "Norwegian"),
                                E("nl", "Nederlands", "Dutch"),
                                E("pl", "Polski", "Polish"),
                                E("pt-pt", "português", "Portuguese"),
                                E("ru", "русский", "Russian"),
                                E("sv", "svenska", "Swedish"),
                                E("tr", "Türkçe", "Turkish"),
                                E("zh-cn", "中文", "Chinese (Simplified)"),                                
                                E("zh-tw", "中文", "Chinese (Traditional)"),                           
                            };
                }

                // Returns the same array instance on every call, not a copy.
                return all;
            }
        }
    }
}
