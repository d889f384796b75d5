// UpdateHelper.CopyUpdateFileToProgramData is in no part of the repository and nothing names the update
// file it copies; this copies nothing and says so in the log.
namespace Valvobex.Reporting.Wizard.Helpers
{
    using Valvobex.Atlas.DocXEngine.Maintenance;

    internal static class UpdateHelper
    {
        internal static void CopyUpdateFileToProgramData()
        {
            Log.Message(typeof(UpdateHelper).Name + ": CopyUpdateFileToProgramData: no update file is known, nothing copied");
        }
    }
}
