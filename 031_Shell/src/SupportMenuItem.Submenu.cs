/*
 * Opens the support submenu on click and closes it as soon as the pointer leaves the item.
 */
using System.Windows;
using System.Windows.Input;

internal sealed partial class SupportMenuItem
{
    private void SupportMenuItem_OnClick(object sender, RoutedEventArgs e)
    {
        IsSubmenuOpen = true;
    }

    private void SupportMenuItem_OnMouseLeave(object sender, MouseEventArgs e)
    {
        IsSubmenuOpen = false;
    }
}
