using System;
using System.Diagnostics;
using System.IO;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Template.Editor
{
    /// <summary>
    /// How this add-in instance was started.
    /// </summary>
    public static class StartupFlow
    {
        /// <summary>
        /// Word started by automation (as the preview factory and the help do) loads the add-in too;
        /// such an instance shows no ribbon and wires no events.
        /// </summary>
        public static bool IsGeneratingPreview
        {
            get
            {
                foreach (var arg in Environment.GetCommandLineArgs())
                {
                    var a = arg.TrimStart('/', '-');
                    if (a.Equals("Automation", StringComparison.OrdinalIgnoreCase) || a.Equals("Embedding", StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Developer commands are shown while a debugger is attached.
        /// </summary>
        public static bool IsDeveloperMode
        {
            get { return Debugger.IsAttached; }
        }

        /// <summary>
        /// True when the add-in's assembly is newer than the last shutdown recorded in the settings,
        /// i.e. the add-in was updated since it last ran.
        /// </summary>
        public static bool IsNewerVersion
        {
            get
            {
                var assemblyPath = typeof(StartupFlow).Assembly.Location;
                if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
                    return true;
                return File.GetLastWriteTimeUtc(assemblyPath) > Globals.ThisAddIn.Main.Settings.LastShutdownTimeUtc;
            }
        }

        public static void SetupForUpdateSoftware()
        {
            Log.Debug("Add-in version: " + VersionHelpers.GetSoftwareVersion());
        }
    }
}
