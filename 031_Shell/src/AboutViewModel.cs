/*
 * Backs the About window: product name, version, license text and third-party license path are
 * read straight from Product, and a Terms and Conditions file is chosen for the current UI
 * culture. The constructor does all setup in a fixed order. It first decides from the container
 * whether Data and Security is available, then resolves the document path with an English
 * fallback, and only then builds the three commands. As a result, the Data and Security command's
 * can-execute check reads a flag that is already settled.
 */
using System.IO;
using System.Threading;
using System.Windows.Media;
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;
using Valvobex.Cronos.Windows.Shell.Modules.Shared.About;
using Prism.Commands;
using Serilog;
using Unity;

/// <summary>
/// Implements the ViewModel of the About window.
/// </summary>
internal sealed partial class AboutViewModel
    : WindowBehaviourViewModel,
      IAboutViewModel
{
    #region Private fields

    private readonly ILogger _logger;
    private readonly IUnityContainer _container;

    private string _termsAndConditionsDocumentPath;
    private ImageSource _productIcon;

    private DelegateCommand _dataAndSecurityCommand;
    private DelegateCommand _termsAndConditionsCommand;
    private DelegateCommand _applicationUpdateReleaseNotesCommand;

    private bool _IsDataAndSecurityVisible;

    #endregion Private fields

    #region Construction

    public AboutViewModel(ILogger logger, IUnityContainer container)
        : base()
    {
        _logger = logger;
        _container = container;

        _logger.Information("Instantiation");

        // Both the module interface and the view type must be registered; if either is missing the
        // flag is false and DataAndSecurityCommand cannot execute.
        IsDataAndSecurityVisible = container.IsRegistered<IDataAndSecurityModule>() && 
                                   container.IsRegistered<DisplayDataAndSecurityView>();

        // Relative path built from the UI culture name, e.g. de-DE gives
        // TermsAndConditions\de-DE\Terms_and_Conditions.txt; File.Exists resolves it against the
        // process's current directory.
        TermsAndConditionsDocumentPath =
            $@"TermsAndConditions\{Thread.CurrentThread.CurrentUICulture}\Terms_and_Conditions.txt";
        if (!File.Exists(TermsAndConditionsDocumentPath))
        {
            _logger.Warning(
                $"Unable to find Terms & Condition document \"{TermsAndConditionsDocumentPath}\"");

            // The fallback is used as is, with no second existence check.
            TermsAndConditionsDocumentPath = @"TermsAndConditions\en-US\Terms_and_Conditions.txt";   //  Is in English.
        }
        
        // The can-execute delegate reads the flag on every query rather than capturing its value.
        DataAndSecurityCommand             = new DelegateCommand(
            DataAndSecurityShow,
            () => IsDataAndSecurityVisible);
        TermsAndConditionsCommand          = new DelegateCommand(TermsAndConditionsShow);
        ApplicationUpdateReleaseNotesCommand = new DelegateCommand(ApplicationUpdateReleaseNotesShow);
    }

    #endregion Construction
    #region Public properties

    /// <summary>
    /// These four properties have no backing field and are read from Product on every get.
    /// </summary>
    public string ProductName =>
        Product.Name;

    public string ProductVersion =>
        Product.Version;

    public string ProductLicense => Product.LicenseText;
    public string ThirdPartyLicensesDocumentPath => Product.ThirdPartyLicensesDocumentPath;

    public string TermsAndConditionsDocumentPath
    {
        get => _termsAndConditionsDocumentPath;
        private set => _termsAndConditionsDocumentPath = value;
    }

    public ImageSource ProductIcon
    {
        get => _productIcon;

        private set => _productIcon = value;
    }

    public DelegateCommand DataAndSecurityCommand
    {
        get => _dataAndSecurityCommand;

        private set => _dataAndSecurityCommand = value;
    }

    public DelegateCommand TermsAndConditionsCommand
    {
        get => _termsAndConditionsCommand;

        private set => _termsAndConditionsCommand = value;
    }

    public DelegateCommand ApplicationUpdateReleaseNotesCommand
    {
        get => _applicationUpdateReleaseNotesCommand;

        private set => _applicationUpdateReleaseNotesCommand = value;
    }

    public bool IsDataAndSecurityVisible
    {
        get => _IsDataAndSecurityVisible;
        // Stores the value without raising PropertyChanged and without re-querying
        // DataAndSecurityCommand's can-execute state.
        set => _IsDataAndSecurityVisible = value;
    }

    #endregion Public properties
}
