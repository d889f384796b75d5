/*
 * View model for privacy settings. It loads the shell settings once at construction and seeds
 * IsTrackingEnabled from the analytics flag. It also exposes EnableDisableTrackingCommand, which
 * is bound to EnableDisableTracking. IsTrackingEnabled and Settings both raise change notification
 * through SetProperty.
 */
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;
using Prism.Commands;
using Serilog;
using Unity;

/// <summary>
/// Implements the ViewModel of the privacy settings.
/// </summary>
internal sealed partial class PrivacySettingsViewModel
    : WindowBehaviourViewModel,
      IDataAndSecurityModule
{
    #region Public fields

    /// <summary>
    /// Public fields, not properties, so WPF bindings cannot target them and they raise no change
    /// notification.
    /// </summary>
    public IUnityContainer Container;
    public ILogger Logger;

    #endregion Public fields
    #region Private fields

    private bool _isTrackingEnabled;
    private ShellSettings _settings;
    private DelegateCommand _enableDisableTrackingCommand;

    #endregion Private fields

    #region Construction

    public PrivacySettingsViewModel(ILogger logger, IUnityContainer container)
        : base()
    {
        Logger = logger;
        Container = container;

        Settings = SystemConfigurationHelper.GetConfigurationSettings();
        EnableDisableTrackingCommand = new DelegateCommand(EnableDisableTracking);
        // Must follow the Settings assignment because it reads Settings.Analytics; reversing the
        // order would dereference a null Settings.
        IsTrackingEnabled = Settings.Analytics.Enabled;

        Logger.Information("Instantiation");
    }

    #endregion Construction
    #region Public properties

    public bool IsTrackingEnabled
    {
        get => _isTrackingEnabled;
        // SetProperty raises PropertyChanged only when the new value differs from the stored one.
        set => SetProperty(ref _isTrackingEnabled, value, nameof(IsTrackingEnabled));
    }

    public ShellSettings Settings
    {
        get => _settings;
        set => SetProperty(ref _settings, value, nameof(Settings));
    }

    public DelegateCommand EnableDisableTrackingCommand
    {
        get => _enableDisableTrackingCommand;

        private set => _enableDisableTrackingCommand = value;
    }

    #endregion Public properties
}
