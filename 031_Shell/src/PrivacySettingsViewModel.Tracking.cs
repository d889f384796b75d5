using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;

internal sealed partial class PrivacySettingsViewModel
{
    /// <summary>
    /// Stores the tracking choice in the analytics settings and writes the settings file.
    /// </summary>
    private void EnableDisableTracking()
    {
        Settings.Analytics.Enabled = IsTrackingEnabled;
        Settings.JsonToFile(SystemConfigurationHelper.SettingFileName);
    }
}
