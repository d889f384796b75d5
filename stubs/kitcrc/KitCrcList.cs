// Stand-in for the CRC list ("*.rev") made by kitcrc.exe on the PC and checked by "kitcrc -c" on
// the camera. Its real format is not known here; this one has a header line "#<name> <version>"
// and one line "<crc32 as 8 hex digits> <path relative to the listed folder, '/'-separated>" per
// file. Compiled into kitcrc.exe and into the FIFEngine stand-in (camera side).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    internal static class KitCrcList
    {
        private static readonly uint[] Table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        public static uint Crc32(string file)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in File.ReadAllBytes(file))
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// Lists the files of root (all levels when recursive), leaving out files named unlisted.
        /// </summary>
        public static void Write(string listFile, string name, string version, string root, bool recursive, string unlisted)
        {
            var lines = new List<string> { "#" + name + " " + version };
            foreach (string file in Directory.GetFiles(root, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                if (string.Equals(Path.GetFileName(file), unlisted, StringComparison.OrdinalIgnoreCase))
                    continue;
                string relative = file.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
                lines.Add(Crc32(file).ToString("X8") + " " + relative);
            }
            File.WriteAllLines(listFile, lines);
        }

        /// <summary>
        /// Checks the listed files under root; returns null when all match, else the first path
        /// that is missing or differs.
        /// </summary>
        public static string Check(string listFile, string root)
        {
            foreach (string line in File.ReadAllLines(listFile))
            {
                if (line.Length == 0 || line[0] == '#')
                    continue;
                string relative = line.Substring(9);
                string file = Path.Combine(root, relative);
                if (!File.Exists(file) || Crc32(file).ToString("X8") != line.Substring(0, 8))
                    return relative;
            }
            return null;
        }
    }
}
