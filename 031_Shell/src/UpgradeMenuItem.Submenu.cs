using System.Windows;
using System.Windows.Input;
using Valvobex.Cronos.Windows.Shell.License;

internal sealed partial class UpgradeMenuItem
{
    /// <summary>
    /// Opens the item's submenu, which shows the upgrade view bound to the upgrade view model.
    /// </summary>
    private void UpgradeMenuItemOnClick(object sender, RoutedEventArgs e)
    {
        if (Items.Count == 0)
        {
            Items.Add(new UpgradeView { DataContext = _upgradeViewModel });
        }
        IsSubmenuOpen = true;
    }

    private void UpgradeMenuItemOnMouseLeave(object sender, MouseEventArgs e)
    {
        IsSubmenuOpen = false;
    }
}
