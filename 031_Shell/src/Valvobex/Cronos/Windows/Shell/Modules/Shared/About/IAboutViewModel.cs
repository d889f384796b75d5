namespace Valvobex.Cronos.Windows.Shell.Modules.Shared.About
{
    /// <summary>
    /// Marks the view model of the about view.
    /// </summary>
    public interface IAboutViewModel
    {
    }
}
