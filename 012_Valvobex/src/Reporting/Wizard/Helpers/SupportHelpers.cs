/*
 * Builds a zip support package in a Support folder under the user's documents, then opens that
 * folder. CreateSupportPackage fills one System.IO.Packaging package in a fixed order. It adds a
 * generated system info text, three settings files, then up to 25 log files per product from
 * folders under the common application data folder. Text and files both pass through AddStream,
 * which turns each name into a part URI under PackageRootPath. Missing or locked files are
 * skipped, and a message goes to the shared supportLog list, which is cleared at the start of each
 * package.
 */
using System;
using System.Text;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Reflection;
using System.Management;
using System.Diagnostics;
using System.Linq;
using System.IO;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.Image;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using System.Windows;

namespace Valvobex.Reporting.Wizard.Helpers
{
    public static class SupportHelpers
    {
        /// <summary>
        /// Holds skip messages for the current package run; being static, it is shared by every
        /// call, and CreateSupportPackage clears it before filling a new package.
        /// </summary>
        private static List<string> supportLog = new List<string>();
        /// <summary>
        /// CreatePartUri puts this root in front of every part name; since the field is not
        /// readonly, changing it moves all parts of later packages.
        /// </summary>
        internal static string PackageRootPath = "/VALVOBEX/";

        public static void CreateSupportPackage()
        {
            var myDocumentsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var supportFolderName = Path.Combine(myDocumentsFolderPath, IOHelpers.ValvobexSystemsStr, "Support");

            if (!Directory.Exists(supportFolderName))
                Directory.CreateDirectory(supportFolderName);

            // The zip is named from the current time via ToSearchFormat; FileMode.Create below
            // replaces an existing file of that name rather than failing.
            string zipFile = Path.Combine(supportFolderName, DateTime.Now.ToSearchFormat() + ".zip");

            // Cleared before anything is added so messages from a previous run do not mix with
            // this one.
            SupportLogClear();

            // Disposing the package at the end of the using block writes and closes the zip, which
            // happens before the folder is opened below.
            using (Package package = Package.Open(zipFile, FileMode.Create, FileAccess.ReadWrite))
            {
                // MACHINE-INDEPENDENT

                // 1. add system parameters
                AddText(package, CreateSystemInfoFile(), "system info.txt");

                // 2. add user template settings
                AddFile(package, TemplateSettings.TemplateSettingsFilePath);

                // 3. add user wizard settings
                AddFile(package, StateWizardViewModel.WizardSettingsFilePath);

                // 4. add user addin settings
                string settingsPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        IOHelpers.ValvobexSystemsStr, IOHelpers.ValvobexWordAddInStr, "AddInSettings.json");
                // As with the two settings files above, a missing file here is only noted in the
                // support log, not treated as an error.
                AddFile(package, settingsPath);

                // MACHINE-DEPENDENT

                // 5. package all relevant log files
                // the last 25 log files of each product
                PackageLogs(package);
            }

            // Hands the folder path to the shell so the user sees the new zip; this runs only
            // after the package is closed.
            Process.Start(supportFolderName);
        }

        /// <summary>
        /// For each product, copies files from the folder given by GetLogsFolder into a
        /// "&lt;product&gt; Logs" sub folder of the package; a missing or empty folder is noted and
        /// the loop moves on to the next product.
        /// </summary>
        private static void PackageLogs(Package package)
        {
            string[] products = { IOHelpers.ValvobexWordAddInStr, IOHelpers.ValvobexReportStudioStr, "VALVOBEX DocX Reporting" };

            foreach (var product in products)
            {
                var folder = GetLogsFolder(product);
                if (!Directory.Exists(folder))
                {
                    SupportLogAddMessage("Log folder for '" + product + "' does not exist");
                    continue;
                }

                var logFiles = Directory.GetFiles(folder);
                if (logFiles.Length == 0)
                {
                    SupportLogAddMessage("No log files for '" + product + "'");
                    continue;
                }

                var subFolder = product + " Logs";

                // Sorting is on the full path string, so the 25 kept are the highest by name and
                // are the newest only if file names sort by time; with fewer than 25 files all are
                // taken.
                foreach (var logFile in logFiles.OrderByDescending(x => x).Take(25))
                    AddFile(package, logFile, subFolder);
            }
        }


