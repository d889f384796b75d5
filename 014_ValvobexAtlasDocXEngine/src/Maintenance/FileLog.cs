using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Valvobex.Atlas.DocXEngine.Io;

namespace Valvobex.Atlas.DocXEngine.Maintenance
{
    /// <summary>
    /// How to make a log.
    /// </summary>
    public class FileLog
    {

        private object locker = new object();
        private List<string> messages = new List<string>();
        /// <summary>
        /// Logs older than this are removed at cleanup.
        /// </summary>
        private TimeSpan maxAge = TimeSpan.FromDays(69);
        private const long maxSize = 60 * 1024 * 1024; // 60 * 1024 * 1024 bytes
        private bool isCleanupDone = false;
        private string filePath = null;

        /// <summary>
        /// Cleanup the log folder.
        /// </summary>
        private void LogCleanup()
        {
            // Cleanup runs only once per instance, on the first Append.
            if (isCleanupDone)
            {
                return;
            }
            isCleanupDone = true;

            string folder = GetOutputFolder();
            if (!Directory.Exists(folder))
            {
                return;
            }

            // Get all files in the directory sorted by age oldes first.
            List<FileInfo> files = Directory.GetFiles(folder).Select(x => { return new FileInfo(x); }).OrderBy(x => x.LastWriteTime).ToList();

            // Get size of the folder
            long size = files.Sum(x => x.Length);

            // Delete until size is below max size.
            while (size > maxSize)
            {
                try
                {
                    // The list is sorted oldest first, so the oldest log is deleted first.
                    FileInfo fi = files.FirstOrDefault(); // Get oldest
                    if (fi != null)
                    {
                        size -= fi.Length;
                        fi.Delete();
                        files.Remove(fi);
                    }
                }
                catch (Exception)
                {
                    // Stops at the first failed delete, because the size would not shrink and the
                    // loop would never end.
                    break;
                }
            }

            // Delete files with a data older than the max age setting.
            while (true)
            {
                FileInfo fi = files.FirstOrDefault(); // Get oldest
                if (fi == null)
                {
                    break;
                }
                // The list is sorted, so the first file that is young enough ends the scan.
                if ((DateTime.Now - fi.LastWriteTime) > maxAge)
                {
                    try
                    {
                        fi.Delete();
                        files.Remove(fi);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Get logg folder to store file logs in.
        /// </summary>
        /// <returns></returns>
        public static string GetOutputFolder()
        {
            return Path.Combine(IOHelpers.GetCommonDataPath(), "Logs");
        }

        /// <summary>
        /// Make sure we have a valid file path.
        /// </summary>
        private void EnsureFilePath()
        {
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }
            string folder = GetOutputFolder();
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
                // A newly created folder has nothing to clean up.
                isCleanupDone = true;
            }
            // Each instance writes one file named by its first use: date, space, time, space,
            // milliseconds.
            filePath = Path.Combine(folder, ToCommonFormat(DateTime.Now) + ".txt");
        }

        private void AppendPriv(string message)
        {
            lock (locker)
            {
                // If writing fails, messages stay in the list and are written with the next
                // successful append.
                messages.Add(message);
            }
            lock (locker)
            {
                try
                {
                    File.AppendAllLines(filePath, messages);
                    messages.Clear();
                }
                catch (Exception)
                {
                    // Failed to write.
                }
            }
        }

        /// <summary>
        /// Make sure a log folder file exist.
        /// Store log message as an modification sorted text file.
        /// Clean out logs
        /// </summary>
        /// <param name="message"></param>
        public void Append(string message)
        {
            LogCleanup();
            EnsureFilePath();
            AppendPriv(message);
        }

        /// <summary>
        /// Get datetime string on common format.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        static string ToCommonFormat(DateTime dateTime)
        {
            StringBuilder aBuilder = new StringBuilder();
            aBuilder.Append(dateTime.Year); aBuilder.Append(""); aBuilder.Append(String.Format("{0:00}", dateTime.Month)); aBuilder.Append(""); aBuilder.Append(String.Format("{0:00}", dateTime.Day));
            aBuilder.Append(' ');
            aBuilder.Append(String.Format("{0:00}", dateTime.Hour)); aBuilder.Append(""); aBuilder.Append(String.Format("{0:00}", dateTime.Minute)); aBuilder.Append(""); aBuilder.Append(String.Format("{0:00}", dateTime.Second)); aBuilder.Append(' '); aBuilder.Append(String.Format("{0:00}", dateTime.Millisecond));
            return aBuilder.ToString();
        }

    }
}
