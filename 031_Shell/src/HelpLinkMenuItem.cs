/*
 * Shell menu item labelled with the localized Help text and coloured with the shared menu brush.
 * It keeps the container and a fixed help address in fields and hooks its click handler.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Unity;

internal sealed partial class HelpLinkMenuItem
    : MenuItem
{
    #region Private and protected fields
    
    private readonly IUnityContainer _container;

    private string _url = "https://help.example/";
    
    #endregion Private and protected fields

    #region Construction

    public HelpLinkMenuItem(IUnityContainer container)
        : base()
    {
        _container = container;

        // FindResource throws if the key is not found, and the as-cast gives null if the resource
        // is not a Brush.
        Foreground = FindResource(@"HeaderedMenuForeground") as Brush;

        new LocText("Help").SetBinding(
            this,
            HeaderedItemsControl.HeaderProperty);

        Click += HelpLinkMenuItem_OnClick;
    }

    #endregion Construction
}
