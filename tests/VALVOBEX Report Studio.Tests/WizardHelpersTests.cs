/*
 * Tests the report wizard's helpers. They merge recorded package writes into a DOCX, read the
 * rapid-report shortcut from a command line and a settings file, build support part URIs and read
 * an external-report data file. Each test gets its own temporary folder, made in the constructor
 * and deleted with its contents in Dispose, and MakeFile writes files there. ExternalReportData
 * reads the real command line, so those tests start this assembly as a child process and split
 * what it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Targets.DocX;
using Valvobex.Atlas.Image;
using Valvobex.Reporting.Wizard.Helpers;
using Xunit;

namespace Valvobex.Reporting.Wizard.Tests
{
    public class WizardHelpersTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps folders apart, since xUnit makes one instance per test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "reportstudio-tests-" + Guid.NewGuid().ToString("N"));

        public WizardHelpersTests()
        {
            IOHelpers.AppName = "ReportStudioTests";
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete removes every file the test left behind, the DOCX included.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Content defaults to "x", so made files are never empty.
        /// </summary>
        private string MakeFile(string name, string content = "x")
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// A container of a document open in Word: its writes are recorded as merges in document variables.
        /// </summary>
        private class LockedDocX : DocContextAltPackageContainer<DocXContext>
        {
            public LockedDocX(string path) : base(path, true)
            {
            }

            /// <summary>
            /// The context opens the same package path the container was built on.
            /// </summary>
            public override DocXContext CreateContext(object parameter = null)
            {
                return new DocXContext(PackagePath);
            }
        }

        [Fact]
        public void MergeDocXStoresRecordedMergesInThePackageAndClearsThem()
        {
            var docx = Path.Combine(folder, "report.docx");
            // A minimal document whose settings part holds an empty DocumentVariables element,
            // where the recorded merges are kept.
            using (var doc = WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(new Paragraph()));
                main.AddNewPart<DocumentSettingsPart>().Settings = new Settings(new DocumentVariables());
            }

            var image = MakeFile("image.bin");

            var container = new LockedDocX(docx);
            // Both calls only record: FileMerges, read back through a fresh DocXContainer, counts
            // one write and one removal.
            Assert.True(container.Write(FileState.FromFile(image, false, "img1"), new MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.True(container.Remove(FileState.FromFile(image, false, "img2")));
            Assert.Equal(2, new DocXContainer(docx).FileMerges.Count);

            // MergeDocX applies the recorded merges to the package and clears the record, as the
            // next checks show.
            Assert.True(Merger.MergeDocX(docx));

            Assert.Empty(new DocXContainer(docx).FileMerges);
            using (var package = Package.Open(docx, FileMode.Open, FileAccess.Read))
            {
                // img1 must now hold the written bytes 1, 2, 3, an img1_FS part must exist beside
                // it, and img2 must be absent.
                var part = package.GetPart(PackageHelpers.CreatePartUri("img1"));
                var data = new MemoryStream();
                part.GetStream().CopyTo(data);
                Assert.Equal(new byte[] { 1, 2, 3 }, data.ToArray());
                Assert.True(package.PartExists(PackageHelpers.CreatePartUri("img1_FS")));
                Assert.False(package.PartExists(PackageHelpers.CreatePartUri("img2")));
            }
        }

        [Fact]
        public void MergeDocXFailsForAMissingDocument()
        {
            // A path that does not exist gives false rather than an exception.
            Assert.False(Merger.MergeDocX(Path.Combine(folder, "missing.docx")));
        }

        [Theory]
        [InlineData("Quick", true, true)]
        [InlineData("NoUnits", true, false)]
        [InlineData("HalfUnits", false, false)]
        [InlineData("Unknown", false, false)]
        public void RapidReportReadsTheShortcutOfTheSettingsFile(string name, bool isRapid, bool unitsGiven)
        {
            // Quick names template, output and both units; NoUnits names no unit; HalfUnits names
            // only a temperature unit; "Unknown" matches no shortcut.
            var settings = MakeFile("settings.xml",
                "<Settings><Shortcut Name=\"Quick\" PathTemplate=\"/t/a.dotx\" OutputPathDocX=\"/out\" TempUnit=\"Fahrenheit\" DistUnit=\"Feet\"/>" +
                "<Shortcut Name=\"NoUnits\" PathTemplate=\"/t/a.dotx\" OutputPathDocX=\"/out\"/>" +
                "<Shortcut Name=\"HalfUnits\" PathTemplate=\"/t/a.dotx\" OutputPathDocX=\"/out\" TempUnit=\"Kelvin\"/></Settings>");

            // The <Set .../> fragment is split over three arguments with values between # marks,
            // and the arguments after it are the image files.
            var data = RapidReportData.FromCommandLine(new[] { "wizard.exe", "/RapidReport", "<Set", "Path=#" + settings + "#", "Name=#" + name + "#/>", "a.jpg", "b.jpg" });

            // By these cases, a shortcut with both units or none makes a rapid report, while one
            // unit alone or an unknown name does not. IsUnitValid is true only when both units are
            // given.
            Assert.Equal(isRapid, data.IsRapidReport);
            if (isRapid)
            {
                Assert.Equal("/t/a.dotx", data.TemplateName);
                Assert.Equal("/out", data.OutputPath);
                Assert.Equal(new[] { "a.jpg", "b.jpg" }, data.Files);
                Assert.Equal(unitsGiven, data.IsUnitValid);
                if (unitsGiven)
                {
                    Assert.Equal(TemperatureUnit.Fahrenheit, data.TempUnit);
                    Assert.Equal(DistanceUnit.Feet, data.DistUnit);
                }
            }
        }

        [Theory]
        [InlineData("wizard.exe", "/RapidReport")]
        [InlineData("wizard.exe", "/RapidReport", "<Set Path=#s.xml# Name=#Quick#/>")]
        [InlineData("wizard.exe", "/RapidReport", "<Set Path=#s.xml#", "a.jpg")]
        public void RapidReportNeedsAClosedFragmentAndFiles(params string[] args)
        {
            // The cases are no fragment at all, a closed fragment with no files after it, and an
            // unclosed fragment followed by a file; each must give IsRapidReport false.
            Assert.False(RapidReportData.FromCommandLine(args).IsRapidReport);
        }

        [Fact]
        public void SupportPartUrisWorkInAPackage()
        {
            using (var package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite))
            {
                // A relative name is placed under /VALVOBEX/, giving /VALVOBEX/X_Logs/a.log.
                var part = package.CreatePart(SupportHelpers.CreatePartUri("X_Logs/a.log"), "text/text");
                Assert.Equal("/VALVOBEX/X_Logs/a.log", part.Uri.ToString());
            }
        }

        private string[] RunExternalReport(string dataFile)
        {
            var exe = typeof(WizardHelpersTests).Assembly.Location;
            // Starts this test assembly under mono with "toolsreport" and the data file path as
            // arguments; its Program prints the parsed fields separated by '|'.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" toolsreport \"" + dataFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                var output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                // Fields in order: IsExternalReport, template, output, image files joined by ';',
                // groups as comma lists joined by ';', IsUnitValid, TempUnit, DistUnit.
                return output.Split('|');
            }
        }

        [Fact]
        public void ExternalReportDataReadsTheDataFileAndDeletesIt()
        {
            var template = MakeFile("t.dotx");
            var a = MakeFile("a.jpg");
            var b = MakeFile("b.jpg");
            var c = MakeFile("c.jpg");
            // Mixes existing and missing images, a group with one missing file between two
            // existing ones, a group of only a missing file, and a line with no '='.
            var dataFile = MakeFile("data.txt", string.Join(Environment.NewLine,
                "TemplateFilePath=" + template, "ReportOutputPath=/out/r.docx", "ImageFile=" + a, "ImageFile=/missing.jpg",
                "GroupImages=" + b + "|/missing.jpg|" + c, "GroupImages=/missing.jpg", "TempUnit=Kelvin", "DistUnit=Feet", "no separator"));

            var result = RunExternalReport(dataFile);

            // Missing images are dropped, so the group keeps b and c, and the all-missing group
            // vanishes. The line without a separator is ignored, and Kelvin with Feet makes the
            // units valid.
            Assert.Equal(new[] { "True", template, "/out/r.docx", a, b + "," + c, "True", "Kelvin", "Feet" }, result);
            // Reading the data file deletes it.
            Assert.False(File.Exists(dataFile));
        }

        [Theory]
        [InlineData("TemplateFilePath=/t.dotx\nReportOutputPath=/r.docx\nImageFile=/missing.jpg", "False")]
        [InlineData("TemplateFilePath=/t.dotx\nImageFile={0}", "False")]
        [InlineData("TemplateFilePath=/t.dotx\nReportOutputPath=/r.docx\nGroupImages={0}\nTempUnit=Kelvin\nDistUnit=Miles", "True")]
        public void ExternalReportNeedsTemplateOutputAndAnExistingImage(string lines, string isExternal)
        {
            // {0} in a case becomes an existing image path; the first case has only a missing
            // image and the second no output path, so neither is external.
            var image = MakeFile("a.jpg");
            var result = RunExternalReport(MakeFile("data.txt", string.Format(lines, image)));

            // Only the third case, with an output and an existing group image, is external; its
            // Kelvin and Miles still leave IsUnitValid False, as in the others.
            Assert.Equal(isExternal, result[0]);
            Assert.Equal("False", result[5]);
        }
    }
}
