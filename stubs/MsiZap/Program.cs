// Stand-in for the Windows Installer tool MsiZap.exe, which CleanupUtility (001) carries as a resource
// and runs as "MsiZap.exe TW {product code}". There is no Windows Installer data here to remove: it says so
// and ends, so that CleanupUtility's extract, run and clean-up steps run through.
using System;

namespace MsiZap
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: MsiZap <options> {product code}");
                return 1;
            }
            Console.WriteLine("MsiZap " + args[0] + ": no Windows Installer data for " + args[1] + " on this machine.");
            return 0;
        }
    }
}
