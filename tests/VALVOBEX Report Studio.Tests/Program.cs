using System;
using Valvobex.Reporting.Wizard.Helpers;

namespace Valvobex.Reporting.Wizard.Tests
{
    /// <summary>
    /// ExternalReportData reads the process command line, so its tests run this assembly as a child
    /// process: it parses the command line and prints what it found.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Valvobex.Atlas.DocXEngine.Io.IOHelpers.AppName = "ReportStudioTests";
            var data = ExternalReportData.FromCommandLine();
            Console.WriteLine(string.Join("|", data.IsExternalReport, data.TemplateFilePath, data.ReportOutputPath,
                string.Join(";", data.ImageFiles ?? new System.Collections.Generic.List<string>()),
                data.GroupImageFiles == null ? "" : string.Join(";", data.GroupImageFiles.ConvertAll(g => string.Join(",", g.Files))),
                data.IsUnitValid, data.TempUnit, data.DistUnit));
        }
    }
}
