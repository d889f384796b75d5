using System;

namespace Valvobex.Atlas.Image.Import
{
    /// <summary>
    /// Exception thrown when a file already exists in the import folder.
    /// </summary>
    public sealed class FileAlreadyImportedException : Exception
    {
        public readonly string FileName;
        /// <summary>
        /// This field hides Exception.Message, so reading it through an Exception reference gives
        /// the base message instead.
        /// </summary>
        public readonly string Message;

        /// <param name="fileName">Name of the image file</param>
        /// <param name="message"></param>
        public FileAlreadyImportedException(string fileName, string message = "")
        {
            FileName = fileName;
            Message = message;
        }
    }
}
