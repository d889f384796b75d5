/*
 * XAML markup extensions that turn a resource name into localized text by calling
 * LocalizationProvider.GetText when the markup is evaluated. LTExtension is a shorter alias with
 * the same behavior.
 */
using Valvobex.Reporting.Common.Helpers;
using System;
using System.Windows.Markup;

namespace Valvobex.Reporting.Common.UI.MarkupExtensions
{
    public class LocalizedTextExtension : MarkupExtension
    {
        /// <summary>
        /// Stored exactly as written in markup, with no check for null or empty.
        /// </summary>
        private string resourceName;

        public LocalizedTextExtension(string resourceName)
        {
            this.resourceName = resourceName;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return LocalizationProvider.GetText(resourceName);
        }
    }

    /// <summary>
    /// Shorter version of LocalizedText extension
    /// </summary>
    public class LTExtension : LocalizedTextExtension
    {
        public LTExtension(string resourceName)
            : base(resourceName)
        {

        }
    }
}
