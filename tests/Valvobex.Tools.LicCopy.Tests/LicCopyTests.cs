/*
 * Runs the LicCopy executable under mono as a separate process against temporary folders. The
 * source folder holds one .lic file and one .txt file. MONO_REGISTRY_PATH sends registry writes to
 * files under Reg, so the tests check them as XML on disk. The exit code is the only signal of
 * success or failure that the tests read.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Valvobex.Tools.LicCopy.Tests
{
    public class LicCopyTests
    {
        /// <summary>
        /// Each xUnit test gets a new instance, so every test has its own root and its own source,
        /// target and registry folders.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "liccopy_" + Guid.NewGuid().ToString("N"));

        string Src => Path.Combine(root, "src");
        string Tgt => Path.Combine(root, "tgt");
        string Reg => Path.Combine(root, "reg");

        public LicCopyTests()
        {
            Directory.CreateDirectory(Src);
            File.WriteAllText(Path.Combine(Src, "a.lic"), "LIC");
            File.WriteAllText(Path.Combine(Src, "notes.txt"), "x");
        }

        // Errors go to a message box; without a display that call ends the process with a non-zero code.
        int Run(string args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Valvobex.Tools.LicCopy.exe");
            // The exe path is quoted so a base directory containing spaces still reaches mono as
            // one argument.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Reg;
            psi.EnvironmentVariables.Remove("DISPLAY");
            // Both output streams are read to the end and discarded before waiting; only the exit
            // code is returned.
            using (var p = Process.Start(psi)) { p.StandardOutput.ReadToEnd(); p.StandardError.ReadToEnd(); p.WaitForExit(); return p.ExitCode; }
        }

        [Fact]
        public void CopiesLicFilesWithDatedBackupAndWritesRegistryValues()
        {
            // The key given as ThermoKey is looked up in lower case under the registry path. The
            // values file must contain both the product name and the target folder.
            Assert.Equal(0, Run($"-s:{Src} -t:{Tgt} -l:Thermo -p:ThermoKey"));

            Assert.Equal("LIC", File.ReadAllText(Path.Combine(Tgt, "a.lic")));
            Assert.False(File.Exists(Path.Combine(Tgt, "notes.txt")));
            // The backup copy is named with the current local date in yyyy-MM-dd form, then an
            // underscore, then the original file name.
            Assert.True(File.Exists(Path.Combine(Tgt, "Backup", DateTime.Now.ToString("yyyy-MM-dd") + "_a.lic")));
            string values = File.ReadAllText(Path.Combine(Reg, "LocalMachine", "software", "valvobex systems", "thermokey", "values.xml"));
            Assert.Contains(">Thermo<", values);
            Assert.Contains(">" + Tgt + "<", values);
        }

        [Fact]
        public void NoRegAndNoBackup_OnlyCopies()
        {
            Assert.Equal(0, Run($"-s:{Src} -t:{Tgt} -noreg -nobackup"));

            Assert.True(File.Exists(Path.Combine(Tgt, "a.lic")));
            // With -nobackup the Backup folder still has to exist, because GetFiles would throw
            // otherwise, but it must be empty.
            Assert.Empty(Directory.GetFiles(Path.Combine(Tgt, "Backup")));
            Assert.False(Directory.Exists(Path.Combine(Reg, "LocalMachine")));
        }

        /// <summary>
        /// Attribute data must be constant, so the {tgt} placeholder is replaced with the real
        /// target path when the test runs.
        /// </summary>
        [Theory]
        [InlineData("-l:Thermo")]            // no target
        [InlineData("-t:{tgt}")]             // registry wanted, but neither product nor key
        public void MissingArguments_ReportErrorAndCopyNothing(string args)
        {
            // A failed run must return non-zero and must not create the target folder.
            Assert.NotEqual(0, Run($"-s:{Src} " + args.Replace("{tgt}", Tgt)));
            Assert.False(Directory.Exists(Tgt));
        }
    }
}
