// ExternalStateExtractor, the out-of-process image extraction that App starts with
// "ExternalStateExtractor <arg>", is in no part of the repository and nothing describes its argument or
// its output; this refuses the run.
namespace Valvobex.Reporting.Wizard.Helpers
{
    using Valvobex.Atlas.DocXEngine.Maintenance;

    internal static class ExternalStateExtractor
    {
        internal static void ExtractProcess(string argument)
        {
            Log.Message(typeof(ExternalStateExtractor).Name + ": ExtractProcess: external extraction is not available, nothing extracted (" + argument + ")");
        }
    }
}
