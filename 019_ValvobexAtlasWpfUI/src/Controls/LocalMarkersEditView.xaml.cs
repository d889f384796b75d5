/*
 * Code-behind for a markers edit view that clears the show-markers check box once both the
 * hot-spot and cold-spot check boxes are unchecked; each box's Unchecked handler checks the other
 * box.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal partial class LocalMarkersEditView : UserControl
    {
        public LocalMarkersEditView()
        {
            InitializeComponent();
        }

        private void IsHotSpotEnabledCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // The HasValue test means an indeterminate (null) cold-spot box does not count as
            // unchecked, so show-markers is left alone.
            if (!IsColdSpotEnabledCheckBox.IsChecked.GetValueOrDefault() && IsColdSpotEnabledCheckBox.IsChecked.HasValue)
            {
                ShowMarkersCheckBox.IsChecked = false;
            }
        }

        private void IsColdSpotEnabledCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            if (!IsHotSpotEnabledCheckBox.IsChecked.GetValueOrDefault() && IsHotSpotEnabledCheckBox.IsChecked.HasValue)
            {
                ShowMarkersCheckBox.IsChecked = false;
            }
        }
    }
}
