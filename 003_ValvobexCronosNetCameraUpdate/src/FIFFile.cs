/*
 * Builds a zip archive through DotNetZip: files, directories and a command stream are added as
 * entries of one ZipFile, and nothing is written until Save is called.
 */
using Ionic.Zip;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class FIFFile
    {
        ZipFile _fifFile;

        public FIFFile(string fileName)
        {
            _fifFile = new ZipFile(fileName);
        }

        public void AddFile(string fileName, string dir)
        {
            _fifFile.AddFile(fileName, dir);
        }

        /// <summary>
        /// The entry is always named Camera.cmd and is read from the command's stream, so that
        /// stream must stay open until Save.
        /// </summary>
        public void AddFile(CameraCmdFile cmd)
        {
            _fifFile.AddEntry("Camera.cmd", cmd.BaseStream);
        }

        public void AddDirectory(string dir)
        {
            // An empty archive path puts the directory's contents at the archive root.
            _fifFile.AddDirectory(dir, "");
        }

        public void Save()
        {
            _fifFile.Save();
        }
    }
}
