/*
 * Chooses a DataTemplate for an editor item by its view model type, returning one of six template
 * properties assigned by whoever creates the selector.
 */
using System.Windows;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    public class EditorColorizationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AboveIsothermTemplate { get; set; }
        public DataTemplate IntevalIsothermTemplate { get; set; }
        public DataTemplate BelowIsothermTemplate { get; set; }
        public DataTemplate HumidityAlarmTemplate { get; set; }
        public DataTemplate InsulationAlarmTemplate { get; set; }
        public DataTemplate NoTemplate { get; set; }

        #region Overrides of DataTemplateSelector

        /// <summary>
        /// Type tests run in this order and the first match wins, so a view model deriving from an
        /// earlier-listed type gets that earlier template. Null and unmatched items get NoTemplate,
        /// and any template property left unassigned yields null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is EditorAboveIsothermViewModel)
            {
                return AboveIsothermTemplate;
            }
            else if (item is EditorIntervalIsothermViewModel)
            {
                return IntevalIsothermTemplate;
            }
            else if (item is EditorBelowIsothermViewModel)
            {
                return BelowIsothermTemplate;
            }
            else if (item is EditorHumidityAlarmViewModel)
            {
                return HumidityAlarmTemplate;
            }
            else if (item is EditorInsulationAlarmViewModel)
            {
                return InsulationAlarmTemplate;
            }
            else
            {
                return NoTemplate;
            }
        }

        #endregion
    }
}
