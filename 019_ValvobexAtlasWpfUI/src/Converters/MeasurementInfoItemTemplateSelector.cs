/*
 * Returns DeltaTemplate for DeltaInfoItemViewModel items, including subclasses, and
 * DefaultTemplate for every other item. Both templates are settable properties, and the selector
 * returns null for any template left unset.
 */
using System.Windows;
using System.Windows.Controls;

using Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Custom DataTemplateSelector for MeasurementInfoItemViewModel objects.
    /// Required to list items and deltas seperately.
    /// </summary>
    public class MeasurementInfoItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate DeltaTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DeltaInfoItemViewModel)
            {
                return DeltaTemplate;
            }
            return this.DefaultTemplate;
        }
    }
}
