using Valvobex.Atlas.DocXEngine.Maintenance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;


namespace Valvobex.Atlas.DocXEngine.Io
{
    /// <summary>
    /// IO helpers to be able to get common Atlas data and use IO functions.
    /// </summary>
    public static class IOHelpers
    {
        public static readonly string ValvobexSystemsStr = "VALVOBEX Systems";
        public static readonly string ValvobexReportStudioStr = "VALVOBEX Report Studio";
        public static readonly string ValvobexWordAddInStr = "VALVOBEX Word Add-In";

        /// <summary>
        /// File used to check if "Word Add-In" can be used for the "Report Studio".
        /// </summary>
        public const string WordAddInCheckFileName = "VALVOBEX Word Add-In Check.txt";

        /// <summary>
        /// Name of the application that uses this helper.
        /// </summary>
        public static string AppName { get; set; }
        
        /// <summary>
        /// The file is locked if it exists and we are not able to open our selves.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="onlyReading"></param>
        /// <returns></returns>
        public static bool IsFileLocked(string filePath, bool onlyReading = false)
        {
            // A missing file is never reported as locked.
            if (!File.Exists(filePath))
            {
                return false; 
            }

            FileInfo fileInfo = new FileInfo(filePath);
            FileStream stream = null;
            try
            {
                if (onlyReading)
                {
                    // Allows others to read and write, so this fails only when another handle
                    // denies reading.
                    stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    // Write access with no sharing fails if any other handle is open on the file.
                    stream = fileInfo.Open(FileMode.Open, FileAccess.Write, FileShare.None);
                }
            }
            catch (UnauthorizedAccessException aex)
            {
                // Access denied is logged and reported as not locked.
                Log.Message("Unauthorized access to: " + filePath);
                Log.Exception(aex);
            }
            catch (IOException)
            {
                return true;
            }
            catch (Exception ex)
            {
                Log.Message("Unexpected exception when trying to open file for " + (onlyReading ? "reading" : "writing"));
                Log.Exception(ex);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Get Atlas Data path for Reporting e.g. for SLF and other reporting data.
        /// </summary>
        /// <returns></returns>
        public static string GetReportingDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ValvobexSystemsStr, "VALVOBEX DocX Reporting");
        }

