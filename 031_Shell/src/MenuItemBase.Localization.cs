using System.Windows.Controls;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Unity;

internal partial class MenuItemBase
{
    /// <summary>
    /// Keeps the container and, once the item is loaded, shows the localized text of its name as header.
    /// </summary>
    private void LocalizeNameInPlace(IUnityContainer container)
    {
        _container = container;

        Loaded += (_, _) =>
        {
            if (!string.IsNullOrEmpty(Name))
            {
                new LocText(Name).SetBinding(this, HeaderedItemsControl.HeaderProperty);
            }
        };
    }
}
