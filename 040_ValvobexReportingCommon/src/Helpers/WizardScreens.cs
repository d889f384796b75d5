namespace Valvobex.Reporting.Common.Helpers
{
    /// <summary>
    /// Wizard screens that can be addressed.
    /// </summary>
    public enum WizardScreens
    {
        DefineWork,
        SelectTemplate,
        ConfigurePlaceholders
    }
}
