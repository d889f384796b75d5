using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Ionic.Zip;
 
 
 
namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    ///   This class handles the Camera_cmd.txt file, used in a Cronos FIF file, which tells the Cronos updater what to do.
    /// </summary>
    public class CameraCmdFile
    {
        private readonly StreamWriter _writer;
 
 
        /// <summary>
        ///   Gets the base stream containing the Camera_cmd.txt file.
        /// </summary>
        /// <value> The base stream. </value>
        public Stream BaseStream
        {
            get
            {
                // Flushes and rewinds, so readers get the whole script from the start; each call
                // moves the position back to 0.
                _writer.Flush();
                _writer.BaseStream.Position = 0;
                return _writer.BaseStream;
            }
        }
 
 
        /// <summary>
        ///   C-tor of the CameraCmdFile class.
        /// </summary>
        public CameraCmdFile()
        {
            // ASCII encoding: characters outside ASCII in commands or file names are written as
            // '?'.
            _writer = new StreamWriter(new MemoryStream(), Encoding.ASCII);
        }
 
 
        /// <summary>
        ///   Adds all files and sub folders to the CameraCmdFile for a backup.
        /// </summary>
        /// <param name="path"> The path to the directory to add files from. </param>
        /// <exception cref="UnauthorizedAccessException"> If an directory can not be accessed. </exception>
        /// <exception cref="ArgumentException"> If the <paramref name="path" /> is empty containing only white spaces or invalid characters. </exception>
        /// <exception cref="PathTooLongException"> If the <paramref name="path" /> exceeds the systems max path length. </exception>
        /// <exception cref="DirectoryNotFoundException"> If the <paramref name="path" /> is invalid eg the the drive is not mapped. </exception>
        /// <exception cref="ArgumentNullException"> If the <paramref name="path" /> is Null </exception>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public void AddAllFiles(string path)
        {
            foreach (string file in Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories))
            {
                // Removes the root prefix and keeps the leading separator when path has no
                // trailing separator, for example "C:\s" and "C:\s\a\b.bin" give "\a\b.bin". If
                // path ends with a separator, the leading separator is lost.
                var fileToUpdate = file.Substring(path.Length);
                AddCommand(string.Format("addfile {0}", fileToUpdate));
            }
        }
 
 
        /// <summary>
        ///   Appends Cronos update commands to the camera command file.
        /// </summary>
        /// <param name="command"> Command to append. </param>
        public void AddCommand(string command)
        {
            _writer.WriteLine(command);
            // Flushed on every write, so BaseStream always holds every command added so far.
            _writer.Flush();
        }
 
 
        /// <summary>
        ///   Appends comments to the camera command file.
        /// </summary>
        /// <param name="message"> Message to append. </param>
        public void AddComment(string message)
        {
            // A "#" prefix marks the line as a comment in the command file.
            _writer.WriteLine("#" + message);
            _writer.Flush();
        }
    }
}