        private static void SupportLogClear()
        {
            supportLog.Clear();
        }

        private static void SupportLogAddMessage(string message)
        {
            supportLog.Add(message);
        }

        // text

        private static void AddText(Package package, string content, string fileName)
        {
            // Encodes the content as UTF-8 into memory, then rewinds so the CopyTo in AddStream
            // reads from the start; without the Seek the part would be empty.
            using (var ms = new MemoryStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                ms.Write(bytes, 0, bytes.Length);
                ms.Seek(0, SeekOrigin.Begin);
                AddStream(package, ms, fileName);
            }
        }

        /// <summary>
        /// Creates one part per call and copies the source from its current position to its end;
        /// the caller keeps ownership of the source stream and disposes it.
        /// </summary>
        private static void AddStream(Package package, Stream stream, string fileName)
        {
            // Spaces become underscores and backslashes from the sub folder join become slashes,
            // e.g. "X Logs\a.log" -> "/VALVOBEX/X_Logs/a.log".
            Uri partUri = CreatePartUri(fileName.Replace(' ', '_').Replace('\\', '/'));
            PackagePart part = package.CreatePart(partUri, "text/text");
            using (Stream dest = part.GetStream())
            {
                stream.CopyTo(dest);
            }
        }

        /// <summary>
        /// Copies one file from disk into the package, optionally under subFolder; a file that is
        /// missing or that IOHelpers.IsFileLocked reports as locked is skipped with a log message
        /// and the package goes on without it.
        /// </summary>
        private static void AddFile(Package package, string sourcePath, string subFolder = null)
        {
            // check if file exists
            if (!File.Exists(sourcePath))
            {
                SupportLogAddMessage("Failed to add file: " + sourcePath + " to support package (doesn't exist)");
                return;
            }

            if (IOHelpers.IsFileLocked(sourcePath, true))
            {
                SupportLogAddMessage("Failed to add file: " + sourcePath + " to support package (is locked)");
                return;
            }

            // Creating parts with the same URI over and over results in empty output streams,
            // so an optional sub folder keeps every path unique.
            var fileName = Path.GetFileName(sourcePath);
            // Without a sub folder only the bare file name is kept, e.g. the addin settings become
            // "/VALVOBEX/AddInSettings.json".
            if (subFolder != null)
                fileName = subFolder + @"\" + fileName;

            // copy the file
            using (var file = File.OpenRead(sourcePath))
            {
                AddStream(package, file, fileName);
            }
        }

        /// <summary>
        /// Roots a part name at PackageRootPath, e.g. "system_info.txt" -&gt;
        /// "/VALVOBEX/system_info.txt".
        /// </summary>
        public static Uri CreatePartUri(string partFileName)
        {
            // UriKind.Relative is used because part URIs are relative to the package root.
            return new Uri(PackageRootPath + partFileName, UriKind.Relative);
        }

