/*
 * Works out the settings for a rapid report run: the template, the output folder, the input files
 * and, optionally, the temperature and distance units. FromCommandLine is the entry point. Two
 * marker arguments send it to the test builders, which fill the settings from local folders and
 * show a message box when something is missing. Otherwise it joins the arguments that make up an
 * inline XML tag, reads the file that tag points to, and takes the template, output and units from
 * the matching Shortcut element. Every argument after the tag is treated as an input file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Reflection;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;

namespace Valvobex.Reporting.Wizard.Helpers
{
    class RapidReportData
    {
        /// <summary>
        /// True only when the settings were read without error and at least one input file was
        /// given; the test builders always set it.
        /// </summary>
        public bool IsRapidReport { get; internal set; }
        public string TemplateName { get; internal set; }
        public string OutputPath { get; internal set; }
        /// <summary>
        /// Input file paths exactly as passed on the command line, or full paths in the test
        /// builders.
        /// </summary>
        public List<string> Files { get; internal set; }
        /// <summary>
        /// Set only when a unit was supplied, so TempUnit and DistUnit keep their default enum
        /// values while this is false.
        /// </summary>
        public bool IsUnitValid { get; internal set; }
        public TemperatureUnit TempUnit { get; internal set; }
        public DistanceUnit DistUnit { get; internal set; }

        /// <summary>
        /// Builds a test run from the default templates folder and the top-level sample .jpg files.
        /// Returns null after showing a message if either folder cannot be found. The sample folder
        /// may contain no images, which leaves Files empty.
        /// </summary>
        public static RapidReportData CreateTest()
        {
            // Set up the temp output folder.
            string outputFolderPath = Path.Combine(IOHelpers.GetAppDataPath(), "RapidReportTemp");
            // Created if missing, so the test has somewhere to write its output.
            if (!Directory.Exists(outputFolderPath))
            {
                Directory.CreateDirectory(outputFolderPath);
            }

            // Set up a template.
            string templatePath = IOHelpers.GetDefaultTemplatesPath();
            if (!Directory.Exists(templatePath))
            {
                MessageBox.Show("RapidReportTest: Default templates folder does not exist (path: " + templatePath + ")");
                return null;
            }

            DirectoryInfo temps = new DirectoryInfo(templatePath);
            FileInfo[] tempTemplates = temps.GetFiles();
            if (tempTemplates.Length == 0)
            {
                MessageBox.Show("RapidReportTest: No templates in the default template folder (path: " + templatePath + ")");
                return null;
            }

            // Find a thermal template
            FileInfo thermalTemplate = tempTemplates.Where(x => x.Name.Contains("Thermal")).Where(x => x.Name.Contains("Photo")).FirstOrDefault();
            if (thermalTemplate == null)
            {
                thermalTemplate = tempTemplates.FirstOrDefault();
            }

            // Set up some files.
            string sampleImagesPath = IOHelpers.GetSampleImagesPath();
            if (sampleImagesPath == null)
            {
                MessageBox.Show("RapidReportTest: No known sample images path exists.");
                return null;
            }

            DirectoryInfo sampleImages = new DirectoryInfo(sampleImagesPath);
            FileInfo[] sampleFiles = sampleImages.GetFiles("*.jpg", SearchOption.TopDirectoryOnly);

            return new RapidReportData
            {
                IsRapidReport = true,
                Files = sampleFiles.Select(x => x.FullName).ToList(),
                TemplateName = thermalTemplate.FullName,
                OutputPath = outputFolderPath,
                IsUnitValid = true,
                DistUnit = DistanceUnit.Meter,
                TempUnit = TemperatureUnit.Celsius
            };

        }


        /// <summary>
        /// Same as CreateTest except that Files holds every file next to the executing assembly, of
        /// any extension, so the run is fed inputs that are not sample images.
        /// </summary>
        public static RapidReportData CreateInvalidTest()
        {
            // Set up the temp output folder.
            string outputFolderPath = Path.Combine(IOHelpers.GetAppDataPath(), "RapidReportTemp");
            if (!Directory.Exists(outputFolderPath))
            {
                Directory.CreateDirectory(outputFolderPath);
            }

            // Set up a template.
            string templatePath = IOHelpers.GetDefaultTemplatesPath();
            if (!Directory.Exists(templatePath))
            {
                MessageBox.Show("RapidReportTest: Default templates folder does not exist (path: " + templatePath + ")");
                return null;
            }

            DirectoryInfo temps = new DirectoryInfo(templatePath);
            FileInfo[] tempTemplates = temps.GetFiles();
            if (tempTemplates.Length == 0)
            {
                MessageBox.Show("RapidReportTest: No templates in the default template folder (path: " + templatePath + ")");
                return null;
            }

            // Find a thermal template
            FileInfo thermalTemplate = tempTemplates.Where(x => x.Name.Contains("Thermal")).Where(x => x.Name.Contains("Photo")).FirstOrDefault();
            if (thermalTemplate == null)
            {
                thermalTemplate = tempTemplates.FirstOrDefault();
            }

            // Set up some *invalid* files.
            string path = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(path);
            string decodedPath = Uri.UnescapeDataString(uri.Path);
            string directory = Path.GetDirectoryName(decodedPath);
            DirectoryInfo invalidFiles = new DirectoryInfo(directory);
            FileInfo[] invalidImages = invalidFiles.GetFiles("*.*", SearchOption.TopDirectoryOnly);

            return new RapidReportData
            {
                IsRapidReport = true,
                Files = invalidImages.Select(x => x.FullName).ToList(),
                TemplateName = thermalTemplate.FullName,
                OutputPath = outputFolderPath,
                IsUnitValid = true,
                DistUnit = DistanceUnit.Meter,
                TempUnit = TemperatureUnit.Celsius
            };

        }


        /// <summary>
        /// The marker checks run first and match anywhere inside any argument. Otherwise at least
        /// three arguments are needed, and any failure while reading the XML yields IsRapidReport
        /// false rather than an exception.
        /// </summary>
        internal static RapidReportData FromCommandLine(string[] args)
        {
            if (args.Any(x => x.Contains("TestRapidReport")))
            {
                return CreateTest();
            }
            else if (args.Any(x => x.Contains("TestInvalidRapidReport")))
            {
                return CreateInvalidTest();
            }

            // Fewer than three arguments cannot hold a switch, a tag and a file, so the run is
            // treated as not being a rapid report.
            if (args.Length < 3 /* @"Wizard.exe /RapidReport <..." */)
            {
                return new RapidReportData() { IsRapidReport = false };
            }

            RapidReportData data = new RapidReportData { TemplateName = string.Empty };
            bool startXml = true;
            bool betweenXml = false;
            bool isRapidReport = false;

            data.Files = new List<string>();

            string xml = string.Empty;

            // Works as a small state machine. Arguments before the first one containing "<" are
            // skipped, the tag is joined until an argument containing "/>", and everything after
            // it goes into Files. For example, {"/RapidReport", "<Shortcut", "Path=#set.xml#",
            // "Name=#A#", "/>", "a.jpg"} gives xml "<Shortcut Path=#set.xml# Name=#A# /> " and
            // Files ["a.jpg"].
            foreach (string arg in args)
            {
                if (startXml)
                {
                    if (arg.Contains("<"))
                    {
                        xml = arg + " ";
                        startXml = false;

                        // A tag that opens and closes in one argument is complete at once;
                        // otherwise the following arguments are appended to it.
                        if (!arg.Contains("/>"))
                        {
                            betweenXml = true;
                        }
                        else
                        {
                            isRapidReport = true;
                        }
                    }
                }
                else if (betweenXml)
                {
                    xml += arg + " ";

                    if (arg.Contains("/>"))
                    {
                        betweenXml = false;
                        isRapidReport = true;
                    }
                }
                else
                {
                    data.Files.Add(arg);
                }
            }

            // When no argument contained "<", or no argument closed the tag with "/>", this stays
            // false and the XML is never parsed.
            if (isRapidReport)
            {
                try
                {
                    // Quotes are passed as '#' on the command line, so every '#' is turned back
                    // into '"' before parsing, including any that belong to the values themselves.
                    xml = xml.Replace('#', '"'); // change holding character into quote character.
                    XElement element = XElement.Parse(xml);
                    string fileSetPath = element.Attribute("Path").Value;
                    string name = element.Attribute("Name").Value;

                    FileInfo info = new FileInfo(fileSetPath);
                    // XmlResolver is null, so external resources referenced by the file are not
                    // fetched. The Read call advances the reader onto the first node before the
                    // element is loaded.
                    XmlReader reader = new XmlTextReader(info.ToString()) { XmlResolver = null };
                    reader.Read();
                    XElement doc = XElement.Load(reader, LoadOptions.PreserveWhitespace);

                    XElement shortcut = GetShortcut(doc, name);

                    // If GetShortcut found no match, its new element has no PathTemplate
                    // attribute. The null attribute then makes .Value throw, and the catch below
                    // turns that into a non-rapid run.
                    data.TemplateName = shortcut.Attribute("PathTemplate").Value;
                    data.OutputPath = shortcut.Attribute("OutputPathDocX").Value;

                    XAttribute tempUnit = shortcut.Attribute("TempUnit");
                    // Units are optional, but once TempUnit is present DistUnit must be present
                    // too and both must be valid enum names. Otherwise the parse throws after
                    // IsUnitValid has already been set to true.
                    if (tempUnit != null)
                    {
                        data.IsUnitValid = true;
                        data.TempUnit = (TemperatureUnit)Enum.Parse(typeof(TemperatureUnit), tempUnit.Value);
                        data.DistUnit = (DistanceUnit)Enum.Parse(typeof(DistanceUnit), shortcut.Attribute("DistUnit").Value);
                    }

                    reader.Close();
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                    isRapidReport = false;
                }
            }

            // A valid shortcut with no input files still counts as not being a rapid report.
            data.IsRapidReport = isRapidReport && data.Files.Count > 0;

            return data;
        }

        /// <summary>
        /// Returns the first Shortcut element, at any depth, whose Name equals name (the comparison
        /// is case-sensitive). When there is none, it returns a new, unattached Shortcut that
        /// carries only that Name.
        /// </summary>
        private static XElement GetShortcut(XContainer parent, string name)
        {
            foreach (XElement element in parent.Descendants("Shortcut").Where(xElement => xElement.Attribute("Name").Value == name))
            {
                return element;
            }

            XElement shortcut = new XElement("Shortcut");
            shortcut.SetAttributeValue("Name", name);

            return shortcut;
        }
    }
}
