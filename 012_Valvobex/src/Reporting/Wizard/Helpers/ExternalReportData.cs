/*
 * Turns a key=value data file, named by the third command-line argument, into an external report
 * request. FromCommandLine reads the file line by line, fills the paths, image lists and units,
 * deletes the file, and then sets IsExternalReport and IsUnitValid from flags that record which
 * keys were accepted. After reading, it only logs problems with the template, output and images,
 * and those checks do not change the returned flags. Every early return gives an instance with
 * IsExternalReport false.
 */
namespace Valvobex.Reporting.Wizard.Helpers
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Valvobex.Atlas.DocXEngine.Helpers;
    using Valvobex.Atlas.DocXEngine.Maintenance;
    using Valvobex.Atlas.Image;

    /// <summary>
    /// External report data.
    /// </summary>
    public class ExternalReportData
    {
        /// <summary>
        /// Gets a value indicating whether this is an external report request.
        /// </summary>
        public bool IsExternalReport { get; internal set; }

        /// <summary>
        /// Gets the path to a report template file.
        /// </summary>
        public string TemplateFilePath { get; internal set; }

        /// <summary>
        /// Gets the path to the report output file.
        /// </summary>
        public string ReportOutputPath { get; internal set; }

        /// <summary>
        /// Gets a collection of image files to process.
        /// </summary>
        public List<string> ImageFiles { get; internal set; }

        /// <summary>
        /// Gets a collection of group image file processing.
        /// </summary>
        public List<FileGroupExternal> GroupImageFiles { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the temperature and distance units are given and valid.
        /// </summary>
        public bool IsUnitValid { get; internal set; }

        /// <summary>
        /// Gets the temperature unit.
        /// </summary>
        public TemperatureUnit TempUnit { get; internal set; }

        /// <summary>
        /// Gets the distance unit.
        /// </summary>
        public DistanceUnit DistUnit { get; internal set; }

        /// <summary>
        /// Creates an instance from a command line.
        /// </summary>
        /// <returns>An instance.</returns>
        public static ExternalReportData FromCommandLine()
        {
            // GetCommandLineArgs puts the executable at index 0, so the data file path is the
            // second user argument at index 2; with fewer than three entries there is no data file
            // to read.
            var args = System.Environment.GetCommandLineArgs();
            if (args.Length < 3)
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): Less than 3 command line parameters.", null);
                return new ExternalReportData() { IsExternalReport = false };
            }

            string tempPath = args[2];

            // A missing data file is treated like no request: the returned instance has
            // IsExternalReport false and its ImageFiles and GroupImageFiles stay null.
            if (!File.Exists(tempPath))
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): Data file does not exist (path: " + tempPath + ")", null);
                return new ExternalReportData() { IsExternalReport = false };
            }

            var er = new ExternalReportData();

            try
            {
                // The lists are created first inside the try, so the checks after the catch can
                // read ImageFiles.Count even when reading the file throws.
                er.ImageFiles = new List<string>();
                er.GroupImageFiles = new List<FileGroupExternal>();

                // Each flag records that a key was accepted; imagesOk is shared by ImageFile and
                // GroupImages, so one existing image from either is enough, while unitsConverted
                // is set only by TempUnit and unitsOk only by DistUnit.
                bool templateOk = false;
                bool outputOk = false;
                bool imagesOk = false;
                bool unitsConverted = false;
                bool unitsOk = false;

                using (StreamReader rd = new StreamReader(tempPath))
                {
                    // Keys may come in any order and may repeat: a repeated path or unit key
                    // overwrites the earlier value, while ImageFile and GroupImages entries
                    // accumulate; lines without '=' and unknown keys are skipped.
                    while (!rd.EndOfStream)
                    {
                        string line;
                        string[] lineData;
                        string value;

                        line = rd.ReadLine();

                        if (line != null)
                        {
                            // Only the first and last '=' segments are used, so for
                            // 'ReportOutputPath = C:\out=1.docx' the key is 'ReportOutputPath' and
                            // the value is '1.docx'; the segment between them is dropped.
                            lineData = line.Split('=');
                            if (lineData.Length >= 2)
                            {
                                switch (lineData.First().Trim())
                                {
                                    case "TemplateFilePath":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        value = value.Trim();
                                        // The template path is stored without checking that the
                                        // file exists; that check is only logged after reading.
                                        er.TemplateFilePath = value;
                                        templateOk = true;
                                        break;
                                    case "ReportOutputPath":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        value = value.Trim();
                                        er.ReportOutputPath = value;
                                        outputOk = true;
                                        break;
                                    case "ImageFile":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        value = value.Trim();
                                        // A listed image that does not exist is skipped through
                                        // continue, which goes on to the next line of the file and
                                        // leaves imagesOk unchanged.
                                        if (!File.Exists(value))
                                        {
                                            continue;
                                        }

                                        er.ImageFiles.Add(value);
                                        imagesOk = true;
                                        break;
                                    case "TempUnit":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        value = value.Trim();
                                        // Enum.TryParse with this overload is case-sensitive, so
                                        // the text must match a TemperatureUnit member name as
                                        // written or be a numeric value; a failed parse logs a
                                        // warning and leaves TempUnit at its default.
                                        if (System.Enum.TryParse(value, out TemperatureUnit tempUnit))
                                        {
                                            unitsConverted = true;
                                            er.TempUnit = tempUnit;
                                        }
                                        else
                                        {
                                            Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): Warning: Failed to parse temperature unit (text: " + value + ")", null);
                                        }

                                        break;
                                    case "DistUnit":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        value = value.Trim();
                                        // Same rule as the temperature unit; a failed parse leaves
                                        // DistUnit as it was, and unitsOk stays false unless an
                                        // earlier DistUnit line parsed.
                                        if (System.Enum.TryParse(value, out DistanceUnit distUnit))
                                        {
                                            unitsOk = true;
                                            er.DistUnit = distUnit;
                                        }
                                        else
                                        {
                                            Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): Warning: Failed to parse distance unit (text: " + value + ")", null);
                                        }

                                        break;

                                    case "GroupImages":
                                        value = lineData.LastOrDefault();
                                        if (value == null)
                                        {
                                            continue;
                                        }

                                        // A GroupImages value lists several files separated by
                                        // '|'; each piece is trimmed and kept only if the file
                                        // exists, so 'a.jpg | missing.jpg' gives a group holding
                                        // just a.jpg.
                                        FileGroupExternal g = new FileGroupExternal();
                                        var splits = value.Split('|');
                                        foreach (var split in splits)
                                        {
                                            var txt = split.Trim();
                                            if (File.Exists(txt))
                                            {
                                                g.Files.Add(txt);
                                            }
                                        }

                                        // A group with no existing files is dropped and does not
                                        // count toward imagesOk.
                                        if (g.Files.Count > 0)
                                        {
                                            er.GroupImageFiles.Add(g);
                                            imagesOk = true;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }

                // The data file is deleted only after the whole file was read; if reading throws,
                // control jumps to the catch, the file stays on disk and both result flags keep
                // their default false.
                if (File.Exists(tempPath))
                {
                    // Abandon the external report request to prevent multiple executions
                    File.Delete(tempPath);
                }

                // A request needs a template path, an output path and at least one existing image;
                // the units are judged separately, so a request can be external while IsUnitValid
                // is false.
                er.IsExternalReport = (templateOk && outputOk && imagesOk);
                er.IsUnitValid = (unitsConverted && unitsOk);
            }
            catch (System.Exception e)
            {
                Log.Exception(e, "ExternalReportData.FromCommandLine");
            }

            // These checks only log; they also run after an exception and do not change
            // IsExternalReport, so a request whose template file is missing is still returned as
            // external.
            if (string.IsNullOrWhiteSpace(er.TemplateFilePath))
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): ERROR: Empty template file path.", null);
            }
            else if (!File.Exists(er.TemplateFilePath))
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): ERROR: Template file path does not exist (path: " + er.TemplateFilePath + ")", null);
            }

            if (string.IsNullOrWhiteSpace(er.ReportOutputPath))
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): ERROR: Empty report output path.", null);
            }
            else if (File.Exists(er.ReportOutputPath))
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): Warning: Report output file already exists and will be overwritten.", null);
            }

            // Only ImageFile entries are counted here, so a request whose images all come through
            // GroupImages still logs this message.
            if (er.ImageFiles.Count == 0)
            {
                Log.Message(typeof(ExternalReportData).Name + ": FromCommandLine(): ERROR: No image files to process.", null);
            }

            return er;
        }
    }
}
