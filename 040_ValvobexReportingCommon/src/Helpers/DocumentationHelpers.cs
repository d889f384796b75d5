/*
 * Supplies the documentation locations: a fixed online address, and an offline page built from a
 * folder that is read from the registry under HKEY_LOCAL_MACHINE\SOFTWARE.
 */
using System;
using System.IO;

using Valvobex.Atlas.DocXEngine.Io;

namespace Valvobex.Reporting.Common.Helpers
{
    public class DocumentationHelpers
    {

        public static string OnlineDocumentationPath()
        {
            return "http://support.example/resources/27eh/";
        }
        public static string OfflineDocumentationPath()
        {
            string sTemp = string.Empty;
            try
            {
                string tempPath = Path.Combine("HKEY_LOCAL_MACHINE", "SOFTWARE", IOHelpers.ValvobexSystemsStr, IOHelpers.AppName);
                // A missing key or value yields null. A non-string value throws on the cast and is
                // caught below.
                sTemp = (string)Microsoft.Win32.Registry.GetValue(tempPath, "Documentation", null);
                if (string.IsNullOrEmpty(sTemp))
                {
                    ViewModels.NotificationsViewModel.Add(
                        Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Common_NoDocumentation_Found"),
                        Models.NotificationType.Information,
                        Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Common_Documentation"),
                        5);
                    // The user has already been notified, so the null or empty value is returned
                    // as it is.
                    return sTemp;
                }

                // For example, a folder C:\Docs becomes C:\Docs\default.htm.
                sTemp = Path.Combine(sTemp, "default.htm");
            }
            catch (Exception ex)
            {
                // The exception is logged and sTemp is returned as it stood at that point.
                Atlas.DocXEngine.Maintenance.Log.Exception(ex, "OfflineDocumentationPath");
            }
            return sTemp;
        }

    }
}
