/*
 * Copies every .lic file from a source folder into a folder under the machine-wide application
 * data directory and can keep a dated backup copy of each. Main parses the switches, checks that
 * the required ones are present, creates the target and its Backup subfolder, and grants the local
 * Users group full control of the target. It can also record the product name and target path
 * under a product subkey in HKLM, in both registry views when running as a 64-bit process. Any
 * failure is reported through a message box rather than an exit code.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Valvobex.Tools.LicCopy
{
    public class LicCopy
    {
        /// <summary>
        /// Well-known SID of the built-in local Users group, resolved by SecurityIdentifier rather
        /// than by a localized group name.
        /// </summary>
        private const string USERS = "S-1-5-32-545";

        //allow -s(ource)"path" -t(arget)"path"
        private static void Main(string[] args)
        {
            string source = Application.StartupPath;
            string target = String.Empty;
            string productname = String.Empty;
            string regkey = String.Empty;
            bool setreg = true;
            bool backup = true;

            // Each switch is its prefix plus one separator character, so Substring(3) drops three
            // characters: "-t=Vendor\Lic" yields "Vendor\Lic". Arguments that match no prefix are
            // ignored, and a repeated switch keeps its last value.
            foreach (string arg in args)
            {
                if (arg.StartsWith("-s"))
                {
                    source = arg.Substring(3);
                    continue;
                }
                if (arg.StartsWith("-t"))
                {
                    target = arg.Substring(3);
                    continue;
                }
                if (arg.StartsWith("-l"))
                {
                    productname = arg.Substring(3);
                    continue;
                }
                if (arg.StartsWith("-p"))
                {
                    regkey = arg.Substring(3);
                    continue;
                }
                if (arg.StartsWith("-noreg"))
                {
                    setreg = false;
                    continue;
                }
                if (arg.StartsWith("-nobackup"))
                {
                    backup = false;
                    continue;
                }
            }

            string error = String.Empty;
            if (string.IsNullOrEmpty(source))
                error += "Source dir was not set. \r\n";
            if (string.IsNullOrEmpty(target))
                error += "Target dir was not set. \r\n";
            // Registry writing needs a product name or key, and this check fails only when both
            // are empty.
            if (setreg && string.IsNullOrEmpty(productname) && string.IsNullOrEmpty(regkey))
                error += "Product name and regestry key is not set. \r\n";

            // All missing settings are collected first, so one message lists every problem before
            // anything is created.
            if (!string.IsNullOrEmpty(error))
            {
                SendErrormessage(error);
                return;
            }

            try
            {
                // Path.Combine returns the second part unchanged when it is rooted, so an absolute
                // target is used as given instead of being placed under the common application
                // data folder.
                string tmptarget = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), target);
                DirectoryInfo tgt = new DirectoryInfo(tmptarget);
                tgt.Create();
                DirectoryInfo backupfolder = tgt.CreateSubdirectory("Backup");

                // Only PlatformNotSupportedException is swallowed here. Any other ACL failure
                // reaches the outer catch and stops the copy.
                try
                {
                    SetAcl(tgt.FullName, USERS, FileSystemRights.FullControl); // Full control for all local users
                }
                catch (PlatformNotSupportedException)
                {
                    // no NTFS access rules on this platform (Mono on Linux): the copy goes on
                }

                DirectoryInfo sgr = new DirectoryInfo(source);
                foreach (FileInfo fi in sgr.GetFiles("*.lic"))
                {
                    string srcpath = Path.Combine(tgt.FullName, fi.Name);
                    // Overwrite is allowed so a rerun replaces earlier copies. Clearing the
                    // attributes afterwards keeps a read-only flag from the source off the copy,
                    // because a read-only destination would make the next overwrite fail.
                    File.Copy(fi.FullName, srcpath, true);
                    File.SetAttributes(srcpath, FileAttributes.Normal);

                    var date = DateTime.Now.Date;
                    date.GetDateTimeFormats(System.Globalization.CultureInfo.InvariantCulture);

                    if (backup)
                    {
                        // The backup name is the current day in yyyy-MM-dd form, then an
                        // underscore, then the file name. Reruns on the same day overwrite one
                        // backup, while other days add new files.
                        string backupfile = Path.Combine(backupfolder.FullName, DateTime.Now.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "_" + fi.Name);
                        File.Copy(fi.FullName, backupfile, true);
                        File.SetAttributes(backupfile, FileAttributes.Normal);
                    }
                }

                if (setreg)
                {
                    // Registry errors get their own catch, so a failed key write is reported
                    // separately from the copy, which has already finished by this point.
                    try
                    {
                        // Opening SOFTWARE for writing needs administrative rights. Without them
                        // this throws into the catch below.
                        RegistryKey localMachine = Registry.LocalMachine;
                        localMachine = localMachine.OpenSubKey("SOFTWARE", true);

                        RegistryKey valvobex = localMachine.OpenSubKey("VALVOBEX Systems", true);
                        if (valvobex == null)
                        {
                            valvobex = localMachine.CreateSubKey("VALVOBEX Systems");
                        }

                        // The open-or-create pattern makes reruns idempotent: existing keys are
                        // reused and the two values are simply overwritten.
                        RegistryKey product = valvobex.OpenSubKey(regkey, true);
                        if (product == null)
                        {
                            product = valvobex.CreateSubKey(regkey);
                        }
                        product.SetValue("Licensing", productname, RegistryValueKind.String);
                        product.SetValue("LicensingPath", tmptarget, RegistryValueKind.String);

                        //Get Registry settings for 32 bit on 64bits system
                        if (System.Environment.Is64BitProcess)
                        {
                            // A 64-bit process sees only the 64-bit view through
                            // Registry.LocalMachine. Repeating the writes in the 32-bit view lets
                            // 32-bit programs find the same values.
                            localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE", true);
                            valvobex = localMachine.OpenSubKey("VALVOBEX Systems", true);
                            if (valvobex == null)
                            {
                                valvobex = localMachine.CreateSubKey("VALVOBEX Systems");
                            }
                            product = valvobex.OpenSubKey(regkey, true);
                            if (product == null)
                            {
                                product = valvobex.CreateSubKey(regkey);
                            }
                            product.SetValue("Licensing", productname, RegistryValueKind.String);
                            product.SetValue("LicensingPath", tmptarget, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex2)
                    {
                        SendErrormessage("Failed to create registry key.\r\nError message: " + ex2.Message + "\n\n" + ex2.StackTrace);
                    }
               }
            }
            catch (Exception ex)
            {
                SendErrormessage("Error while copying license files.\r\nError message: " + ex.Message + "\n\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes two changes to the folder's ACL. The first sets a non-inherited rule on the folder
        /// itself, and the second sets an inherit-only rule that reaches its subfolders and files.
        /// Together they cover the folder and everything created below it.
        /// </summary>
        private static void SetAcl(string path, string identity,
                           FileSystemRights rights)
        {
            DirectoryInfo dInfo = new DirectoryInfo(path);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();

            FileSystemAccessRule prm = new FileSystemAccessRule(new SecurityIdentifier(identity),
                                                 rights,
                                                 AccessControlType.Allow);
            bool modified;
            // Reset removes any existing rules for this identity and puts this single rule in
            // their place, so repeated runs do not stack duplicate entries.
            dSecurity.ModifyAccessRule(AccessControlModification.Reset, prm, out modified);

            InheritanceFlags iFlags = InheritanceFlags.ContainerInherit
                               | InheritanceFlags.ObjectInherit;

            FileSystemAccessRule fullControl =
                new FileSystemAccessRule(new SecurityIdentifier(identity),
                                                 rights,
                                                 iFlags,
                                                 PropagationFlags.InheritOnly,
                                                 AccessControlType.Allow);
            dSecurity.ModifyAccessRule(AccessControlModification.Add,
                                       fullControl,
                                       out modified);
            // None of the ModifyAccessRule calls take effect until the edited security descriptor
            // is written back here.
            dInfo.SetAccessControl(dSecurity);
        }

        private static void SendErrormessage(string msg)
        {
            // ServiceNotification displays the box on the active desktop even when the process has
            // no interactive window of its own, for example when it runs as a service.
            MessageBox.Show(msg, "Application failed", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }
    }
}
