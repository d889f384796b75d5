/*
 * Runs the built CleanupUtility.exe under mono against a throwaway app folder holding
 * bin/Valvobex.Login.dll, then checks exit code 0, the DLL's removal, a fresh log and no leftover
 * MsiZap folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace CleanupUtility.Tests
{
    public class CleanupTests
    {
        static string Repo()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }

        static int Run(string args, string workDir)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CleanupUtility.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, WorkingDirectory = workDir };
            // Puts stubs/msiexec ahead of PATH, joined with ':' as on Unix, so msiexec calls
            // resolve there first.
            psi.EnvironmentVariables["PATH"] = Path.Combine(Repo(), "stubs", "msiexec") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (var p = Process.Start(psi)) { p.WaitForExit(); return p.ExitCode; }
        }

        static string AppWithLoginDll()
        {
            string app = Path.Combine(Path.GetTempPath(), "cu_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(app, "bin"));
            File.WriteAllText(Path.Combine(app, "bin", "Valvobex.Login.dll"), "x");
            return app;
        }

        [Fact]
        public void Cleanup_UninstallsDeletesLoginDllRunsMsiZapAndLeavesNoTempFolder()
        {
            string app = AppWithLoginDll();
            var before = Directory.GetDirectories(Path.GetTempPath()).ToList();
            // One second back, so a log written within the starting second still passes the
            // later-or-equal check.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);

            Assert.Equal(0, Run("\"" + app + "\"", app));

            Assert.False(File.Exists(Path.Combine(app, "bin", "Valvobex.Login.dll")));
            Assert.Contains(Directory.GetFiles(Path.GetTempPath(), "VALVOBEX_CleanupUtility_*.log"), f => File.GetLastWriteTimeUtc(f) >= start);
            // Counts only folders that appeared during the run and still hold MsiZap.exe.
            var left = Directory.GetDirectories(Path.GetTempPath()).Except(before).Where(d => File.Exists(Path.Combine(d, "MsiZap.exe")));
            Assert.Empty(left);
        }

        [Fact]
        public void WithoutArgument_RelativeBinFolderIsUsed()
        {
            string app = AppWithLoginDll();
            // With no argument and the app folder as working directory, bin must be found relative
            // to it.
            Assert.Equal(0, Run("", app));
            Assert.False(File.Exists(Path.Combine(app, "bin", "Valvobex.Login.dll")));
        }
    }
}
