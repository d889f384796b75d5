using System.Windows;
using System.Windows.Input;

internal sealed partial class SupportMenuItem
{
    private void WindowMenuItem_OnClick(object sender, RoutedEventArgs e)
    {
        IsSubmenuOpen = true;
    }

    private void WindowMenuItem_OnMouseLeave(object sender, MouseEventArgs e)
    {
        IsSubmenuOpen = false;
    }
}
