// Stand-in for kitcrc.exe, the external CRC tool Backup runs on the PC. Only the call Backup makes
// is served: kitcrc -g <list> -n <name> -v <version> [-R] [-U <file left out>] <folder>.
// Prints "OK", or "FAIL <reason>" with exit code 1.
using System;
using Valvobex.Cronos.Net.CameraUpdate;

namespace KitCrc
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string list = null, name = "", version = "", unlisted = null, folder = null;
            bool recursive = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "-g": list = args[++i]; break;
                    case "-n": name = args[++i]; break;
                    case "-v": version = args[++i]; break;
                    case "-U": unlisted = args[++i]; break;
                    case "-R": recursive = true; break;
                    default: folder = args[i]; break;
                }
            }
            if (list == null || folder == null)
            {
                Console.WriteLine("FAIL usage: kitcrc -g <list> -n <name> -v <version> [-R] [-U <file>] <folder>");
                return 1;
            }
            try
            {
                KitCrcList.Write(list, name, version, folder, recursive, unlisted);
            }
            catch (Exception ex)
            {
                Console.WriteLine("FAIL " + ex.Message);
                return 1;
            }
            Console.WriteLine("OK");
            return 0;
        }
    }
}
