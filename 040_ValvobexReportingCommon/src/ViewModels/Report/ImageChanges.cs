namespace Valvobex.Reporting.Common.ViewModels.Report
{
    /// <summary>
    /// How an image changed in a report; Default means no change.
    /// </summary>
    public enum ImageChanges
    {
        Default,
        Added,
        Removed
    }
}
