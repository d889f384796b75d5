/*
 * Drives report generation in stages. AddFileGroups brings source files into the report container,
 * extracts each one through StateExtractor and adds non-empty groups to the report.
 * ObtainUserProperties lets listeners adjust the document properties. GenerateReport builds the
 * document from the state, fills each group's content controls from its proxy, writes the
 * properties, optionally marks the report as a demo, and then flattens or cleans up the result.
 * EngineSettings is read at call time by GetExtractionParams and ApplyUnits, so unit changes must
 * be made before those calls to take effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.Events;
using Valvobex.Atlas.DocXEngine.Extraction;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine
{
    /// <summary>
    /// Turns a report state into a Word report: the template's sections repeated for the state's sections,
    /// each group's fields filled from its proxies, the user properties written as document properties.
    /// </summary>
    public class ReportGenerator
    {
        public ReportGenerator(ReportState report)
        {
            Report = report;
            // Each generator gets its own settings object, exposed through EngineSettings for the
            // caller to adjust.
            EngineSettings = new EngineSettings();
        }

        public ReportState Report { get; }

        public EngineSettings EngineSettings { get; }

        public event EventHandler<ExtractDataEventArgs> DataExtracted;

        public event EventHandler<ProgressedEventArgs> Progressed;

        /// <summary>
        /// Raised synchronously; the handler may replace <see cref="UserPropertiesRequestedEventArgs.UserProperties"/>.
        /// </summary>
        public event EventHandler<UserPropertiesRequestedEventArgs> UserPropertiesRequested;

        /// <summary>
        /// The extraction parameters of this report: the engine's units.
        /// </summary>
        public StateExtractionParameters GetExtractionParams()
        {
            // Cloned so that setting the units never alters the shared Default; the extract and
            // thumbnail sizes carry over from it.
            var parameters = StateExtractionParameters.Default.CloneTyped();
            parameters.TemperatureUnit = EngineSettings.TemperatureUnit;
            parameters.DistanceUnit = EngineSettings.DistanceUnit;
            return parameters;
        }

        /// <summary>
        /// Copies each group's files into the report's container, extracts them (proxy, picture,
        /// thumbnail) and, when addToReport, adds the groups to the report in their order.
        /// DataExtracted is raised once a group, with the files that could not be read.
        /// </summary>
        public void AddFileGroups(List<FileGroup> groups, StateExtractionParameters parameters = null, bool extract = true, bool addToReport = true)
        {
            // Without explicit parameters, the engine's current units apply.
            parameters = parameters ?? GetExtractionParams();
            for (int i = 0; i < groups.Count; i++)
            {
                var fileGroup = groups[i];
                // A blank GroupId gets a fresh GUID on the new group only; the FileGroup itself is
                // not updated.
                var group = new GroupState
                {
                    GroupId = string.IsNullOrWhiteSpace(fileGroup.GroupId) ? IdHelpers.GenerateNewGuid() : fileGroup.GroupId,
                    Order = fileGroup.Order
                };
                var extracted = new List<string>();
                var failed = new List<string>();

                // A copy, so appending the newly added files below leaves the FileGroup's Files
                // list unchanged.
                var files = fileGroup.Files.ToList();
                foreach (var path in fileGroup.FilePaths)
                {
                    // A path that does not exist, or one the container returns null for, is
                    // recorded by its source path as failed and skipped.
                    var added = File.Exists(path) ? Report.Container.Add(path) : null;
                    if (added == null)
                    {
                        failed.Add(path);
                        continue;
                    }

                    files.Add(added);
                }

                foreach (var file in files)
                {
                    var imageState = new ImageState { Id = file.Id, Full = file };
                    try
                    {
                        // With extract false, the image joins the group carrying only its Id and
                        // Full file, with no proxy, extract or thumbnail.
                        if (extract)
                        {
                            Report.Container.EnsureOnDisk(file);
                            // The file's content decides the reader; the image is disposed as soon
                            // as extraction returns.
                            using (var image = ThermalImageFile.IsThermalImage(file.DiskPath) ? (ImageBase)new ThermalImageFile(file.DiskPath) : new VisualImageFile(file.DiskPath))
                            {
                                StateExtractor.Extract(image, imageState, parameters);
                            }

                            extracted.AddRange(imageState.GetExtractedFileNames());
                        }

                        group.Images.Add(imageState);
                    }
                    catch (Exception x)
                    {
                        // A failing file is logged and reported by its original path, or its name,
                        // and the loop moves on to the group's next file.
                        Log.Exception(x);
                        failed.Add(file.OriginalPath ?? file.Name);
                    }
                }

                // A group left with no images is not added, even when addToReport is true.
                if (addToReport && group.Images.Count > 0)
                {
                    Report.AddImageGroup(group);
                }

                // Groups are numbered from 1, so the third group reports 3; the event is raised
                // even for a group that was not added.
                DataExtracted?.Invoke(this, new ExtractDataEventArgs(i + 1, group.Images.Count, extracted) { FailedFileNames = failed });
            }
        }

        /// <summary>
        /// Offers the template's user properties and Word fields to the listeners; the properties they give
        /// back become the report's.
        /// </summary>
        public void ObtainUserProperties(string templatePath)
        {
            // The analysis is released as soon as its properties and fields are read, before any
            // handler runs.
            var analysis = TargetsFactory.Create<IDocAnalysis>(templatePath);
            var e = new UserPropertiesRequestedEventArgs
            {
                TemplateProperties = analysis.GetUserProperties(),
                WordFields = analysis.GetWordFields()
            };
            analysis.Release();
            // Seeded with the template's properties, so with no handler, or one that changes
            // nothing, the report gets the template's own set.
            e.UserProperties.AddRange(e.TemplateProperties);

            UserPropertiesRequested?.Invoke(this, e);

            // The report's previous properties are replaced wholesale, not merged.
            Report.UserProperties.Clear();
            Report.UserProperties.AddRange(e.UserProperties);
        }

        /// <summary>
        /// Writes the report to outputPath. Progressed is raised 100 times for each step: build, fill,
        /// finish and, unless flat, keep; a flat report has its content controls replaced by their content.
        /// </summary>
        public bool GenerateReport(string outputPath, bool flat)
        {
            // Reset to 0 before each stage, so every stage counts its own progress from the start.
            int percentage = 0;
            Action progressed = () => Progressed?.Invoke(this, new ProgressedEventArgs());
            // A flat report is built in the temp folder under the output's file name; Flatten then
            // writes the real output from it.
            string buildPath = flat ? Path.Combine(IOHelpers.TempFolder, Path.GetFileName(outputPath)) : outputPath;

            // A failed build returns false before any Progressed event is raised.
            if (!TargetsFactory.Create<IDocStateBuilder>().Build(Report, buildPath))
            {
                return false;
            }

            ProgressHelpers.Advance(ref percentage, 1, 1, progressed);

            var docCtx = TargetsFactory.Create<IDocContext>(buildPath, true, false);
            docCtx.Load();
            try
            {
                // Groups from all sections are flattened into one list, each keeping its index
                // within its section, because template groups are matched by position: a section's
                // second group maps to the template section's second group.
                var groups = Report.Sections.SelectMany(s => s.Groups.Select((g, i) => new { Section = s, Group = g, Index = i })).ToList();
                percentage = 0;
                for (int i = 0; i < groups.Count; i++)
                {
                    // Sections are matched by name with an ordinal, case-sensitive comparison, and
                    // a null name counts as empty.
                    var templateSection = Report.TemplateAnalysis.Sections.OfType<RepeatableSection>()
                        .FirstOrDefault(x => string.Equals(x.Name ?? string.Empty, groups[i].Section.DataSectionName ?? string.Empty));
                    var templateGroup = templateSection?.Groups.ElementAtOrDefault(groups[i].Index);
                    // With no matching template section, or fewer template groups than state
                    // groups, the group is left unfilled but progress still advances.
                    if (templateGroup != null)
                    {
                        FillGroup(docCtx, templateGroup, groups[i].Group);
                    }

                    ProgressHelpers.Advance(ref percentage, i + 1, groups.Count, progressed);
                }

                ProgressHelpers.Advance(ref percentage, 1, 1, progressed);

                // Properties with a blank label are skipped; a null content is written as an empty
                // string.
                foreach (var property in Report.UserProperties.Where(x => !string.IsNullOrWhiteSpace(x.Label)))
                {
                    docCtx.SetDocumentProperty(property.Label, property.Content ?? string.Empty);
                }

                docCtx.RemoveSectionBorders();
                docCtx.FixRedundantPageBreaks();
                docCtx.Commit();
            }
            finally
            {
                // Release runs even when filling or committing throws.
                docCtx.Release();
            }

            if (EngineSettings.IsDemo)
            {
                // Demo marking opens the built file again, after the context has released it.
                MarkAsDemo(buildPath);
            }

            percentage = 0;
            ProgressHelpers.Advance(ref percentage, 1, 1, progressed);

            if (flat)
            {
                ReportProcessing.Flatten(buildPath, outputPath);
                // The temporary build file and its folder are removed once the flattened output is
                // written.
                IOHelpers.DeleteFileAndFolder(buildPath, true);
            }
            else
            {
                if (EngineSettings.RemoveUnusedEntries)
                {
                    // Cleanup applies only to non-flat reports.
                    ReportProcessing.Cleanup(outputPath);
                }

                percentage = 0;
                ProgressHelpers.Advance(ref percentage, 1, 1, progressed);
            }

            // Success is judged by whether the output file exists.
            return File.Exists(outputPath);
        }

        /// <summary>
        /// Fills the first controls still carrying the template group's tags (those of this group's copy)
        /// and gives each a reference tag whose document variable holds the field's new Word ID.
        /// </summary>
        private void FillGroup(IDocContext docCtx, FieldGroup templateGroup, GroupState group)
        {
            // The group number comes from the state's Order, not from the group's position in the
            // list.
            var groupContext = new GroupContext { TemplateGroup = templateGroup, GroupNumber = group.Order }.Fill(group);
            ApplyUnits(groupContext.Proxy as IWithUnits);

            // Image fields first, so the text fields find the new image ids they relate to.
            var fields = templateGroup.GetAllFields().OrderBy(x => x is ImageField ? 0 : 1).ToList();
            foreach (var field in fields)
            {
                // Taking the first match relies on the copies used by earlier groups having been
                // retagged by ChangeRefId below.
                var control = docCtx.GetContentControlsById(field.WordId).FirstOrDefault();
                var fieldContext = FieldContextFactory.Create(field, groupContext);
                // A field with no control or no context is skipped entirely and is not retagged.
                if (control == null || fieldContext == null)
                {
                    continue;
                }

                if (field is ImageField)
                {
                    // The image whose Id equals the field's new unique id is used, and its extract
                    // is preferred over the full file.
                    var image = group.Images.FirstOrDefault(x => x.Id == fieldContext.NewUniqueId);
                    var file = image == null ? null : image.Extract ?? image.Full;
                    if (file != null)
                    {
                        Report.Container.EnsureOnDisk(file);
                        control.FillImage(file.DiskPath, image.PixelWidth, image.PixelHeight, true);
                    }
                }
                else if (field is TextField textField)
                {
                    // The first expression result with a non-empty value wins; if none has one,
                    // the control is filled with empty text.
                    var result = FieldExpression.FindAll(groupContext, fieldContext)
                        .Select(x => new ExpressionResult().Update(textField.IsLabel, x.Levels))
                        .FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                    if (result != null && result.IsHyperlink)
                    {
                        control.FillHyperlink(result.Title, result.Value);
                    }
                    else
                    {
                        control.FillText(result == null ? string.Empty : result.Value);
                    }
                }

                // Image fields never carry a related id, and an empty related id is passed on as
                // null.
                var relatedId = field is ImageField ? null : IdHelpers.FindRelatedObjectUniqueId(fieldContext);
                var newWordId = IdHelpers.CreateNewWordId(field.WordId, fieldContext.NewUniqueId, string.IsNullOrEmpty(relatedId) ? null : relatedId);
                control.ChangeRefId(fieldContext.NewRefId);
                // The document variable named by the new ref id stores the field's new Word id.
                docCtx.SetDocumentVariable(fieldContext.NewRefId, newWordId);
            }
        }

        private void ApplyUnits(IWithUnits proxy)
        {
            if (proxy == null)
            {
                return;
            }

            var template = Report.TemplateAnalysis;
            // The template's unit wins only when PreferTemplateUnits is set and the template
            // defines one; otherwise the engine's unit applies.
            proxy.TemperatureUnitEnum = EngineSettings.PreferTemplateUnits && template.TemperatureUnit.HasValue ? template.TemperatureUnit.Value : EngineSettings.TemperatureUnit;
            proxy.DistanceUnitEnum = EngineSettings.PreferTemplateUnits && template.DistanceUnit.HasValue ? template.DistanceUnit.Value : EngineSettings.DistanceUnit;
        }

        /// <summary>
        /// A report made in demo mode starts with a line saying so.
        /// </summary>
        private static void MarkAsDemo(string path)
        {
            // Opened for writing; the document is saved before disposal closes the package.
            using (var doc = WordprocessingDocument.Open(path, true))
            {
                var body = doc.MainDocumentPart.Document.Body;
                // Prepending makes the bold "DEMO" paragraph the first element of the body.
                body.PrependChild(new Paragraph(new Run(new RunProperties(new Bold()), new Text("DEMO"))));
                doc.MainDocumentPart.Document.Save();
            }
        }
    }
}
