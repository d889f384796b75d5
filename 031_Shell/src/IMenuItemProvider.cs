/// <summary>
/// Marks a menu item that a module provides to the shell's menu.
/// </summary>
internal interface IMenuItemProvider
{
}
