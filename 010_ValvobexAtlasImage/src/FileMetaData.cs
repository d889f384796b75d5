using System;
using System.IO;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Contains metadata about an image file
    /// </summary>
    public class FileMetaData
    {
        /// <summary>
        /// The date of file creation
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The date the file was modified
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// The size of the file
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// The name of the file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets <see cref="FileMetaData"/> for a file
        /// </summary>
        /// <param name="filePath">The file path for which to return the <see cref="FileMetaData"/></param>
        /// <returns>The file meta data of the file</returns>
        public static FileMetaData FromPath(string filePath)
        {
            // Returns null, not an exception, when the file does not exist.
            var fileInfo = new FileInfo(filePath);
            return !fileInfo.Exists ? null : new FileMetaData()
            {
                CreatedDate = fileInfo.CreationTime,
                ModifiedDate = fileInfo.LastWriteTime,
                FileSize = fileInfo.Length,
                FileName = filePath
            };
        }
    }
}
