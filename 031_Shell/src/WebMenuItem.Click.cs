/*
 * Opens the web page for the clicked help type, found by that type among the item's details.
 */
using System.Diagnostics;
using Valvobex.Cronos.Windows.Shell.Modules.Shared;

internal sealed partial class WebMenuItem
{
    private void HelpItem_OnClick(WebMenuItemType helpType)
    {
        Process.Start(new ProcessStartInfo { FileName = _helpItems[helpType].Url, UseShellExecute = true });
    }
}
