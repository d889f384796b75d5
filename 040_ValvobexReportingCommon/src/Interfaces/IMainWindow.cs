namespace Valvobex.Reporting.Common.Interfaces
{
    /// <summary>
    /// Marks the application's main windows.
    /// </summary>
    public interface IMainWindow
    {
    }
}
