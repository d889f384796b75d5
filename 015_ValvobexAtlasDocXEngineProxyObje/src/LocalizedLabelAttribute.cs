using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;


namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    using System;

    /// <summary>
    /// An implementation of <see cref="LabelAttribute"/> that supports looking up singular and
    /// plural text from localized assemblies
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedLabelAttribute : LabelAttribute
    {
        /// <summary>
        /// These fields hold lookup keys, not display text. The base fields stay null because the
        /// base parameterless constructor runs, which is why all five base members are overridden
        /// here.
        /// </summary>
        private string _defaultLocalizeKey;
        private string _pluralLocalizeKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedLabelAttribute"/> class with the localized
        /// label that will only serve as the default
        /// </summary>
        /// <param name="defaultLocalizeKey">
        /// The default localize key for this class or property.
        /// </param>
        public LocalizedLabelAttribute(string defaultLocalizeKey)
        {
            _defaultLocalizeKey = defaultLocalizeKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedLabelAttribute"/> class with the localized
        /// label and plural label.
        /// </summary>
        /// <param name="singularLocalizeKey">
        /// The default localize key for this class or property.
        /// </param>
        /// <param name="pluralLocalizeKey">
        /// The pluralized localize key for this class or property.
        /// </param>
        public LocalizedLabelAttribute(string singularLocalizeKey, string pluralLocalizeKey)
        {
            _defaultLocalizeKey = singularLocalizeKey;
            _pluralLocalizeKey = pluralLocalizeKey;
        }

        /// <summary>
        /// Gets the singular label passed in the constructor
        /// </summary>
        public override string DefaultLabel
        {
            get
            {
                // Looked up on every read and never cached, so the text follows whatever language
                // LocText resolves at that moment.
                return LocText.GetString(_defaultLocalizeKey);
            }
        }

        /// <summary>
        /// Gets the singular label passed in the constructor
        /// </summary>
        public override string SingularLabel
        {
            get
            {
                return LocText.GetString(_defaultLocalizeKey);
            }
        }

        /// <summary>
        /// Gets the pluralized version of the label passed in the constructor.
        /// </summary>
        public override string PluralLabel
        {
            get
            {
                // The plural key is null after the one-argument constructor; HasPluralLabel
                // reports that case.
                return LocText.GetString(_pluralLocalizeKey);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this label has a default value to use.
        /// </summary>
        public override bool HasSingularLabel
        {
            get
            {
                // Tests the key, not the translated text, so this is true whenever a key was
                // given, whatever GetString returns for it.
                return !string.IsNullOrWhiteSpace(_defaultLocalizeKey);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this label has plural value to use.
        /// </summary>
        public override bool HasPluralLabel
        {
            get
            {
                return !string.IsNullOrWhiteSpace(_pluralLocalizeKey);
            }
        }
    }

}
