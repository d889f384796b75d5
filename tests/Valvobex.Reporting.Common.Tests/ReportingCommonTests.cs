/*
 * Builds reports in a temporary folder and checks the shared reporting helpers. Image files become
 * numbered groups with extracted pictures and thumbnails, and unreadable files are reported.
 * Wizard and template settings round-trip through JSON files, stored content fields rebuild as
 * their kind, and ribbon placeholders are localized. Default templates, images and view lookup
 * come from the UI assembly, and the report-properties dialog model edits its rows. The
 * constructor makes a folder for each test instance and sets the app name and the en-US culture;
 * tests that change static settings restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Events;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Common.ViewModels.Content;
using Xunit;

public class ReportingCommonTests : IDisposable
{
    /// <summary>
    /// The GUID keeps each test instance's folder apart from every other.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "rc_tests_" + Guid.NewGuid().ToString("N"));

    public ReportingCommonTests()
    {
        Directory.CreateDirectory(folder);
        IOHelpers.AppName = "ReportingCommonTests";
        LanguageManager.AddResourceAssembly(typeof(AtlasLocalization).Assembly);
        LanguageManager.Culture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        // An IOException while deleting, such as one caused by a file still in use, is ignored and
        // leaves the folder behind instead of failing the test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }

    /// <summary>
    /// Writes a solid-colour bitmap of the given size as a JPEG in the test folder and returns its
    /// path.
    /// </summary>
    private string MakeJpeg(string name, int width, int height)
    {
        var path = Path.Combine(folder, name);
        using (var bitmap = new Bitmap(width, height))
        {
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.SteelBlue);
            }

            bitmap.Save(path, ImageFormat.Jpeg);
        }

        return path;
    }

    private ReportState MakeReport()
    {
        // Each report is a new package file, report.rss, in the test folder, read back as its
        // report state.
        return new PackageContainerAlt(Path.Combine(folder, "report.rss")).GetReportState();
    }

    [Fact]
    public void AddedFilesBecomeOrderedReportGroupsWithExtractedPictures()
    {
        var report = MakeReport();
        var files = new List<string> { MakeJpeg("a.jpg", 256, 192), MakeJpeg("b.jpg", 32, 32) };
        var generator = new ReportGenerator(report);
        var events = new List<ExtractDataEventArgs>();
        generator.DataExtracted += (s, e) => events.Add(e);

        generator.AddFileGroups(FileHelpers.CreateImageGroups(report, files, true), null, true, true);

        // The two files give two extraction events, and neither event lists a failed file.
        Assert.Equal(2, events.Count);
        Assert.All(events, e => Assert.Empty(e.FailedFileNames));
        var groups = report.Sections.SelectMany(x => x.Groups).ToList();
        // The groups are numbered 1 and 2 in the order the files were given.
        Assert.Equal(new[] { 1, 2 }, groups.Select(x => x.Order));
        var first = groups[0].Images.Single();
        Assert.Equal(ReportState.ContentParsing.Photo, first.ImageType);
        // The photo keeps its source width of 256 pixels, while the thumbnail checked below is 128
        // pixels wide.
        Assert.Equal(256, first.PixelWidth);
        Assert.NotNull(first.Proxy.Photo);
        Assert.NotNull(first.Extract);
        using (var thumb = Image.FromFile(report.Container.CopyToFile(first.ThumbFile.Id, Path.Combine(folder, "thumb.jpg"))))
        {
            Assert.Equal(128, thumb.Width);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void VisualImagesWithoutAThermalImageGetAGroupEachNumberedAfterTheReport(bool autoAddVisuals)
    {
        var report = MakeReport();
        report.Sections.Add(new ReportSectionState());
        // An existing group with order 4 makes the new groups continue from it.
        report.Sections[0].Groups.Add(new GroupState { Order = 4 });

        var groups = FileHelpers.CreateImageGroups(report, new List<string> { MakeJpeg("a.jpg", 8, 8), MakeJpeg("b.jpg", 8, 8) }, autoAddVisuals);

        // With either autoAddVisuals value, each visual image gets its own group, numbered 5 and 6
        // after the existing 4.
        Assert.Equal(new[] { 5, 6 }, groups.Select(x => x.Order));
        Assert.All(groups, g => Assert.Single(g.FilePaths));
        Assert.Equal(2, groups.Select(x => x.GroupId).Distinct().Count());
    }

    [Fact]
    public void AFileThatCannotBeReadIsReportedAndAddsNoGroup()
    {
        var report = MakeReport();
        var broken = Path.Combine(folder, "broken.jpg");
        // A text file with a .jpg name cannot be read as an image, and missing.jpg is never
        // created.
        File.WriteAllText(broken, "not an image");
        var group = new FileGroup { Order = 1 };
        group.AddFile(broken, report.Container, false);
        group.AddFile(Path.Combine(folder, "missing.jpg"), report.Container, false);
        ExtractDataEventArgs extracted = null;
        var generator = new ReportGenerator(report);
        generator.DataExtracted += (s, e) => extracted = e;

        generator.AddFileGroups(new List<FileGroup> { group });

        // Both bad files are listed in the single event, and no section is added to the report.
        Assert.Equal(2, extracted.FailedFileNames.Count);
        Assert.Empty(report.Sections);
    }

    [Fact]
    public void WizardSettingsSurviveTheJsonFile()
    {
        var path = Path.Combine(folder, "WizardSettings.json");
        var settings = new WizardSettings { ReportsFolder = folder, TemperatureTextUnit = "Kelvin", CloseWhenGenerated = true };
        settings.ExplorerSettings.FavoriteFolders.Add(folder);
        settings.DefaultProperties.Add(new UserProperty { Label = "Customer", Content = "ACME" });

        // StoreData returns true once the JSON file is written, and GetData reads it back into a
        // new object.
        Assert.True(IOHelpers.StoreData(settings, path));
        var read = IOHelpers.GetData<WizardSettings>(path);

        Assert.Equal(folder, read.ReportsFolder);
        Assert.Equal("Kelvin", read.TemperatureTextUnit);
        Assert.True(read.CloseWhenGenerated);
        Assert.Equal(new[] { folder }, read.ExplorerSettings.FavoriteFolders);
        Assert.Equal("ACME", read.DefaultProperties.Single().Content);
        // ValidatePath accepts the existing folder and rejects a path inside it that does not
        // exist.
        Assert.True(WizardSettings.ValidatePath(read.ReportsFolder));
        Assert.False(WizardSettings.ValidatePath(Path.Combine(folder, "nowhere")));
    }

    [Fact]
    public void TemplateSettingsDefaultWithoutAFileAndKeepTheirPreviews()
    {
        // The settings file path is static, so it is pointed into the test folder and put back in
        // finally.
        var old = TemplateSettings.TemplateSettingsFilePath;
        TemplateSettings.TemplateSettingsFilePath = Path.Combine(folder, "TemplateSettings.json");
        try
        {
            var current = TemplateSettings.GetCurrent();
            // With no file present yet, GetCurrent falls back to the default templates path.
            Assert.Equal(IOHelpers.GetDefaultTemplatesPath(), current.TemplatesPath);

            current.TemplatesPath = folder;
            current.TemplatePreviews.Add(new DocumentPreviewModel { DocumentPath = "t.dotx", IsPreviewGenerated = true });
            current.TemplatePreviews[0].PagePaths.Add(new PagePreviewModel { Path = "p1.png", PageNumber = 1 });
            Assert.True(TemplateSettings.Store(current));

            // A second GetCurrent gives the stored path and the nested preview page.
            var read = TemplateSettings.GetCurrent();
            Assert.Equal(folder, read.TemplatesPath);
            Assert.Equal("p1.png", read.TemplatePreviews.Single().PagePaths.Single().Path);
        }
        finally
        {
            TemplateSettings.TemplateSettingsFilePath = old;
        }
    }

    [Fact]
    public void StoredContentFieldsAreRebuiltAsTheirKind()
    {
        var group = ContentFieldsFactory.CreateAll("Info", typeof(Photo), "FileName", "Note");
        // Each field's Clone is fed back to Create, which is also given a plain dictionary below;
        // an unknown ContentFieldType there gives null.
        var stored = group.Fields.Select(x => x.Clone()).ToList();

        var rebuilt = stored.Select(ContentFieldsFactory.Create).ToList();

        Assert.All(rebuilt, x => Assert.IsType<ContentPlainField>(x));
        Assert.Equal(new[] { "FileName", "Note" }, rebuilt.Cast<ContentPlainField>().Select(x => x.ProxyPropertyName));
        Assert.Null(ContentFieldsFactory.Create(new Dictionary<string, string> { { "ContentFieldType", "Unknown" } }));
    }

    [Fact]
    public void RibbonTextPlaceholdersAreLocalized()
    {
        // Only the "{LT: Common_Close}" placeholder is replaced; the text and spaces around it are
        // kept.
        Assert.Equal("a " + LocText.GetString("Common_Close") + " b", LocalizationProvider.Localize("a {LT: Common_Close} b"));
    }

    [Fact]
    public void DefaultTemplatesAndRibbonImagesComeFromTheUIAssemblyResources()
    {
        // Loaded by name, so none of the UI assembly's WPF types is touched.
        ResourcesProvider.Assembly = System.Reflection.Assembly.Load("Valvobex.Reporting.Common.UI");
        try
        {
            // Read as TemplateHelpers.ExtractDocXTemplates reads it: a package of .dotx parts.
            var zip = (byte[])ResourcesProvider.GetManager().GetObject("ToolsDocXTemplates");
            // The resource bytes are opened as a packaging archive; the assertion below expects it
            // to hold no parts.
            using (var package = System.IO.Packaging.Package.Open(new MemoryStream(zip)))
            {
                Assert.Empty(package.GetParts());
            }

            // XMLRibbon's image for "tgbShowTooltips", also the notifications' default image.
            Assert.IsType<Bitmap>(ResourcesProvider.GetManager().GetObject("ShowTooltips"));
        }
        finally
        {
            // Clearing the assembly keeps this resource source from reaching later tests.
            ResourcesProvider.Assembly = null;
        }
    }

    [Fact]
    public void ReportPropertiesDialogAddsMovesAndRemovesRows()
    {
        // OK is not run: it names the notifications, whose window type cannot load without WPF.
        var dialog = new FinalizePropertiesViewModel(new WizardSettings());
        dialog.Model.Properties.Add(new UserProperty { Label = "VALVOBEX_ReportName", Content = "Report 1" });

        // The added row goes last, so it cannot move down; MoveUp puts "Customer" ahead of the
        // report-name row.
        dialog.AddCommand.Execute(null);
        dialog.Selected = dialog.ReportProperties.Last();
        dialog.Selected.Label = "Customer";
        Assert.False(dialog.MoveDownCommand.CanExecute(null));
        dialog.MoveUpCommand.Execute(null);
        Assert.Equal(new[] { "Customer", "VALVOBEX_ReportName" }, dialog.ReportProperties.Select(x => x.Label));

        // Removing the selected "Customer" row moves the selection to the remaining row and marks
        // that row selected.
        dialog.RemoveCommand.Execute(null);
        Assert.Equal("VALVOBEX_ReportName", dialog.Selected.Label);
        Assert.True(dialog.Selected.IsSelected);
        Assert.Single(dialog.ReportProperties);
    }

    [Fact]
    public void CancellingTheReportPropertiesDialogLeavesNoProperties()
    {
        var dialog = new FinalizePropertiesViewModel(new WizardSettings());
        dialog.Model.Properties.Add(new UserProperty { Label = "Customer", Content = "ACME" });

        // Cancel finishes the dialog without OK, and no rows are left even though the model held a
        // property.
        dialog.CancelCommand.Execute(null);

        Assert.True(dialog.IsDone);
        Assert.False(dialog.OkSelected);
        Assert.Empty(dialog.ReportProperties);
    }

    [Fact]
    public void EachDialogAndMenuViewModelFindsItsViewInTheUIAssembly()
    {
        // WPF types cannot load here, so the UI assembly the wizard registers is read as metadata
        // only; the lookup itself runs as the program runs it.
        var uiPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Valvobex.Reporting.Common.UI.dll");
        // The resolver gets the core library and the UI DLL paths, so the UI types load as
        // metadata without running WPF.
        var context = new MetadataLoadContext(new PathAssemblyResolver(new[] { typeof(object).Assembly.Location, uiPath }));
        // Passing any type of the UI assembly registers that whole assembly for view lookup.
        UIAssemblies.LoadFromTypes(context.LoadFromAssemblyPath(uiPath).GetTypes().First());

        var viewModels = new[]
        {
            typeof(FinalizePropertiesViewModel), typeof(WizardSettingsViewModel), typeof(ImportViewModel),
            typeof(NotificationsViewModel), typeof(SoftwareUpdateViewModel), typeof(AboutViewModel), typeof(InputViewModel),
            typeof(FilesContextMenuViewModel), typeof(TemplatesContextMenuViewModel),
            typeof(ReportPreviewContextMenuViewModel), typeof(ReportPreviewImageContextMenuViewModel),
            typeof(StateWizardViewModel)
        };
        foreach (var viewModel in viewModels)
        {
            var view = UIAssemblies.FindViewType(viewModel);
            // The expected view has the view model's name with "ViewModel" replaced by "View": for
            // example, AboutViewModel maps to Valvobex.Reporting.Common.UI.Views.AboutView. A
            // missing view gives null and fails the comparison.
            Assert.Equal("Valvobex.Reporting.Common.UI.Views." + viewModel.Name.Replace("ViewModel", "View"), view?.FullName);
        }
        // The editors have no view of their own: their base's view shows them.
        Assert.Equal("Valvobex.Reporting.Common.UI.Views.ClientEditorView", UIAssemblies.FindViewType(typeof(Valvobex.Reporting.Common.ViewModels.Editing.ExplorerEditorViewModel))?.FullName);
    }
}
