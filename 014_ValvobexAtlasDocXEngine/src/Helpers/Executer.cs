using System.Diagnostics;
using System.IO;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Starts a program that sits beside this assembly.
    /// </summary>
    public static class Executer
    {
        public static void Run(string exe)
        {
            var folder = Path.GetDirectoryName(typeof(Executer).Assembly.Location);
            Process.Start(new ProcessStartInfo(Path.Combine(folder, exe)) { WorkingDirectory = folder });
        }
    }
}
