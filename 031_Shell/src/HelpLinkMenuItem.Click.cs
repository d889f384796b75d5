/*
 * Opens the item's stored link through the shell, which picks the program for it.
 */
using System.Diagnostics;
using System.Windows;

internal sealed partial class HelpLinkMenuItem
{
    private void HelpLinkMenuItem_OnClick(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo { FileName = _url, UseShellExecute = true });
    }
}
