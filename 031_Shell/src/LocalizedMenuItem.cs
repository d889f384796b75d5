/*
 * Builds a menu item with a header bound to the localized View text, centred content and the
 * shared menu foreground brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;

/// <summary>
/// Implements a localized item of the Shell window menu.
/// </summary>
internal sealed class LocalizedMenuItem
    : MenuItem
{
    #region Construction

    public LocalizedMenuItem()
        : base()
    {
        // A binding rather than a one-off string, so the header follows whatever LocText supplies
        // for the key.
        new LocText("View").SetBinding(
            this,
            HeaderedItemsControl.HeaderProperty);

        HorizontalContentAlignment = HorizontalAlignment.Center;
        VerticalContentAlignment   = VerticalAlignment.Center;

        Foreground = FindResource(@"HeaderedMenuForeground") as Brush;
    }

    #endregion Construction
}
