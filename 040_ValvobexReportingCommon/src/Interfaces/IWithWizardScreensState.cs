/*
 * Contract for an object that holds a settable WizardScreensState value.
 */
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.Interfaces
{
    public interface IWithWizardScreensState
    {
        WizardScreensState WizardScreenState { get; set; }
    }
}
