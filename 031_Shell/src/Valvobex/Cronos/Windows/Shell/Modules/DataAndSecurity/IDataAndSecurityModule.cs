namespace Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity
{
    /// <summary>
    /// Marks the view model of the data and security (privacy) settings.
    /// </summary>
    public interface IDataAndSecurityModule
    {
    }

    /// <summary>
    /// Shows the data and security view; registered by whoever provides that view.
    /// </summary>
    public delegate void DisplayDataAndSecurityView();
}
