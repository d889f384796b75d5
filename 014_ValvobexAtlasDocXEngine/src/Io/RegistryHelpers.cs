using Microsoft.Win32;
using System;
using System.IO;
using Valvobex.Atlas.DocXEngine.Maintenance;

namespace Valvobex.Atlas.DocXEngine.Io
{
    /// <summary>
    /// Helpers to get registry values.
    /// </summary>
    public static class RegistryHelpers
    {
        /// <summary>
        /// String specifying the key for the Default Report Template.
        /// </summary>
        /// <returns></returns>
        public static string GetTemplateDefaultRegKey()
        {
            // Builds a "HKEY_CURRENT_USER\SOFTWARE\..." key string in the form Registry.GetValue
            // expects.
            return string.Join("\\", "HKEY_CURRENT_USER", "SOFTWARE", IOHelpers.ValvobexSystemsStr, IOHelpers.ValvobexReportStudioStr);
        }

        /// <summary>
        /// Does a key in registry have a value entry stored?
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool ExistInRegistry(this string key, string value)
        {
            // GetValue returns null for a missing key and "" for a missing value, and both give
            // false. A non-string value makes the cast throw.
            return !string.IsNullOrEmpty((string)Registry.GetValue(key, value, ""));
        }
    }
}
