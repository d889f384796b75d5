/*
 * Process return codes grouped by value: negative for unknown cases, 0 for success, 10 to 12 for
 * restarts after an update, 99x for failures and 100x for update check results.
 */
namespace Valvobex.Reporting.Common.ViewModels
{
    public enum ReturnCodes
    {
        UnknownInput = -2,
        Unknown = -1,
        NoErrors = 0,
        UserAborted = 5,
        ClientExeUpdatedExeRestarted = 10,
        ClientDatFileUpdatedExeRestarted = 11,
        ClientExeAndDatFileUpdatedExeRestarted = 12,
        FailedToDownloadServerFiles = 995,
        RegistryKeyNotFound = 997,
        UpdateNotRequired = 1001,
        UpdateAvailable = 1002
    }
}
