/*
 * View model behind GenericDialog, holding visibility and enablement flags for the OK, Cancel and
 * close buttons and a title looked up from a localization key. The injecting constructor turns all
 * five flags on and subscribes to LanguageChangedEvent so the title is re-read when the language
 * changes. The flags are plain properties that raise no change notification, so they must be set
 * before binding, as GenericDialogService does.
 */
using Valvobex.Cronos.Windows.Shell.Infrastructure.Events;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Prism.Events;
using Unity;

namespace Valvobex.Cronos.Windows.Shell.Dialogs;

/// <summary>
/// Implements the ViewModel of the Generic dialog window.
/// </summary>
public class GenericDialogViewModel
    : WindowBehaviourViewModel
{
    #region Protected fields

    protected readonly IEventAggregator _eventAggregator;
    protected readonly IUnityContainer _container;

    #endregion Protected fields
    #region Private fields

    private bool _isOkVisible;
    private bool _isOkEnabled;
    private bool _isCancelVisible;
    private bool _isCancelEnabled;
    private bool _isCloseVisible;

    private string _titleResourceKey;

    #endregion Private fields

    #region Construction

    /// <summary>
    /// Leaves every flag false, both injected fields null and subscribes to no events.
    /// </summary>
    public GenericDialogViewModel()
        :
        base()
    {
    }

    public GenericDialogViewModel(IEventAggregator eventAggregator, IUnityContainer container)
        : this()
    {
        _eventAggregator = eventAggregator;
        _container = container;

        IsOkVisible = true;
        IsOkEnabled = true;
        IsCancelVisible = true;
        IsCancelEnabled = true;
        IsCloseVisible = true;

        // Only Title is re-raised; the binding then calls its getter, which looks the key up again
        // in the new language.
        eventAggregator.GetEvent<LanguageChangedEvent>()
            .Subscribe(_ => RaisePropertyChanged(nameof(Title)));

    }

    #endregion Construction
    #region Public properties

    public bool IsOkVisible
    {
        get => _isOkVisible;
        set => _isOkVisible = value;
    }

    public bool IsOkEnabled
    {
        get => _isOkEnabled;
        
        set => _isOkEnabled = value;
    }

    public bool IsCancelVisible
    {
        get => _isCancelVisible;

        set => _isCancelVisible = value;
    }

    public bool IsCancelEnabled
    {
        get => _isCancelEnabled;

        set => _isCancelEnabled = value;
    }

    public bool IsCloseVisible
    {
        get => _isCloseVisible;

        set => _isCloseVisible = value;
    }
    
    /// <summary>
    /// Computed on every read; a null or empty key gives an empty string without a lookup.
    /// </summary>
    public string Title => string.IsNullOrEmpty(TitleResourceKey) ? string.Empty : LocText.GetString(TitleResourceKey);

    public string TitleResourceKey
    {
        get => _titleResourceKey;

        set => _titleResourceKey = value;
    }

    #endregion Public properties
}
