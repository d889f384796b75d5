/*
 * Removes an installed product in steps that each sit in their own empty catch, so a failure never
 * stops the later steps. First a silent msiexec uninstall runs by product code, writing a verbose
 * log to the temp folder. Next the DLL is deleted from the bin folder under the directory passed
 * as the first command-line argument. Then the embedded MsiZap.exe is extracted to a new temp
 * folder and run for the same product code. Finally the extracted tool and its folder are deleted.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Diagnostics;

namespace CleanupUtility
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string appDir = string.Empty;

            // Element 0 is the program itself, so the application folder comes from the first real
            // argument, with quotes and surrounding spaces removed.
            string[] cmdArgs = Environment.GetCommandLineArgs();
            if (cmdArgs.Length > 1)
            {
                appDir = cmdArgs[1].Replace("\"", "").Trim();
            }

            string subDir;

            try
            {
                // Uninstall Valvobex.Login.dll silently, pipe all the progress to a file named VALVOBEX_CleanupUtility_<date>.log
                DateTime time = DateTime.Now;
                subDir = time.ToString("yy-MM-dd-HH-mm-ss");
                Process process = Process.Start(@"msiexec.exe", @"-x {98288649-7C48-411F-A85F-B80A20E9CCDA} /qn /norestart /L*v """ + Path.GetTempPath() + @"VALVOBEX_CleanupUtility_" + subDir + @"-{98288649-7C48-411F-A85F-B80A20E9CCDA}.log""");
                process.WaitForExit();
            }
            catch (Exception)
            {
            }   
                       
            try
            {
                // With no argument appDir stays empty, and Path.Combine then gives the relative
                // path bin\Valvobex.Login.dll, resolved against the current directory.
                string dllFull = Path.Combine(appDir, "bin", "Valvobex.Login.dll");
                if (File.Exists(dllFull))
                    File.Delete(dllFull);
            }
            catch (Exception)
            {
            }         

            // A random folder name under temp gives a fresh, empty folder, so the CreateNew write
            // in ExtractMsiZapExe does not hit an existing file.
            string zapperDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string zapperExeFilename = Path.Combine(zapperDir, @"MsiZap.exe");
            // This is set only after the whole write succeeds, so a failed extraction skips
            // running the tool.
            bool zapperExtracted = false;

            try
            {
                Directory.CreateDirectory(zapperDir);
                ExtractMsiZapExe(zapperExeFilename);
                zapperExtracted = true;
            }
            catch (Exception)
            {
            }
            
            try
            {
                if (zapperExtracted)
                {
                    subDir = DateTime.Now.ToString("yy-MM-dd-HH-mm-ss");
                    Process process = Process.Start(zapperExeFilename, @"TW {98288649-7C48-411F-A85F-B80A20E9CCDA}");
                    // Waiting for exit keeps the tool running until it finishes, so the executable
                    // is not in use when the cleanup step deletes it.
                    process.WaitForExit();
                }
 
            }
            catch (Exception)
            {
            }

            // cleanup
            try
            {
                if (File.Exists(zapperExeFilename))
                    File.Delete(zapperExeFilename);
                // Directory.Delete without the recursive flag only removes an empty folder, so the
                // executable must be deleted first.
                if (Directory.Exists(zapperDir))
                    Directory.Delete(zapperDir);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the embedded resource bytes to filePath. FileMode.CreateNew throws if the file
        /// exists, and the caller's catch treats that as a failed extraction.
        /// </summary>
        static private void ExtractMsiZapExe(string filePath)
        {
            using (FileStream writeStream = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write))
            {
                byte[] blob = CleanupUtility.Properties.Resources.MsiZap;

                writeStream.Write(blob, 0, blob.Length);
            }
        }

    }
}
