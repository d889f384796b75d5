using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Reporting.Common.Helpers
{
    /// <summary>
    /// Localized text by key.
    /// </summary>
    public static class LT
    {
        public static string T(string key)
        {
            return LocText.GetString(key);
        }
    }

    public static class LocalizationProvider
    {
        private static readonly Regex Placeholder = new Regex(@"\{LT:\s*([^}\s]+)\s*\}");

        public static string GetText(string key)
        {
            return LocText.GetString(key);
        }

        /// <summary>
        /// Replaces every "{LT: key}" in the text with the key's localized text.
        /// </summary>
        public static string Localize(string text)
        {
            return text == null ? null : Placeholder.Replace(text, m => GetText(m.Groups[1].Value));
        }
    }

    /// <summary>
    /// The resources (images, default templates) of the UI assembly the host names.
    /// </summary>
    public static class ResourcesProvider
    {
        private static ResourceManager manager;
        private static Assembly assembly;

        public static Assembly Assembly
        {
            get { return assembly; }
            set
            {
                assembly = value;
                manager = null;
            }
        }

        /// <summary>
        /// The assembly's "&lt;AssemblyName&gt;.Resources" resources.
        /// </summary>
        public static ResourceManager GetManager()
        {
            if (manager == null && Assembly != null)
            {
                manager = new ResourceManager(Assembly.GetName().Name + ".Resources", Assembly);
            }

            return manager;
        }

        /// <summary>
        /// The named image resource (PNG bytes or a bitmap), or null.
        /// </summary>
        public static ImageSource GetBitmap(string name)
        {
            var resource = GetManager()?.GetObject(name);
            var bytes = resource as byte[];
            if (bytes == null && resource is System.Drawing.Image image)
            {
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    bytes = ms.ToArray();
                }
            }

            if (bytes == null)
            {
                return null;
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(bytes);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }

    public static class FileHelpers
    {
        /// <summary>
        /// One group for each thermal image, numbered after the report's last group. When
        /// autoAddVisualsToThermals, a visual image that follows a thermal one goes into that thermal
        /// image's group; any other visual image gets a group of its own.
        /// </summary>
        public static List<FileGroup> CreateImageGroups(ReportState report, List<string> files, bool autoAddVisualsToThermals)
        {
            var groups = new List<FileGroup>();
            var order = report.Sections.SelectMany(x => x.Groups).Select(x => x.Order).DefaultIfEmpty(0).Max();
            FileGroup open = null;
            foreach (var file in files)
            {
                var isThermal = ThermalImageFile.IsThermalImage(file);
                if (isThermal || !autoAddVisualsToThermals || open == null)
                {
                    open = new FileGroup { Order = ++order, GroupId = IdHelpers.GenerateNewGuid() };
                    groups.Add(open);
                    open.AddFile(file, report.Container, false);
                    open = isThermal ? open : null;
                    continue;
                }

                open.AddFile(file, report.Container, false);
                open = null;
            }

            return groups;
        }

        /// <summary>
        /// "&lt;default report name&gt; N" with the lowest N (from 1) that no .docx in the folder uses.
        /// </summary>
        public static string GenerateUniqueReportFriendlyName(string folder)
        {
            var baseName = LT.T("Wizard_DefaultReportFileName");
            for (int i = 1; ; i++)
            {
                var name = baseName + " " + i;
                if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, name + ".docx")))
                {
                    return name;
                }
            }
        }

        public static string GenerateUniqueReportFileName(string folder)
        {
            return Path.Combine(folder, GenerateUniqueReportFriendlyName(folder) + ".docx");
        }

        /// <summary>
        /// WINWORD.EXE from the App Paths registration, or null.
        /// </summary>
        public static string FindMsWordPath()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe"))
                {
                    var path = key?.GetValue(null) as string;
                    return File.Exists(path) ? path : null;
                }
            }
            catch (Exception x)
            {
                Log.Exception(x);
                return null;
            }
        }
    }

    public static class BrowseHelpers
    {
        public static string[] GetImagesAndSequencesExtensions()
        {
            return ExtensionHelpers.ImageExtensions.Concat(ExtensionHelpers.SequenceExtensions).Distinct().ToArray();
        }

        private static string Filter(string title, IEnumerable<string> extensions)
        {
            var patterns = string.Join(";", extensions.Select(x => x.StartsWith("*") ? x : "*" + x));
            return title + " (" + patterns + ")|" + patterns;
        }

        /// <summary>
        /// Opens a file; fileName names the kind of file. Null when cancelled.
        /// </summary>
        public static string BrowseForFile(string fileName, string[] extensions, string initialFolder = null)
        {
            var dialog = new OpenFileDialog { FileName = fileName, Filter = Filter(fileName, extensions), InitialDirectory = initialFolder };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public static string SaveDialog(string fileName, string[] extensions, string initialFolder = null)
        {
            var dialog = new SaveFileDialog { FileName = fileName, Filter = Filter(fileName, extensions), InitialDirectory = initialFolder };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public static string BrowseForImage(string initialFolder = null)
        {
            return BrowseForImages(initialFolder, false)?.FirstOrDefault();
        }

        public static List<string> BrowseForImages(string initialFolder = null, bool multiselect = true)
        {
            var dialog = new OpenFileDialog { Multiselect = multiselect, Filter = Filter(LT.T("BrowseDialogs_Image"), GetImagesAndSequencesExtensions()), InitialDirectory = initialFolder };
            return dialog.ShowDialog() == true ? dialog.FileNames.ToList() : null;
        }

        public static string BrowseForTemplate(string initialFolder = null)
        {
            var dialog = new OpenFileDialog { Filter = Filter("Word", new[] { ".dotx", ".docx" }), InitialDirectory = initialFolder };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public static string BrowseForFolder(string description, string selectedPath)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = description, SelectedPath = selectedPath ?? string.Empty })
            {
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : selectedPath;
            }
        }
    }

    public static class CleanupHelpers
    {
        /// <summary>
        /// Empties the VALVOBEX temp folder, skipping files in use.
        /// </summary>
        public static void ClearTemp()
        {
            IOHelpers.ClearFolder(IOHelpers.GetTempFolder(), true);
        }
    }

    public static class Win32Helpers
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        private const uint FO_DELETE = 3;
        private const ushort FOF_ALLOWUNDO = 0x40;
        private const ushort FOF_NOCONFIRMATION = 0x10;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT fileOp);

        public static bool MoveToRecycleBin(string path)
        {
            var op = new SHFILEOPSTRUCT { wFunc = FO_DELETE, pFrom = path + '\0' + '\0', fFlags = FOF_ALLOWUNDO | FOF_NOCONFIRMATION };
            return SHFileOperation(ref op) == 0;
        }

        /// <summary>
        /// The shell's "Open with" dialog for the file.
        /// </summary>
        public static void OpenAs2(string filePath)
        {
            Process.Start("rundll32.exe", "shell32.dll,OpenAs_RunDLL " + filePath);
        }
    }

    public static class VersionHelpers
    {
        public static string GetSoftwareVersion()
        {
            return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
        }
    }
}
