/*
 * Builds small Word templates in a per-test temp folder, wraps them with photo groups in an .rss
 * report package, runs ReportGenerator and checks the output document through the OpenXML SDK.
 * MakeTemplate, NewReport and MakeReport must run in that order, because the report package holds
 * a copy of the template and each photo group is added after it. Generate and BodyText then run
 * the generator and read back the text it produced. The last tests call the formula evaluator, the
 * package and XML containers and the page-break cleanup directly, with no template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Xunit;

namespace Valvobex.Atlas.DocXEngine.Tests
{
    public class DocXEngineTests : IDisposable
    {
        /// <summary>
        /// The test that uses both tags fills this field with the photo's file name, for example
        /// "roof.jpg".
        /// </summary>
        private const string NameTag = "VALVOBEX_FIELD|VALUE_f1_PHOTO_p1_FileName_T";
        /// <summary>
        /// The script doubles the photo's PixelWidth, so a width of 320 shows as 640 in the report.
        /// </summary>
        private const string ScriptTag = "VALVOBEX_FIELD|VALUE_f2_PHOTO_p1_SCRIPT|JS{Ctx.PixelWidth * 2}_T";

        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so the fixed names
        /// "template.docx" and "report.rss" are never shared between tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "docxengine-tests-" + Guid.NewGuid().ToString("N"));

        public DocXEngineTests()
        {
            // Logging needs the application name before anything logs.
            IOHelpers.AppName = "DocXEngineTests";
            Valvobex.Atlas.Wpf.LanguageManager.AddResourceAssembly(typeof(Valvobex.Atlas.Localization.AtlasLocalization).Assembly);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes the folder recursively, which also removes the template, the package and
            // every generated document.
            Directory.Delete(folder, true);
        }

        private static SdtBlock Block(string tag, string text)
        {
            // The block's paragraph holds the given text, so the begin and end markers carry
            // visible words in the template.
            return new SdtBlock(new SdtProperties(new Tag { Val = tag }),
                new SdtContentBlock(new Paragraph(new Run(new Text(text)))));
        }

        private static Paragraph Field(string tag)
        {
            // The placeholder run "x" is the text that the generator replaces with the field's
            // value.
            return new Paragraph(new SdtRun(new SdtProperties(new Tag { Val = tag }),
                new SdtContentRun(new Run(new Text("x")))));
        }

        /// <summary>
        /// A picture content control showing a placeholder image.
        /// </summary>
        private static SdtBlock Picture(MainDocumentPart mainPart, string tag)
        {
            // The one-byte image part stands in for the picture until the generator puts a report
            // image in its place.
            var imagePart = mainPart.AddImagePart(ImagePartType.Png);
            imagePart.FeedData(new MemoryStream(new byte[] { 0 }));
            // The same size goes into both the drawing's transform and the inline extent.
            var size = new { Cx = 952500L, Cy = 952500L };
            var picture = new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                    new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties { Id = 1U, Name = "p" },
                    new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),
                new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(new DocumentFormat.OpenXml.Drawing.Blip { Embed = mainPart.GetIdOfPart(imagePart) }),
                new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(new DocumentFormat.OpenXml.Drawing.Transform2D(
                    new DocumentFormat.OpenXml.Drawing.Offset { X = 0, Y = 0 }, new DocumentFormat.OpenXml.Drawing.Extents { Cx = size.Cx, Cy = size.Cy })));
            var inline = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent { Cx = size.Cx, Cy = size.Cy },
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties { Id = 1U, Name = "p" },
                new DocumentFormat.OpenXml.Drawing.Graphic(new DocumentFormat.OpenXml.Drawing.GraphicData(picture) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }));
            // The picture control's tag names the image slot that the generator fills for each
            // repeated group.
            return new SdtBlock(new SdtProperties(new Tag { Val = tag }),
                new SdtContentBlock(new Paragraph(new Run(new Drawing(inline)))));
        }

        /// <summary>
        /// A template whose repeated section holds a picture control for each image tag and a field for each field tag.
        /// </summary>
        private string MakeTemplate(string[] pictureTags = null, params string[] fieldTags)
        {
            // Every call writes to the same path, so a test that builds a second template
            // overwrites the first.
            var path = Path.Combine(folder, "template.docx");
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart();
                // With no picture tags given, one photo slot is used, and it matches the photos
                // MakeReport adds.
                var pictures = (pictureTags ?? new[] { "VALVOBEX_PHOTO_p1" }).Select(t => (OpenXmlElement)Picture(doc.MainDocumentPart, t));
                // With no field tags given, the template gets NameTag and ScriptTag, in that
                // order.
                var fields = (fieldTags.Length == 0 ? new[] { NameTag, ScriptTag } : fieldTags).Select(t => (OpenXmlElement)Field(t));
                // The body is the begin marker, then the pictures, then the fields, then the end
                // marker. SectionProperties comes last, as WordprocessingML expects it to be the
                // body's final child.
                doc.MainDocumentPart.Document = new Document(new Body(
                    new OpenXmlElement[] { Block("VALVOBEX_SECTION_REPEAT_BEGIN", "begin") }.Concat(pictures).Concat(fields)
                    .Concat(new OpenXmlElement[] { Block("VALVOBEX_SECTION_REPEAT_END", "end"), new SectionProperties() })));
                // Templates carry their settings in document variables.
                doc.MainDocumentPart.AddNewPart<DocumentSettingsPart>().Settings = new Settings(
                    new DocumentVariables(new DocumentVariable { Name = "VALVOBEX_ENGINEVERSION", Val = "1.0" }));
            }

            return path;
        }

        /// <summary>
        /// Pairs each photo with null bytes, so no image file is written and no extract is set for
        /// it.
        /// </summary>
        private ReportState MakeReport(params Photo[] photos)
        {
            return MakeReport(photos.Select(p => Tuple.Create(p, (byte[])null)).ToArray());
        }

        private ReportState NewReport(string templatePath)
        {
            // The package path is fixed inside the test folder;
            // ReportStateSurvivesStoringTheRssPackage reopens it by the same path.
            var container = new PackageContainerAlt(Path.Combine(folder, "report.rss"));
            var report = container.GetReportState();
            // The template is added to the package, and the report refers to that copy, not to the
            // file on disk.
            report.TemplateFile = container.Add(templatePath);
            return report;
        }

        private ReportState MakeReport(params Tuple<Photo, byte[]>[] photos)
        {
            // Every report built here uses the default template, with one photo slot, NameTag and
            // ScriptTag.
            var report = NewReport(MakeTemplate());
            var container = report.Container;
            int order = 1;
            foreach (var photo in photos)
            {
                // Each photo gets its own group, numbered 1, 2, … in argument order, so the
                // repeated section appears once for each photo in that order.
                var group = new GroupState { Order = order, GroupId = Guid.NewGuid().ToString("N") };
                // Each image is given a pixel size of 10 by 10.
                var image = new ImageState { Id = Guid.NewGuid().ToString("N"), ImageType = ReportState.ContentParsing.Photo, Proxy = new ProxyState { Photo = photo.Item1 }, PixelWidth = 10, PixelHeight = 10 };
                if (photo.Item2 != null)
                {
                    // The file name uses the group's order before it is incremented, so the second
                    // photo's bytes go to "image2.png".
                    var imagePath = Path.Combine(folder, "image" + order + ".png");
                    File.WriteAllBytes(imagePath, photo.Item2);
                    // Setting Extract is the only way this helper gives an image real pixel data.
                    // EachRepeatedPictureShowsItsOwnImage tells the images apart by their byte
                    // length.
                    image.Extract = container.Add(imagePath);
                }

                order++;
                group.Images.Add(image);
                report.AddImageGroup(group);
            }

            return report;
        }

        /// <summary>
        /// Returns how many Progressed events the run raised, so tests can pin the count, and it
        /// fails the test if GenerateReport returns false.
        /// </summary>
        private static int Generate(ReportState report, string outPath, bool flat, bool demo)
        {
            var generator = new ReportGenerator(report);
            generator.EngineSettings.IsDemo = demo;
            int progressed = 0;
            generator.Progressed += (s, e) => progressed++;
            Assert.True(generator.GenerateReport(outPath, flat));
            return progressed;
        }

        private static string BodyText(WordprocessingDocument doc)
        {
            // Only direct body paragraphs are read, and empty ones are skipped. For two photos the
            // result is "roof.jpg|640|wall.jpg|200".
            return string.Join("|", doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0));
        }

        [Fact]
        public void ReportFromTemplateRepeatsTheSectionAndFillsFieldsAndScripts()
        {
            var report = MakeReport(new Photo { FileName = "roof.jpg", PixelWidth = 320 }, new Photo { FileName = "wall.jpg", PixelWidth = 100 });
            var outPath = Path.Combine(folder, "out.docx");

            // Two photos with the default template raise 400 progress events.
            Assert.Equal(400, Generate(report, outPath, false, false));

            using (var doc = WordprocessingDocument.Open(outPath, false))
            {
                // The section repeats once per photo. Each copy shows the file name and then the
                // script value, twice the width: 320 gives 640 and 100 gives 200.
                Assert.Equal("roof.jpg|640|wall.jpg|200", BodyText(doc));
            }

            // The filled controls carry reference tags; the document variables give back their fields.
            var analysis = TargetsFactory.Create<IDocAnalysis>(outPath);
            var fields = analysis.GetAllFields();
            // The analysis is released right after reading, before any assertion can throw and
            // leave the document open.
            analysis.Release();
            Assert.Equal(6, fields.Count);
            Assert.All(fields, f => Assert.StartsWith("VALVOBEX_GUID_", f.RefId));
            // Ignoring script fields, only the two FileName fields remain, one for each repeated
            // section.
            Assert.Equal(new[] { "FileName", "FileName" }, fields.OfType<TextField>().Where(f => !f.Variable.StartsWith("SCRIPT")).Select(f => f.Variable));
        }

        [Fact]
        public void ReportFromImageFilesShowsTheIRFileNameAndThePhotoSize()
        {
            // This template has an IR slot and a photo slot, and three fields: the IR file's name,
            // then the photo's width and height.
            var report = NewReport(MakeTemplate(new[] { "VALVOBEX_IR_i1", "VALVOBEX_PHOTO_p1" },
                "VALVOBEX_FIELD|VALUE_f1_IR_i1_FileName_T", "VALVOBEX_FIELD|VALUE_f2_PHOTO_p1_PixelWidth_T", "VALVOBEX_FIELD|VALUE_f3_PHOTO_p1_PixelHeight_T"));
            var irPath = Path.Combine(folder, "roof.fff");
            File.WriteAllBytes(irPath, Valvobex.Atlas.Image.Tests.TestImages.Fff());
            var photoPath = Path.Combine(folder, "wall.png");
            using (var bitmap = new System.Drawing.Bitmap(5, 7))
            {
                bitmap.Save(photoPath, System.Drawing.Imaging.ImageFormat.Png);
            }

            // Each file becomes its own group, with Order 1 for the IR file and 2 for the photo.
            var groups = new[] { irPath, photoPath }.Select((path, i) => new FileGroup { Order = i + 1, FilePaths = { path } }).ToList();
            var generator = new ReportGenerator(report);
            // The imaging-engine stand-in renders by signal only; temperatures need a calibration it does not have.
            var unit = Valvobex.Atlas.Image.ThermalImage.DefaultTemperatureUnit;
            // DefaultTemperatureUnit is static, so it is restored in the finally block even when
            // AddFileGroups throws, and other tests still see the previous unit.
            Valvobex.Atlas.Image.ThermalImage.DefaultTemperatureUnit = Valvobex.Atlas.Image.TemperatureUnit.Signal;
            try
            {
                generator.AddFileGroups(groups, null, true, true);
            }
            finally
            {
                Valvobex.Atlas.Image.ThermalImage.DefaultTemperatureUnit = unit;
            }

            var outPath = Path.Combine(folder, "out.docx");
            Generate(report, outPath, false, false);

            using (var doc = WordprocessingDocument.Open(outPath, false))
            {
                // The IR image gives its file name, and the 5 by 7 bitmap gives width 5 and height
                // 7.
                Assert.Equal("roof.fff|5|7", BodyText(doc));
            }
        }

        [Fact]
        public void EachRepeatedPictureShowsItsOwnImage()
        {
            // The two images differ in byte length, 2 and 3, which is how the test tells which
            // picture each repeat shows.
            var report = MakeReport(Tuple.Create(new Photo { FileName = "a.png" }, new byte[] { 1, 1 }), Tuple.Create(new Photo { FileName = "b.png" }, new byte[] { 2, 2, 2 }));
            var outPath = Path.Combine(folder, "out.docx");

            Generate(report, outPath, false, false);

            using (var doc = WordprocessingDocument.Open(outPath, false))
            {
                var mainPart = doc.MainDocumentPart;
                // Follows each picture's Embed id to its image part and reads that part's length.
                var shown = mainPart.Document.Body.Descendants<DocumentFormat.OpenXml.Drawing.Blip>()
                    .Select(b => mainPart.GetPartById(b.Embed.Value).GetStream().Length).ToList();
                // The first repeat shows the 2-byte image and the second the 3-byte one, so each
                // repeat keeps its own picture, in group order.
                Assert.Equal(new long[] { 2, 3 }, shown);
            }
        }

        [Fact]
        public void ReportStateSurvivesStoringTheRssPackage()
        {
            var report = MakeReport(new Photo { FileName = "roof.jpg", PixelWidth = 320 });
            // The report state is saved into the container before Store writes the container to
            // report.rss.
            report.Save();
            Assert.True(report.Container.Store());

            // The package is reopened from disk through a new container, so the checks see only
            // what was stored.
            var reopened = new PackageContainerAlt(Path.Combine(folder, "report.rss")).GetReportState(false);

            Assert.NotNull(reopened);
            var image = reopened.Sections.Single().Groups.Single().Images.Single();
            Assert.Equal("roof.jpg", image.Proxy.Photo.FileName);
            // The template analysis is restored too, and it still finds the one repeated section.
            Assert.NotNull(reopened.TemplateAnalysis.Sections.OfType<RepeatableSection>().Single());
        }

        [Fact]
        public void FlatDemoReportHasNoContentControlsAndIsMarked()
        {
            var report = MakeReport(new Photo { FileName = "roof.jpg", PixelWidth = 320 });
            var outPath = Path.Combine(folder, "flat.docx");

            // Flat and demo output for one photo raises 300 progress events.
            Assert.Equal(300, Generate(report, outPath, true, true));

            using (var doc = WordprocessingDocument.Open(outPath, false))
            {
                // A flat report keeps the filled text but removes all content controls.
                Assert.Empty(doc.MainDocumentPart.Document.Body.Descendants<SdtElement>());
                // The demo mark comes first, then the file name and the doubled width.
                Assert.Equal("DEMO|roof.jpg|640", BodyText(doc));
            }
        }

        [Theory]
        // The colour after '=' in the chosen branch is reported; Sp1 is 25 degrees in the dummy image.
        [InlineData("if(ana.Sp1.Temperature > 26; 1 = 0xFFFF0000; 2 = 0xFF00FF00)", "2", "0xff00ff00")]
        // Lower-case "or" and "and" in a condition work as their upper-case forms, and leave "floor" whole; Sp2 is 26 degrees.
        [InlineData("if(ana.Sp1.Temperature > 26 or ana.Sp2.Temperature > 25 and Math.floor(ana.Sp1.Temperature + 0.5) == 25; 1 = 0xFFFF0000; 2 = 0xFF00FF00)", "1", "0xffff0000")]
        // Sensor readings are found by their name without blanks and dots: "AC 1" is AC1.
        [InlineData("ana.Sp2.Temperature + extsen.AC1.Value", "126", null)]
        [InlineData("2 * pi", "6", null)]
        public void FormulasRunAgainstTheImageObjects(string formula, string text, string color)
        {
            // With precision 0, numbers come out as whole-number text: 2 * pi shows as "6".
            var result = FieldExpressionLevel.ObtainScriptValue("FWRFORMULA", formula, Valvobex.Atlas.DocXEngine.ProxyObjects.Utils.Dummy.CreateThermal(), precision: 0);

            Assert.False(result.HasError, result.Error);
            Assert.Equal(text, result.Text);
            // An empty colour counts as no colour, so non-conditional formulas are checked against
            // null. Colours come back in lower-case hex.
            Assert.Equal(color, string.IsNullOrEmpty(result.Color) ? null : result.Color);
        }

        [Theory]
        [InlineData("Ctx.Missing.Deeper")]
        [InlineData("Ctx.Missing")]
        public void FailingScriptsGiveTheErrorMarker(string script)
        {
            // The photo has no "Missing" member, so the script fails whether or not it goes one
            // level deeper.
            var result = FieldExpressionLevel.ObtainScriptValue("JS", script, new Photo { FileName = "roof.jpg" });

            Assert.True(result.HasError);
            // A failed script shows the marker text, and the error message ends with the script
            // that failed.
            Assert.Equal(" [ !!! ] ", result.Text);
            Assert.EndsWith(script, result.Error);
        }

        [Fact]
        public void XmlPatchKeepsNonAsciiText()
        {
            var path = MakeTemplate();
            var xml = new System.Xml.Linq.XElement("patch", "Größe 25 °C");

            // The XML is stored under the file id "f1" and read back through a fresh container on
            // the same path, so the text must survive the write to disk.
            new Valvobex.Atlas.DocXEngine.Targets.DocX.DocXContainer(path).StoreXml(new FileState { Id = "f1" }, xml);

            Assert.Equal(xml.Value, new Valvobex.Atlas.DocXEngine.Targets.DocX.DocXContainer(path).GetXml("f1").Value);
        }

        [Fact]
        public void StoredPackageKeepsFilesWhoseIdIsNotAGuid()
        {
            var source = Path.Combine(folder, "notes.txt");
            File.WriteAllText(source, "abc");
            var packagePath = Path.Combine(folder, "short.rss");
            var container = new PackageContainer();
            // "notes" is passed as the id, in place of a GUID.
            Assert.NotNull(container.Add(source, "notes"));

            Assert.True(container.Store(packagePath));

            var data = new MemoryStream();
            // Reading by "notes" from the stored package returns the three bytes of "abc".
            Assert.NotNull(new PackageContainer(packagePath).Read("notes", data));
            Assert.Equal(3, data.Length);
        }

        [Fact]
        public void BackToBackPageBreaksLeaveOnlyTheLastOne()
        {
            using (var stream = new MemoryStream())
            using (var doc = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                // The body has text, two paragraphs that each hold only a page break, and more
                // text.
                doc.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("a"))),
                    new Paragraph(new Run(new Break { Type = BreakValues.Page })),
                    new Paragraph(new Run(new Break { Type = BreakValues.Page })),
                    new Paragraph(new Run(new Text("b")))));

                Valvobex.Atlas.DocXEngine.Extensions.WordProcessingDocumentExtensions.FixRedundantPageBreaks(doc);

                // The first break becomes a text-wrapping break and the second stays a page break,
                // so only one page break is left between "a" and "b".
                Assert.Equal(new[] { BreakValues.TextWrapping, BreakValues.Page }, doc.MainDocumentPart.Document.Descendants<Break>().Select(b => b.Type.Value).ToArray());
            }
        }
    }
}
