using System;

namespace PribeBex
{
    /// <summary>
    /// Writes the HKEY_CLASSES_ROOT entries that map an extension to a ProgID, and that ProgID to
    /// its description, icon and open command. Each of the two keys is written only when absent or
    /// when force is set.
    /// </summary>
    class FileAssociation
    {
        /// <summary>
        /// Creates the Registry entries for a custom file association
        /// </summary>
        /// <param name="extension">The file extension (e.g. ".txt")</param>
        /// <param name="progId">The ID of the application (e.g. "FooTxtFile")</param>
        /// <param name="description">The application's description (e.g. "Sample Text File")</param>
        /// <param name="executeable">The program used to execute the file (e.g. "C:\\foo\\foo.exe")</param>
        /// <param name="iconFile">The location of the icon to be used to represent all files affected (e.g. "C:\\foo\\foo.ico"). <paramref name="iconIdx"/> is specified by a comma</param>
        /// <param name="iconIdx">Index of the icon used when the Registry performs lookups.
        /// <para>Note: The index has to be offset by 1. If an icon index of 3 is specified, the Registry will point to the 4th icon in the file</para></param>
        /// <param name="force">Flag to force the file association into the Registry (will overwrite existing entries).</param>
        public static void Register(string extension, string progId, string description, string executeable, string iconFile, int iconIdx, bool force)
        {
            // An empty extension writes nothing; a null one throws before any key is touched.
            if (extension.Length > 0)
            {
                //prepend the "." if it is missing
                if (!extension[0].Equals('.'))
                {
                    extension = "." + extension;
                }

                //create the extension reference (just points to the ID)
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension))
                {
                    // The extension key and the ProgID key are checked on their own, so an
                    // existing ".txt" can be kept while a missing ProgID is still created.
                    if (key == null || force)
                    {
                        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(extension))
                        {
                            // The default value of the extension key names the ProgID, e.g. ".txt"
                            // -> "FooTxtFile".
                            k.SetValue(String.Empty, progId);
                        }
                    }
                }

                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progId))
                {
                    // With force set, CreateSubKey opens the existing key and only the values set
                    // here are overwritten; other subkeys are kept.
                    if (key == null || force)
                    {
                        //create the ID
                        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(progId))
                        {
                            //the description
                            k.SetValue(String.Empty, description);

                            //the icon
                            using (Microsoft.Win32.RegistryKey iconKey = k.CreateSubKey("DefaultIcon"))
                                iconKey.SetValue(String.Empty, String.Format("\"{0}\",{1}", iconFile, iconIdx));

                            //the executable used to open the file
                            //-Note the "%1": This displayes the path to the opened file
                            using (Microsoft.Win32.RegistryKey commandKey = k.CreateSubKey(@"shell\open\command"))
                                commandKey.SetValue(String.Empty, String.Format("\"{0}\" \"%1\"", executeable));
                        }
                    }
                }
            }
        }
    }
}
