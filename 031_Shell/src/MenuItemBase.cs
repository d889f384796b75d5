/*
 * Base menu item that also acts as an IMenuItemProvider. Its constructor hands the container to
 * LocalizeNameInPlace, and fields hold a selected id, a selected name and a selection lock.
 */
using System.Windows.Controls;
using Unity;

internal partial class MenuItemBase
    : MenuItem,
      IMenuItemProvider
{
    #region Private fields

    private IUnityContainer _container;
    private string          _selectedId;
    private string          _selectedName;
    private bool            _selectionLocked;

    #endregion Private fields

    #region Construction

    public MenuItemBase(IUnityContainer container)
        : base()
    {
        LocalizeNameInPlace(container);
    }

    #endregion Construction
}
