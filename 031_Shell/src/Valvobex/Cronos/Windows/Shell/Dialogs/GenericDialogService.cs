/*
 * Factory for GenericDialog instances owned by the application's main window. Create resolves a
 * fresh GenericDialogViewModel from the injected container, sets its title key and button flags,
 * then sizes the dialog. It also hides the button row or close button as requested, and the
 * service keeps a reference to the last dialog it created. Focus looks for an open dialog already
 * showing a given content type, so callers can reuse it rather than create a second one.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Unity;
using Serilog;

namespace Valvobex.Cronos.Windows.Shell.Dialogs;

public class GenericDialogService
{
    private   IUnityContainer _container;

    public   const    int               CONTENT_WIDTH   = 360;
    public   const    int               CONTENT_HEIGHT  = 200;
    /// <summary>
    /// Height removed from the dialog when user interaction is prevented.
    /// </summary>
    public   const    int               BOTTOM_HEIGHT   = 40;

    private GenericDialog _dialog;
    private readonly ILogger _logger;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="logger">Serilog logger for any log output</param>
    public GenericDialogService(ILogger logger)
    {
        _logger = logger;

        _logger.Information("Instantiation");
    }
    
    /// <summary>
    /// Set by Unity property injection when the service is resolved from the container; Create
    /// dereferences it, so an instance built with new has none.
    /// </summary>
    [Dependency]
    public IUnityContainer Container
    {
        get => _container;
        set => _container = value;
    }

    public GenericDialog Create(string titleKey,
        UserControl dialogContent,
        bool useYesNo = false,
        bool preventUserInteraction = false,
        bool showOk = true,
        bool showCancel = true,
        int width = CONTENT_WIDTH,
        int height = CONTENT_HEIGHT)
    {
        var dialogViewModel = Container.Resolve<GenericDialogViewModel>();

        dialogViewModel.TitleResourceKey = titleKey;
        dialogViewModel.IsOkVisible      = showOk;
        dialogViewModel.IsCancelVisible  = showCancel;

        // With preventUserInteraction the bottom strip is subtracted, e.g. the default 200 becomes
        // 160.
        _dialog
            = new GenericDialog(
                    Application.Current.MainWindow, true, useYesNo)
                { ContentWidth  = width,
                  ContentHeight = preventUserInteraction
                      ? height - BOTTOM_HEIGHT
                      : height,
                  DialogContent = dialogContent,
                  DataContext = dialogViewModel
                };

        // With neither button shown the button row is collapsed, but the close button stays
        // visible.
        if (!showOk && !showCancel)
        {
            _dialog.ButtonBorder.Visibility = Visibility.Collapsed;
        }
        // Collapses the button row whatever showOk and showCancel say, and also hides the close
        // button.
        if (preventUserInteraction)
        {
            _dialog.ButtonBorder.Visibility = Visibility.Collapsed;
            _dialog.CloseButton.Visibility  = Visibility.Hidden;
        }

        return _dialog;
    }

    /// <summary>
    /// Reuse an existing dialog if it already exists
    /// </summary>
    /// <typeparam name="T">Type of the found dialog</typeparam>
    /// <returns>True if a window is found and is focused</returns>
    public bool Focus<T>()
        where T : UserControl
    {
        // Hidden but unclosed dialogs are still listed, so one hidden by CloseOrHide can be
        // focused again; only the first match is used.
        var window = Application.Current.Windows.OfType<GenericDialog>().FirstOrDefault(x => x.DialogContent is T);

        if (window == null)
        {
            return false;
        }

        window.Focus();
        return true;
    }
}