        /// <summary>
        /// Builds the text stored as "system info.txt", one "label: value" line per fact; the
        /// lookups for Windows caption, Word and SDK fall back to placeholders containing "?" when
        /// they find nothing.
        /// </summary>
        public static string CreateSystemInfoFile()
        {
            var sb = new StringBuilder();

            var frsVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            sb.AppendLine("Report Studio version: " + VersionHelpers.GetSoftwareVersion());

            bool is64Bit = Environment.Is64BitOperatingSystem;
            bool is64BitProcess = Environment.Is64BitProcess;
            sb.AppendLine("Running as " + (is64BitProcess ? "64 bit" : "32 bit") + " process");

            // WMI first, the registry as a fallback
            string carption = "Windows ?";
            // Takes the Caption of the first Win32_OperatingSystem object; if WMI returns none the
            // placeholder stays, and if the query throws, the registry-based WindowsFriendlyName
            // is used instead, which can be an empty string.
            try
            {
                var wmiSearcher = new ManagementObjectSearcher(String.Format("SELECT Caption FROM Win32_OperatingSystem"));

                var captionValue = (from ManagementObject objMO in wmiSearcher.Get()
                           select objMO.GetPropertyValue("Caption")).FirstOrDefault();
                if (captionValue != null)
                    carption = captionValue.ToString();
            }
            catch
            {
                carption = WindowsFriendlyName();
            }

            // This bitness is the operating system's, while the earlier line gives the process's;
            // a 32 bit process on a 64 bit OS shows both.
            sb.AppendLine("Windows version: " + carption + " " + (is64Bit ? "64 bit" : "32 bit"));
            // Installed, current UI and current cultures are listed apart because each can differ,
            // e.g. "en-US (English (United States))".
            sb.AppendLine("Windows language: " + System.Globalization.CultureInfo.InstalledUICulture.Name + " (" + System.Globalization.CultureInfo.InstalledUICulture.EnglishName + ")");
            sb.AppendLine("Current UI culture: " + System.Globalization.CultureInfo.CurrentUICulture.Name + " (" + System.Globalization.CultureInfo.CurrentUICulture.EnglishName + ")");
            sb.AppendLine("Current culture: " + System.Globalization.CultureInfo.CurrentCulture.Name + " (" + System.Globalization.CultureInfo.CurrentCulture.EnglishName + ")");

            // A null Word path becomes "?", which fails File.Exists, so the version stays "Word
            // ?".
            var wordFileLocation = FileHelpers.FindMsWordPath() ?? "?";
            var wordVersion = "Word ?";
            if (!string.IsNullOrWhiteSpace(wordFileLocation) && File.Exists(wordFileLocation))
            {
                var wordProductVersion = FileVersionInfo.GetVersionInfo(wordFileLocation);
                wordVersion = wordProductVersion.ProductVersion;
            }
            sb.AppendLine("MS Word location: " + wordFileLocation);
            sb.AppendLine("MS Word version: " + wordVersion);

            // The SDK version is the file version of the assembly holding ThermalImage; any
            // exception is swallowed and leaves "?".
            var sdkVersion = "?";
            try
            {
                var sdkLocation = typeof(ThermalImage).Assembly.Location;
                if (File.Exists(sdkLocation))
                    sdkVersion = FileVersionInfo.GetVersionInfo(sdkLocation).FileVersion;
            }
            catch { }

            sb.AppendLine("VALVOBEX Atlas SDK version: " + sdkVersion);

            return sb.ToString();
        }

        /// <summary>
        /// Example: product P maps to
        /// &lt;CommonApplicationData&gt;\&lt;ValvobexSystemsStr&gt;\P\Logs; the folder is only
        /// computed here, not created.
        /// </summary>
        public static string GetLogsFolder(string product)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), IOHelpers.ValvobexSystemsStr, product, "Logs");
        }

        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE; a missing key or any exception, including
        /// a non-string value failing the cast, yields an empty string, while GetValue gives null
        /// for a missing value under an existing key.
        /// </summary>
        private static string HKLM_GetString(string path, string key)
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                if (rk == null) return "";
                return (string)rk.GetValue(key);
            }
            catch { return ""; }
        }

        /// <summary>
        /// Joins ProductName and CSDVersion, adding "Microsoft " when the name lacks it: "Windows
        /// X" with "Service Pack 1" gives "Microsoft Windows X Service Pack 1"; an empty
        /// ProductName gives an empty string.
        /// </summary>
        public static string WindowsFriendlyName()
        {
            string productName = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            string csdVersion = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            if (productName != "")
            {
                return (productName.StartsWith("Microsoft") ? "" : "Microsoft ") + productName +
                            (csdVersion != "" ? " " + csdVersion : "");
            }
            return "";
        }
    }
}
