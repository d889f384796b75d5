/*
 * Plain classes that mirror the sections of the settings.json file found in the Settings folder
 * under the application base directory. GetConfigurationSettings reads that whole file and hands
 * the text to the JsonToItem extension, which deserializes it with System.Text.Json default
 * options. Property names must therefore match the JSON keys exactly, because the defaults are
 * case-sensitive. A section that is missing from the file leaves its property null. JsonToFile is
 * the reverse path and reports failure through its return value instead of throwing.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity
{
    public class Analytics
    {
        public bool Enabled { get; set; }
        public bool IsDevelopment { get; set; }
    }

    public class ApplicationUpdate
    {
        public int CheckFrequencyMinutes { get; set; }
    }

    public class CameraFirmwareUpdate
    {
        public int CacheRefreshInterval { get; set; }
        public int NotificationFrequencyMinutes { get; set; }
        public string ManifestUrl { get; set; }
        public string TechnicalSupportUrl { get; set; }
        public string CustomerSupportUrl { get; set; }
        public int NetworkCheckIntervalSeconds { get; set; }
        public bool UseDevelopment { get; set; }
    }

    public class CameraRegistration
    {
        public string CheckUrl { get; set; }
        public string RegisterUrl { get; set; }
        public string UserProductsUrl { get; set; }
        public bool Skip { get; set; }
    }

    public class LoginNotification
    {
        public int FrequencyMinutes { get; set; }
    }

    public class ShellSettings
    {
        public Analytics Analytics { get; set; }
        public SsoConfig SsoConfig { get; set; }
        public ApplicationUpdate ApplicationUpdate { get; set; }
        public LoginNotification LoginNotification { get; set; }
        public CameraRegistration CameraRegistration { get; set; }
        public CameraFirmwareUpdate CameraFirmwareUpdate { get; set; }
    }

    public class SsoConfig
    {
        public string AzureAdB2CHostname { get; set; }
        public string Tenant { get; set; }
        public string ClientId { get; set; }
        public string[] ApiScopes { get; set; }
        public string RedirectUri { get; set; }
        public string SignUpSignInPolicy { get; set; }
        public string EditProfilePolicy { get; set; }
        public string ResetPasswordPolicy { get; set; }

        // These are all computable properties. While the property *could* be modified,
        // concat'ing a modified property would be unexpected.
        public string SignUpSignInAuthority => $"{AzureAdB2CHostname}/{Tenant}/{SignUpSignInPolicy}";
        /// <summary>
        /// A null part becomes an empty segment, so a Tenant of "t", a hostname of "h" and a null
        /// policy give "h/t/".
        /// </summary>
        public string EditProfileAuthority => $"{AzureAdB2CHostname}/{Tenant}/{EditProfilePolicy}";
        public string ResetPasswordAuthority => $"{AzureAdB2CHostname}/{Tenant}/{ResetPasswordPolicy}";
    }

    public static class SystemConfigurationHelper
    {
        /// <summary>
        /// Resolved against the application base folder, so the result does not depend on
        /// the working directory the process starts in.
        /// </summary>
        public static string SettingFileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings", "settings.json");

        /// <summary>
        /// A missing file or malformed JSON throws out of this method. Neither error is caught
        /// here.
        /// </summary>
        public static ShellSettings GetConfigurationSettings()
        {
            // Path.Combine with a single element returns that path unchanged, so this reads
            // SettingFileName as it is.
            var json = File.ReadAllText(Path.Combine(new[]
                {SettingFileName }));
            return json.JsonToItem<ShellSettings>();
        }

        /// <summary>
        /// Returns null for a reference type when the text is the JSON literal null. Throws
        /// JsonException when the text is not valid JSON for T.
        /// </summary>
        public static T JsonToItem<T>(this string jsonString)
        {
            return JsonSerializer.Deserialize<T>(jsonString);
        }

        /// <summary>
        /// Any exception, from serialization or from the file write, is swallowed and reported as
        /// false. With format false, null options are passed and the output is compact JSON.
        /// </summary>
        public static bool JsonToFile<T>(this T sender, string fileName, bool format = true)
        {
            var success = true;

            try
            {
                var options = new JsonSerializerOptions { WriteIndented = true };
                File.WriteAllText(fileName, JsonSerializer.Serialize(sender, format ? options : null));
            }
            catch
            {
                success = false;
            }
            return success;
        }
    }
}
