// Stand-in for Valvobex.LicenseCheck.exe, the licence check process that 012's Checker starts beside its
// assembly (with no argument to check, with "ShowLicenseViewer" to show the licence). It holds no licence
// and always refuses: its exit code is the not-valid status, never the Valid or Demo magic number.
using System;

namespace Valvobex.LicenseCheck
{
    internal static class Program
    {
        private const int NotValid = 7;

        private static int Main(string[] args)
        {
            Console.WriteLine(args.Length > 0 && args[0] == "ShowLicenseViewer"
                ? "Valvobex.LicenseCheck: no licence is installed here."
                : "Valvobex.LicenseCheck: licence refused.");
            return NotValid;
        }
    }
}
