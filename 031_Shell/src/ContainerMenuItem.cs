/*
 * Menu item that adds nothing to MenuItemBase and only passes the container to its constructor.
 */
using Unity;

internal sealed class ContainerMenuItem
    : MenuItemBase
{
    #region Construction

    public ContainerMenuItem(IUnityContainer container)
        : base(container)
    {
    }

    #endregion Construction
}
