/*
 * Code-behind of a reusable dialog whose body, size and button alignment are dependency properties
 * the XAML can bind to. The constructor finds the owning window by walking up from a given
 * element, picks either OK/Cancel or Yes/No localized button texts, and records whether the dialog
 * is modal. Close requests coming from BaseWindow become hiding the window. An OK press on a modal
 * dialog also sets DialogResult to true.
 */
using System.Windows;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Dialogs;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;

namespace Valvobex.Cronos.Windows.Shell.Dialogs;

/// <summary>
/// Interaction logic for GenericDialog.xaml
/// </summary>
public partial class GenericDialog
    : BaseWindow
{
    public static readonly DependencyProperty ButtonAlignmentProperty =
        DependencyProperty.Register(
            nameof(ButtonAlignment),
            typeof(HorizontalAlignment),
            typeof(GenericDialog),
            new UIPropertyMetadata(HorizontalAlignment.Right));

    /// <summary>
    /// Defaults to 0, which makes BorderWidth -20 until a width is assigned.
    /// </summary>
    public static readonly DependencyProperty ContentWidthProperty =
        DependencyProperty.Register(
            nameof(ContentWidth),
            typeof(int),
            typeof(GenericDialog),
            new UIPropertyMetadata(0));

    public static readonly DependencyProperty ContentHeightProperty =
        DependencyProperty.Register(
            nameof(ContentHeight),
            typeof(int),
            typeof(GenericDialog),
            new UIPropertyMetadata(0));

    public static readonly DependencyProperty DialogContentProperty =
        DependencyProperty.Register(
            nameof(DialogContent),
            typeof(object),
            typeof(GenericDialog),
            new UIPropertyMetadata());

    /// <summary>
    /// The initialiser is overwritten in the constructor by the modal argument, which itself
    /// defaults to true.
    /// </summary>
    private readonly bool   _modal         = true;
    private readonly string _okText;
    private readonly string _cancelText;

    #region Construction

    public GenericDialog(FrameworkElement ownerElement, bool modal = true, bool useYesNo = false)
    {
        // Runs first so XAML-defined elements exist before properties are set on them.
        InitializeComponent();

        ButtonAlignment = HorizontalAlignment.Right;

        // A null element, or one with no Window among its logical parents, leaves Owner null.
        Owner = GetParentWindow(ownerElement);

        if (useYesNo)
        {
            _okText = LocText.GetString("Dialog_Yes");
            _cancelText = LocText.GetString("Dialog_No");
        }
        else
        {
            _okText = LocText.GetString("Dialog_Ok");
            _cancelText = LocText.GetString("Dialog_Cancel");
        }
        
        _modal = modal;
    }

    #endregion

    #region Dependency Properties

    public HorizontalAlignment ButtonAlignment
    {
        get => (HorizontalAlignment)GetValue(ButtonAlignmentProperty);
        set => SetValue(ButtonAlignmentProperty, value);
    }

    #endregion Dependency Properties
    #region Properties

    public string OkText => _okText;
    public string CancelText => _cancelText;

    public int ContentWidth
    {
        get => (int)GetValue(ContentWidthProperty);
        set => SetValue(ContentWidthProperty, value);
    }

    /// <summary>
    /// Derived on each read, e.g. ContentWidth 360 gives 340; as a plain property it raises no
    /// notification when ContentWidth changes.
    /// </summary>
    public int BorderWidth => ContentWidth - 20;

    public int ContentHeight
    {
        get => (int)GetValue(ContentHeightProperty);
        set => SetValue(ContentHeightProperty, value);
    }

    /// <summary>
    /// ContentHeight 200 gives 180; a service-reduced height of 160 gives 140.
    /// </summary>
    public int BorderHeight => ContentHeight - 20;

    public object DialogContent
    {
        get => GetValue(DialogContentProperty);
        set => SetValue(DialogContentProperty, value);
    }

    #endregion Properties
    #region Private and protected methods

    /// <summary>
    /// Recurses up Parent links until a Window is found. It returns null if the element is null,
    /// has no parent, or has a parent that is not a FrameworkElement, because the as-cast then
    /// passes null to the next call.
    /// </summary>
    private static Window GetParentWindow(FrameworkElement element)
    {
        if (element == null)
        {
            return null;
        }

        return element is Window
            ? element as Window
            : element.Parent is null
                ? null
                : GetParentWindow(element.Parent as FrameworkElement);
    }

    /// <summary>
    /// Brings the Dialog to close or hides it.
    /// </summary>
    /// <param name="button">The button that caused the closing.</param>
    protected override void CloseOrHide(object button)
    {
        // DialogResult is set only if it is not already true, the trigger is Buttons.Ok and the
        // dialog is modal; any other button, or the null sent by minimize or Escape, leaves it
        // unchanged.
        if (DialogResult != true &&
            button is Buttons { } convertedButton &&
            convertedButton == Buttons.Ok &&
            _modal)
        {
            DialogResult = true;
        }
        // Every path hides the window instead of closing it, so the instance stays in
        // Application.Current.Windows and can be found again.
        Visibility = Visibility.Hidden;
    }

    #endregion Private and protected methods
}
