namespace Valvobex.Reporting.Common.Helpers
{
    /// <summary>
    /// Wizard screens that can be addressed; None means no screen.
    /// </summary>
    public enum WizardScreens
    {
        None,
        SelectTemplate,
        SelectFiles
    }
}