        /// <summary>
        /// Get common folder for the report studio, including document templates.
        /// </summary>
        /// <returns></returns>
        public static string GetCommonReportStudioDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ValvobexSystemsStr, ValvobexReportStudioStr);
        }

        /// <summary>
        /// Get Atlas data path for the current application.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDataPath()
        {
            // AppName must be set first. A null AppName makes Path.Combine throw.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ValvobexSystemsStr, AppName);
        }

        /// <summary>
        /// Get Atlas Application Data path for the current application.
        /// </summary>
        /// <returns></returns>
        public static string GetCommonDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ValvobexSystemsStr, AppName);
        }

        /// <summary>
        /// Get a temp folder for VALVOBEX Atlas.
        /// </summary>
        /// <returns></returns>
        public static string GetTempFolder(params string[] subFolders)
        {
            // A call with no arguments passes an empty array, not null, so only an explicit null
            // adds "Generic".
            List<string> paths = (new string[] { Path.GetTempPath(), "VALVOBEX" }).ToList();
            if (subFolders != null)
            {
                paths.AddRange(subFolders);
            }
            else
            {
                paths.Add("Generic");
            }
            string atlasTempPath = Path.Combine(paths.ToArray());
            if (!Directory.Exists(atlasTempPath))
            {
                Directory.CreateDirectory(atlasTempPath);
            }
            return atlasTempPath;
        }

        /// <summary>
        /// Get the path to a temp file that is safe to use. 
        /// </summary>
        /// <returns></returns>
        public static string GetTempFilePath()
        {
            string atlasTempPath = GetTempFolder();
            // Uses a random name in the VALVOBEX temp root, since GetTempFolder() gets an empty
            // array here.
            return Path.Combine(atlasTempPath, Path.GetRandomFileName() + ".bin");
        }

        /// <summary>
        /// Get path to VALVOBEX Tools Data path e.g. for templates.
        /// </summary>
        /// <returns></returns>
        public static string GetToolsDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ValvobexSystemsStr, "VALVOBEX Tools");
        }

        public static string GetDefaultTemplatesPath()
        {
            string valvobexPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ValvobexSystemsStr);
            return Path.Combine(valvobexPath, "Templates", "DocX", "en");
        }

        /// <summary>
        /// User profile recommended location for sample images.
        /// (Document\VALVOBEX\Samples)
        /// </summary>
        /// <returns></returns>
        public static string GetSampleImagesPath()
        {
            string recommendedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "VALVOBEX", "Samples");
            // Returns the first of two existing folders, or null when neither exists.
            if (Directory.Exists(recommendedPath))
            {
                return recommendedPath;
            }
            string debugHomePath = @"C:\Program Files (x86)\VALVOBEX Systems\Valvobex Reporter\Sample Images";
            if (Directory.Exists(debugHomePath))
            {
                return debugHomePath;
            }
            return null;
        }

        /// <summary>
        /// Get a new path to a data file, using as root the application path for atlas.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetAppDataFilePath(string fileName)
        {
            return Path.Combine(IOHelpers.GetAppDataPath(), fileName);
        }

        /// <summary>
        /// Get path to the reports document directory.
        /// </summary>
        /// <returns></returns>
        public static string GetMyDocumentValvobexReportsPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "VALVOBEX", "Reports");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Get the object stored on disk or default if no such file exist.
        /// </summary>
        /// <typeparam name="T">class to read object from e.g. MyClass</typeparam>
        /// <returns></returns>
        public static T GetFromAppData<T>()
        {
            // The file is named after the type, for example a Settings class reads Settings.json.
            return GetData<T>(GetAppDataFilePath(typeof(T).Name + ".json"));
        }

        /// <summary>
        /// Read JSON file from disk and deserialize it in memory as a typed object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T GetData<T>(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    // A missing file or any read or parse error gives default(T), which is null
                    // for classes.
                    return default(T);
                }

                var serializer = JsonHelper.CreateSerializer();
                using (var reader = new StreamReader(fileName))
                {
                    return (T)serializer.Deserialize(reader, typeof(T));
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return default(T);
            }
        }

        /// <summary>
        /// Store typed object to file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool StoreToAppData<T>(T obj)
        {
            return StoreData<T>(obj, GetAppDataFilePath(typeof(T).Name + ".json"));
        }

        public static bool StoreData<T>(T obj, string filePath)
        {
            try
            {
                string dir = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                var serializer = JsonHelper.CreateSerializer();
                // StreamWriter overwrites an existing file.
                using (var writer = new StreamWriter(filePath))
                {
                    serializer.Serialize(writer, obj);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return false;
            }
        }

        public static string TempFolder
        {
            get
            {
                // Each read creates and returns a new random folder.
                string dir = Path.Combine(Path.GetTempPath(), "VALVOBEX\\" + AppName + "_TMP_" + Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static void EmptyFolder(DirectoryInfo directory, bool ignoreAllExceptions = true)
        {

            // Files that cannot be deleted are skipped. The later directory.Delete then fails
            // because the folder is not empty.
            foreach (FileInfo file in directory.GetFiles())
            {
                try
                {
                    file.Delete();
                }
                catch (Exception)
                {
                    continue;
                }
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                EmptyFolder(subDirectory, ignoreAllExceptions);
            }
            try
            {
                directory.Delete();
            }
            catch (Exception ex)
            {
                if (!ignoreAllExceptions)
                {
                    Log.Exception(ex);
                }
            }
        }

        public static void DeleteFileAndFolder(string path, bool onlyDeleteFolderWhenSingleFile = true)
        {
            string fileFolder = Path.GetDirectoryName(path);
           
            if (!Directory.Exists(fileFolder))
            {
                return;
            }

            if (!onlyDeleteFolderWhenSingleFile)
            {
                ClearFolder(fileFolder);
                return;
            }

            string[] folderFiles = Directory.GetFiles(fileFolder);
            string[] folderFolders = Directory.GetDirectories(fileFolder);

            // With at most one file and no subfolders, the whole folder goes; otherwise only the
            // file is deleted.
            if (folderFiles.Length < 2 && folderFolders.Length == 0)
            {
                ClearFolder(fileFolder);
                return;
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Delete all files and folders for the provided folder path.
        /// </summary>
        /// <param name="path"></param>
        public static void ClearFolder(string path, bool ignoreAllExceptions=false)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            try
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                if (directory.Exists)
                {
                    EmptyFolder(directory, ignoreAllExceptions);
                }
            }
            catch (Exception ex)
            {
                if (!ignoreAllExceptions)
                {
                    Log.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Calculate the hash of the specified file.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CalculateHash(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    return CalculateHash(stream);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                // Returns an empty string when the file cannot be read.
                return string.Empty;
            }
        }

        /// <summary>
        /// Calculate hash of the provided stream contents.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string CalculateHash(Stream stream)
        {
            string hash = string.Empty;
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] fileHash = md5.ComputeHash(stream);
                // An MD5 digest is 16 bytes, which gives a 24-character Base64 string.
                hash = Convert.ToBase64String(fileHash);
            }
            return hash;
        }
    }
}
