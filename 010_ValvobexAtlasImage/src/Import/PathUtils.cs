using System;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.Image.Import
{
    public static class PathUtils
    {
        /// <summary>
        /// Methods tries to check if current user have write permissions for the specified folder.
        /// </summary>
        /// <param name="directory">Folder to check</param>
        /// <returns>`true` is user have write permission, `false` if user don't have write permissions or if there is an error.</returns>
        public static bool CanWriteInFolder(DirectoryInfo directory)
        {
            // Probes write access by creating and then deleting a file with a random name. Any
            // failure, including a null directory, gives false.
            try
            {
                if (directory == null)
                    throw new InvalidOperationException("Directory is null");

                var filename = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                // Path.Combine adds a separator only when FullName lacks one, so the file
                // lands inside the folder both for a drive root like "E:\" and for other folders.
                var fullPath = Path.Combine(directory.FullName, filename);
                using (File.CreateText(fullPath))
                {
                }
                if (File.Exists(fullPath))
                    File.Delete(fullPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if this string is valid file name.
        /// Throws <see cref="InvalidOperationException"/> is the string is null
        /// </summary>
        /// <param name="text">The file name.</param>
        /// <example>
        /// var fileName = "abc/bc:/cd";
        /// if (!fileName.IsValidFileName())
        /// {
        ///  Console.Write(fileName.ToValidFileName());
        /// }
        /// </example>
        /// <returns>Return true is the string is valid file name.</returns>
        public static bool IsValidFileName(this string text)
        {
            if (text == null)
                throw new InvalidOperationException("text is null");

            // Null throws, but an empty string counts as valid.
            var invalidChars = Path.GetInvalidFileNameChars();
            var charText = text.ToCharArray();
            return invalidChars.All(ic => !charText.Contains(ic));
        }

        /// <summary>
        /// Returns string with in-valid character replaced with _
        /// </summary>
        /// <param name="text">The file name.</param>
        /// <example>
        /// var fileName = "abc/bc:/cd";
        /// if (!fileName.IsValidFileName())
        /// {
        ///  Console.Write(fileName.ToValidFileName());
        /// }
        /// </example>
        /// <returns>Returns string with in-valid character replaced with _</returns>
        public static string ToValidFileName(this string text)
        {
            // Each invalid character becomes '_'. For "a:b" this gives "a_b". Null text throws
            // NullReferenceException from Replace.
            return Path.GetInvalidFileNameChars()
                .Aggregate(text, (current, ic) => current.Replace(ic, '_'));
        }

    }
}
