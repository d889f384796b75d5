/*
 * Checks how ConfigureOffice.exe handles the Word_PIA feature of an Office product: each test
 * writes a state file, runs the program with full, yes and a log path, then compares the state
 * file and logs. States 1 and 2 become 3, while 3, 0 or a missing feature stay as they are.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ConfigureOffice.Tests
{
    // Runs the built ConfigureOffice.exe under mono; the msi.dll stand-in (libmsi.so beside it)
    // reads and writes the product/feature state file named by MSI_STATE_FILE.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The tests expect only this product's feature to change; OtherCode keeps state 2 even
        /// while OfficeCode's feature is configured.
        /// </summary>
        private const string OfficeCode = "{90160000-0011-0000-0000-0000000FF1CE}";
        private const string OtherCode = "{11111111-2222-3333-4444-555555555555}";
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder, which Dispose
        /// deletes with everything in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ConfigureOfficeTests_" + Guid.NewGuid().ToString("N"));
        private string StateFile => Path.Combine(_dir, "msi_state.txt");
        private string LogFile => Path.Combine(_dir, "setup.log");

        public ProgramTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        private int Run(out string stdout, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigureOffice.exe");
            // Each argument is wrapped in double quotes so a path with spaces stays one argument.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = _dir
            };
            psi.EnvironmentVariables["MSI_STATE_FILE"] = StateFile;
            using (var p = Process.Start(psi))
            {
                // Reads all output before waiting, so a full output pipe cannot block the child
                // while the test waits; the wait gives up after 60 seconds.
                stdout = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "ConfigureOffice did not exit");
                return p.ExitCode;
            }
        }

        /// <summary>
        /// A tab-separated product line, then a feature line when wordPia is given;
        /// Product(OfficeCode, "X", "1") yields two lines, and null yields the product line alone.
        /// </summary>
        private static string Product(string code, string name, string wordPia) =>
            "product\t" + code + "\t" + name + "\n" + (wordPia == null ? "" : "feature\t" + code + "\tWord_PIA\t" + wordPia + "\n");

        [Fact]
        public void WrongArgumentCount_LogsAndReturnsOne()
        {
            // Two arguments where three are expected.
            Assert.Equal(1, Run(out var stdout, "tools", "x"));
            Assert.Contains("Something wrong with input arguments:", stdout);
            Assert.Contains("Exiting", stdout);
        }

        [Theory]
        [InlineData("1")] // advertised
        [InlineData("2")] // absent
        public void OfficeProduct_WordPiaNotLocal_IsConfiguredLocal(string state)
        {
            File.WriteAllText(StateFile, Product(OtherCode, "Contoso Viewer", "2") + Product(OfficeCode, "Microsoft Office Professional Plus 2016", state));

            Assert.Equal(0, Run(out _, "full", "yes", LogFile));

            // The other product's lines come back unchanged, and only the Office feature's state
            // becomes 3.
            Assert.Equal(Product(OtherCode, "Contoso Viewer", "2") + Product(OfficeCode, "Microsoft Office Professional Plus 2016", "3"), File.ReadAllText(StateFile));
            var log = File.ReadAllText(LogFile);
            Assert.Contains("Will configure Name: Microsoft Office Professional Plus 2016, FeatureState: " + state + ", ProductCode: " + OfficeCode, log);
            // A second log, setup_Office.log in the working folder, records the feature call and
            // its result 0.
            Assert.Contains("MsiConfigureFeature " + OfficeCode + " Word_PIA 3: 0", File.ReadAllText(Path.Combine(_dir, "setup_Office.log")));
        }

        [Theory]
        [InlineData("3")]  // already local
        [InlineData("0")]  // broken
        [InlineData(null)] // no Word_PIA feature: unknown (-1)
        public void OfficeProduct_WordPiaLocalOrNotPositive_IsLeftAlone(string state)
        {
            var content = Product(OfficeCode, "Microsoft Office Standard 2013", state);
            File.WriteAllText(StateFile, content);

            Assert.Equal(0, Run(out _, "full", "yes", LogFile));

            Assert.Equal(content, File.ReadAllText(StateFile));
            // A product with no Word_PIA line is logged with state -1.
            Assert.Contains("Will not configure Name: Microsoft Office Standard 2013, FeatureState: " + (state ?? "-1"), File.ReadAllText(LogFile));
        }

        [Fact]
        public void NoOfficeProduct_ReturnsZeroAndChangesNothing()
        {
            var content = Product(OtherCode, "Contoso Viewer", "1");
            File.WriteAllText(StateFile, content);

            Assert.Equal(0, Run(out _, "full", "yes", LogFile));

            Assert.Equal(content, File.ReadAllText(StateFile));
            // With no Office product the log holds nothing but the exit line.
            Assert.Equal("Exiting" + Environment.NewLine, File.ReadAllText(LogFile));
        }
    }
}
