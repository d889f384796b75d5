/*
 * Shell menu item for Support, with a localized header and the shared menu brush. It keeps the
 * container and routes click, hover and leave events to its handlers.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Unity;

/// <summary>
/// Implements the support item of the Shell window menu.
/// </summary>
internal sealed partial class SupportMenuItem
    : MenuItem
{
    private IUnityContainer _container;

    #region Construction

    public SupportMenuItem(IUnityContainer container)
        :
        base()
    {
        _container = container;

        new LocText("Support").SetBinding(
            this,
            HeaderedItemsControl.HeaderProperty);

        Foreground = FindResource(@"HeaderedMenuForeground") as Brush;

        Click += SupportMenuItem_OnClick;
        // Hovering runs the same handler as clicking; leaving the item has its own handler.
        MouseEnter += SupportMenuItem_OnClick;
        MouseLeave += SupportMenuItem_OnMouseLeave;
    }

    #endregion Construction
}
