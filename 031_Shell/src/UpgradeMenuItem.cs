/*
 * Menu item for Upgrade that keeps the injected UpgradeViewModel for its handlers. It binds its
 * localized header, takes the shared menu brush and hooks click and hover events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Valvobex.Shell.Modules;
using Unity;

internal sealed partial class UpgradeMenuItem
    : MenuItem
{
    private UpgradeViewModel _upgradeViewModel;

    #region Construction

    public UpgradeMenuItem(IUnityContainer container, UpgradeViewModel upgradeViewModel)
        : base()
    {
        _upgradeViewModel = upgradeViewModel;

        new LocText("Upgrade").SetBinding(
            this,
            HeaderedItemsControl.HeaderProperty);

        Foreground = FindResource(@"HeaderedMenuForeground") as Brush;

        Click      += UpgradeMenuItemOnClick;
        // Entering with the mouse fires the same handler as a click; leaving has a separate
        // handler.
        MouseEnter += UpgradeMenuItemOnClick;
        MouseLeave += UpgradeMenuItemOnMouseLeave;
    }

    #endregion Construction
}
