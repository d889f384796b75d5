/*
 * Acts as an installer helper that either stops early or switches one feature to a local install
 * on matching Windows Installer products, reporting the outcome through its exit code (0 to
 * continue, 1 to abort). Main reads the command-line arguments and may open a log stream. WriteLog
 * reaches that stream through the static _writer field and falls back to the console when it is
 * null. With four arguments and a non-empty third one, Main enumerates installed products until
 * the enumeration call returns nonzero. The finally block writes a last line and closes the
 * stream, whichever path returned.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ConfigureOffice
{
    static class Program
    {
        /// <summary>
        /// Mirrors the Windows Installer install-state codes; only the local value is used, both as
        /// the target state and as the state that needs no change. ADVERTISED and REMOVED share the
        /// value 1.
        /// </summary>
        private enum INSTALLSTATE
        {
            INSTALLSTATE_NOTUSED = -7,  // component disabled
            INSTALLSTATE_BADCONFIG = -6,  // configuration data corrupt
            INSTALLSTATE_INCOMPLETE = -5,  // installation suspended or in progress
            INSTALLSTATE_SOURCEABSENT = -4,  // run from source, source is unavailable
            INSTALLSTATE_MOREDATA = -3,  // return buffer overflow
            INSTALLSTATE_INVALIDARG = -2,  // invalid function argument
            INSTALLSTATE_UNKNOWN = -1,  // unrecognized product or feature
            INSTALLSTATE_BROKEN = 0,  // broken
            INSTALLSTATE_ADVERTISED = 1,  // advertised feature
            INSTALLSTATE_REMOVED = 1,  // component being removed (action state, not settable)
            INSTALLSTATE_ABSENT = 2,  // uninstalled (or action state absent but clients remain)
            INSTALLSTATE_LOCAL = 3,  // installed on local drive
            INSTALLSTATE_SOURCE = 4,  // run from source, CD or net
            INSTALLSTATE_DEFAULT = 5,  // use default, local or source
        }

        /// <summary>
        /// len carries the buffer capacity in and the written length out, so it has to be reset
        /// before every call, as the loop does.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetProductInfo(string product, string property,
            [Out] StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Returns 0 and writes the product code for the given index; any other return ends the
        /// enumeration loop in Main.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiQueryFeatureState(string product, string feature);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiConfigureFeature(string product, string feature, int installstate);
        
        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiGetFeatureInfo(string product, string feature, int installstate);

        [DllImport("msi.dll", SetLastError = true)]
        private static extern int MsiEnableLog(int dwLogMode, string szLogFile, int dwLogAttributes);
        
        /// <summary>
        /// Stays null unless the log file opened.
        /// </summary>
        private static TextWriter _writer;
        /// <summary>
        /// Flushes after every line so the log keeps what was written even if the process ends
        /// abruptly.
        /// </summary>
        private static void WriteLog(string info)
        {
            if (_writer != null)
            {
                _writer.WriteLine(info);
                _writer.Flush();
            }
            else 
            {
                Console.WriteLine(info);
            }
        }

        [STAThread]
        static int Main()
        {
            // Set only when four arguments arrive; the product log path below is derived from it
            // in that same case.
            string logFileName = null;
            FileStream fs = null;
            string[] args = Environment.GetCommandLineArgs();
            // If Installer is executed, then four arguments are passed (one for executable, second for UI level, third for AreAnyOfficePackagesInstalled, and fourth for the log file)
            // If Installer modifies the installation, then only the first two arguments are passed
            if (args.Length == 4)
            {
                try
                {
                    logFileName = args[3];
                    // Any failure to open leaves _writer null, so logging goes to the console
                    // instead of aborting the run.
                    fs = File.OpenWrite(Path.GetFullPath(logFileName));
                    _writer = new StreamWriter(fs);
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // An empty third argument ends the run here; unless the second argument is "tools"
                // (case-insensitive) it fails outright, otherwise the user may continue without
                // the feature.
                if (args.Length == 4 && String.IsNullOrEmpty(args[2]))
                {
                    var ErrorMessage = "This product requires Microsoft Office to be installed.\r\n\r\n" +
                                "The installation will now terminate.";

                    if (args[1].ToLowerInvariant() != "tools")
                    {
                        WriteLog(ErrorMessage);
                        MessageBox.Show(ErrorMessage, "VALVOBEX Installer", MessageBoxButtons.OK);
                        return 1;
                    }

                    ErrorMessage = "This product requires Microsoft Office for the Word Reporting feature to be installed.\r\n\r\n" +
                                "Do you want to install VALVOBEX Tools without Word Reporting?";

                    WriteLog(ErrorMessage);
                    // Yes returns 0 so the installer continues without the feature; No returns 1
                    // to abort.
                    if (MessageBox.Show(ErrorMessage, "VALVOBEX Installer", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        WriteLog("User selected to to install VALVOBEX Tools without Word Reporting");
                        return 0;
                    }
                    else
                    {
                        WriteLog("User selected to abort installation");
                        return 1;
                    }
                }

                // If Installer is executed, then four arguments are passed (one for executable, second for UI level, third for AreAnyOfficePackagesInstalled, and fourth for the log file)
                // If Installer modifies the installation, then only the first two arguments are passed
                if (args.Length == 4)
                {
                    try
                    {
                        // Example: a log path C:\logs\setup.txt gives C:\logs\setup_Office.log in
                        // the same folder.
                        var officeLogFile = Path.Combine(Path.GetDirectoryName(logFileName), Path.GetFileNameWithoutExtension(logFileName) + "_Office.log");
                        // The return code is ignored; the catch only handles exceptions such as a
                        // failed path computation or DLL load.
                        MsiEnableLog(/*LOG_OUT_OF_PROC*/0x1000, officeLogFile, 0);
                    }
                    catch (System.Exception ex)
                    {
                        WriteLog("Could not enable logging for office installation.");
                        WriteLog(ex.ToString());
                        WriteLog("");
                    }

                    const int GUID_SIZE = 38;  // for structure in C++
                    // 38 characters hold a braced GUID product code, plus one for the terminator.
                    var sbBuffer = new StringBuilder(GUID_SIZE + 1);  // GUID size plus null termination

                    int iProdIndex = 0;
                    // Post-increment requests index 0, 1, 2 and so on, and the loop stops at the
                    // first nonzero return.
                    while (MsiEnumProducts(iProdIndex++, sbBuffer) == 0)
                    {
                        // Do something with the installed product
                        const int PRODUCTNAME_BUFFER = 512;
                        // Reset for each product because the previous call overwrote the length
                        // with that value's actual length.
                        int productValueLength = PRODUCTNAME_BUFFER;
                        var productValue = new StringBuilder(productValueLength);

                        try
                        {
                            MsiGetProductInfo(sbBuffer.ToString(), "ProductName", productValue, ref productValueLength);
                            // A case-insensitive substring test on the product name, so several
                            // products can be configured in one run.
                            if (productValue.ToString().ToLowerInvariant().Contains("microsoft office"))
                            {
                                WriteLog("Found " + productValue);

                                int featureState = MsiQueryFeatureState(sbBuffer.ToString(), "Word_PIA");
                                // Only positive states other than local are changed. Example:
                                // absent (2) or source (4) becomes local (3). Broken (0) and the
                                // negative codes are only logged.
                                if (featureState != (int)INSTALLSTATE.INSTALLSTATE_LOCAL &&
                                    featureState > 0)
                                {
                                    WriteLog(String.Format("Will configure Name: {0}, FeatureState: {1}, ProductCode: {2}", productValue, featureState, sbBuffer.ToString()));
                                    // Its result code is not checked; only exceptions reach the
                                    // catch below.
                                    MsiConfigureFeature(sbBuffer.ToString(), "Word_PIA", (int)INSTALLSTATE.INSTALLSTATE_LOCAL);
                                }
                                else
                                {
                                    WriteLog(String.Format("Will not configure Name: {0}, FeatureState: {1}, ProductCode: {2}", productValue, featureState, sbBuffer.ToString()));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception for one product is logged, and enumeration moves on to
                            // the next index.
                            WriteLog("Something went wrong with: " + productValue);
                            WriteLog(ex.ToString());
                            WriteLog("");
                        }
                    }
                    // Returns 0 whether or not any product matched or any configuration call
                    // succeeded.
                    return 0;
                }
                // Reached whenever the argument count is not four, for example the two-argument
                // modify run.
                WriteLog("Something wrong with input arguments: " + Environment.CommandLine);
                return 1;
            }
            finally
            {
                try
                {
                    // Logged before disposal so the final line still reaches the file; exceptions
                    // here are swallowed so they cannot replace Main's return value.
                    WriteLog("Exiting");
                    if (fs != null)
                    {
                        fs.Flush();
                        fs.Dispose();
                    }
                }
                catch(Exception)
                {

                }
            }
        }
    }
}
