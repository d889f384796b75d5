/*
 * XAML markup extension that returns whatever ResourcesProvider.GetBitmap gives for the resource
 * name written in markup, looked up each time ProvideValue runs.
 */
using System;
using System.Windows.Markup;

using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.UI.MarkupExtensions
{
    public class ResourceImageExtension : MarkupExtension
    {
        private string resourceName;

        public ResourceImageExtension(string resourceName)
        {
            this.resourceName = resourceName;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ResourcesProvider.GetBitmap(resourceName);
        }
    }
}
