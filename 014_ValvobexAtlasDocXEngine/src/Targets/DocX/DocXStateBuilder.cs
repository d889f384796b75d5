/*
 * Builds a Word document by copying slices of a template in an order set by a report state.
 * CreateSectionRanges walks the template analysis sections, skips disabled ones and finds each
 * section's element range. It also flags a repeatable section that sits last in the list as
 * possibly needing a page break. Build copies the template to a temporary file and may insert page
 * breaks into that copy, recomputing the ranges if it did. It then queues a starting slice, one
 * slice per report data section and an ending slice, merges them with Open XML PowerTools into the
 * output path and deletes the copy. Failures are logged and reported by returning false.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using OpenXmlPowerTools;
using Valvobex.Atlas.DocXEngine.Io;


namespace Valvobex.Atlas.DocXEngine.Targets.DocX
{
    /// <summary>
    /// Docs for Open XML PowerTools: https://github.com/OfficeDev/Open-Xml-PowerTools/blob/master/Documentation/SourceCode.md#combining-multiple-word-documents
    /// </summary>
    public class DocXStateBuilder : IDocStateBuilder
    {
        /// <summary>
        /// Loops through the Report sections and finds the corresponding OpenXml ranges
        /// </summary>
        /// <param name="templateFilePath"></param>
        /// <returns></returns>
        List<StateSectionRangeHelper> CreateSectionRanges(ReportState report, string templateFilePath = null)
        {
            var sectionRanges = new List<StateSectionRangeHelper>();

            for (int i = 0; i < report.TemplateAnalysis.Sections.Count; i++)
            {
                var section = report.TemplateAnalysis.Sections[i];

                // A disabled section gets no range and is only logged; a repeatable one is logged
                // with its name.
                if (!section.IsEnabled)
                {
                    var rs = section as RepeatableSection;

                    if (rs == null)
                    {
                        Log.Message($"{section.SectionType} is disabled!");
                    }
                    else
                    {
                        Log.Message($"{section.SectionType} {rs.Name} is disabled!");
                    }

                    continue;
                }

                // Only repeatable sections carry a name; every other type uses the empty string.
                string name = section.SectionType == DefinedSections.Repeatable ?
                    ((RepeatableSection)section).Name : string.Empty;

                // Build's first call passes no path; after page breaks are inserted, it passes the
                // temporary copy so ranges come from the edited file.
                var range = DocXSectionElementsRange.Find(report.TemplateAnalysis, section.SectionType, name, templateFilePath);

                if (range == null)
                {
                    // A section whose range cannot be found is logged and left out instead of
                    // failing the build.
                    Log.Message($"Could not find section range with type: {section.SectionType}, name: {name}");
                    continue;
                }

                var sr = new StateSectionRangeHelper()
                {
                    Name = name,
                    Range = range,
                    Type = section.SectionType,
                };

                // Only the section at the last index can be flagged. With Starting, Repeatable,
                // Repeatable (count 3), only i == 2 qualifies; if Ending is last, nothing is
                // flagged.
                if (section.SectionType == DefinedSections.Repeatable
                    && i == report.TemplateAnalysis.Sections.Count - 1)
                {
                    sr.MayNeedPageBreak = true;
                }

                sectionRanges.Add(sr);
            }

            return sectionRanges;
        }

        /// <summary>
        /// Copies sections from the template to the output based on the states of the report
        /// </summary>
        /// <param name="report"></param>
        /// <param name="outputPath"></param>
        /// <returns></returns>
        public bool Build(ReportState report, string outputPath)
        {
            // Declared outside the first try so the directory and cleanup blocks below can use
            // them.
            string directoryPath = null;
            string templateTempCopyPath = null;

            // List order becomes output order: starting, then the repeats, then ending.
            var documents = new List<Source>();

            try
            {
                // check if file path is empty
                if (string.IsNullOrWhiteSpace(outputPath))
                {
                    Log.Message("Output path is empty!");
                    return false;
                }

                // get the open xml ranges of each present section
                var sectionRanges = CreateSectionRanges(report);

                // just a failsafe
                if (sectionRanges.Count == 0)
                {
                    Log.Message("No section ranges found in the template!");
                    return false;
                }

                // start by making a temporary copy of the template (in its own directory)
                // this is done because OpenXmlPowerTools has caching errors
                templateTempCopyPath = report.TemplateAnalysis.CreateTempCopy();

                // Tracks edits to the copy so ranges are recomputed only when the copy changed.
                bool madePageBreakModifications = false;

                // add a page break to the end of last repeatable section if needed
                if (sectionRanges.Any(x => x.MayNeedPageBreak))
                {
                    // Opened for writing; all edits land in the temporary copy, never in the
                    // template file.
                    using (var doc = WordprocessingDocument.Open(templateTempCopyPath, true))
                    {
                        foreach (var mayNeedBreak in sectionRanges.Where(x => x.MayNeedPageBreak))
                        {
                            // The range is looked up again in the opened package so its borders
                            // are elements of this document and can be edited.
                            var range = DocXSectionElementsRange.Find(doc, mayNeedBreak.Type, mayNeedBreak.Name);

                            if (range != null)
                            {
                                // check whether the section already contains a page break
                                bool hasBreak = range.StartBorder.FindElementsAfter<OpenXmlElement>(range.EndBorder).Where(x => x is Break).Select(x => (Break)x).Where(x => x != null && x.Type != null && x.Type == BreakValues.Page).Any();

                                // Only a Break whose Type is Page counts, so a section holding
                                // just line breaks still gets a new page break.
                                if (!hasBreak)
                                {
                                    // always try to add a page break to the last repeatable after the section end
                                    var paraAfter = range.EndBorder.Ancestors<Paragraph>().FirstOrDefault();

                                    // If the end border has no enclosing paragraph, nothing is
                                    // inserted, yet the flag below is still set and ranges are
                                    // recomputed.
                                    if (paraAfter != null)
                                    {
                                        // The new paragraph holding a page break goes directly
                                        // ahead of the paragraph that contains the end border.
                                        paraAfter.InsertBeforeSelf(new Paragraph(new Run(new Break()
                                        {
                                            Type = BreakValues.Page
                                        })));
                                    }

                                    madePageBreakModifications = true;
                                }
                            }
                        }

                        // Saving before the using block disposes the package persists the edit, so
                        // the WmlDocument loaded below reads it.
                        doc.MainDocumentPart.Document.Save();
                    }
                }


                // just to handle relationships that might have also been modified
                if (madePageBreakModifications)
                {
                    // An inserted paragraph shifts the positions of later body elements by one, so
                    // the old Start and Count would slice the wrong elements.
                    sectionRanges = CreateSectionRanges(report, templateTempCopyPath);
                }



                // hanlde the sections
                var wmlDoc = new WmlDocument(templateTempCopyPath);

                // handle starting
                var start = sectionRanges.Where(x => x.Type == DefinedSections.Starting).FirstOrDefault();

                if (start != null)
                {
                    // The false argument is PowerTools' keepSections, so section properties from
                    // this slice are not kept.
                    documents.Add(new Source(wmlDoc, start.Range.Start, start.Range.Count, false));
                }

                // handle middles
                var repeats = sectionRanges.Where(x => x.Type == DefinedSections.Repeatable).ToList();

                // Each report section adds one source, so one repeatable range can appear many
                // times. Three data sections named A add range A three times in order.
                foreach (var reportSection in report.Sections)
                {
                    StateSectionRangeHelper repeat;

                    if (!string.IsNullOrWhiteSpace(reportSection.DataSectionName))
                    {
                        // Named data uses the first repeatable with exactly that name.
                        repeat = repeats.Where(x => x.Name == reportSection.DataSectionName).FirstOrDefault();
                    }
                    else
                    {
                        // Unnamed data uses the first repeatable whose name is blank.
                        repeat = repeats.Where(x => string.IsNullOrWhiteSpace(x.Name)).FirstOrDefault();
                    }

                    if (repeat == null)
                    {
                        // Data with no matching repeatable is recorded as an anomaly and skipped,
                        // and the build goes on.
                        TemplateAnalysis.LogAnomaly($"Null section range for data with name: {(string.IsNullOrWhiteSpace(reportSection.DataSectionName) ? "(default)" : reportSection.DataSectionName)}");
                        continue;
                    }

                    documents.Add(new Source(wmlDoc, repeat.Range.Start, repeat.Range.Count, false));
                }

                // hanlde ending
                var end = sectionRanges.Where(x => x.Type == DefinedSections.Ending).FirstOrDefault();

                if (end != null)
                {
                    documents.Add(new Source(wmlDoc, end.Range.Start, end.Range.Count, false));
                }

                // Computed inside the try so that an invalid output path is caught and logged
                // here.
                directoryPath = Path.GetDirectoryName(outputPath);
            }
            catch (Exception e)
            {
                Log.Exception(e);
                return false;
            }


            // create the actual directory
            try
            {
                // An empty directory part means the output is a bare file name and there is
                // nothing to create.
                if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);

                // A failed create is tolerated if the directory exists anyway; otherwise the
                // temporary file is deleted before returning false.
                if (!Directory.Exists(directoryPath))
                {
                    Log.Message($"Failed to create directory: {directoryPath}");

                    File.Delete(templateTempCopyPath);

                    return false;
                }
            }
            try
            {
                // Concatenates the queued sources in list order and writes the result to
                // outputPath.
                DocumentBuilder.BuildDocument(documents, outputPath);

                // The copy and its folder are removed only after a successful build.
                IOHelpers.DeleteFileAndFolder(templateTempCopyPath, true);

                return true;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }

            // Reached only when building the document threw an exception.
            return false;
        }
    }

    /// <summary>
    /// Ephemeral class used just to map a state to openxml range
    /// </summary>
    class StateSectionRangeHelper
    {
        /// <summary>
        /// The repeatable section's name, or empty for the other section types.
        /// </summary>
        public string Name { get; set; }
        public DefinedSections Type { get; set; }
        public DocXSectionElementsRange Range { get; set; }
        /// <summary>
        /// Set only for a repeatable section at the last index of the template's section list.
        /// </summary>
        public bool MayNeedPageBreak { get; set; }
    }
}
