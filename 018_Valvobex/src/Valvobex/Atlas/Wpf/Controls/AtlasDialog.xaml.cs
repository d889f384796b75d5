/*
 * A window that shows any content above OK, Cancel and an optional third button, and records in
 * SelectedButton which button closed it. It can be shown in two ways: WPF ShowDialog, closed by
 * setting DialogResult, or ShowDialogAlt, which opens it with Show and waits in a nested
 * dispatcher frame. The _shownAlt flag tells CloseWith which of the two ways of closing applies.
 * ShowWarningConfirmation builds a ready-made OK/Cancel warning whose content is an
 * AtlasDialogMessage.
 */
using System.Windows;
using System.Windows.Threading;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Modal dialog with OK, Cancel and an optional third button around any content. OK and Third close it
    /// only when the content allows (IAllowCloseOnOk / IAllowCloseOnThird).
    /// </summary>
    public partial class AtlasDialog : Window
    {
        /// <summary>
        /// Which button closed the dialog; it stays Cancel when the window is closed any other way.
        /// </summary>
        public enum DialogButton
        {
            Ok,
            Cancel,
            Third
        }

        /// <summary>
        /// Fixed English defaults, used until a caller sets its own text.
        /// </summary>
        public static readonly DependencyProperty OkTextProperty =
            DependencyProperty.Register("OkText", typeof(string), typeof(AtlasDialog), new PropertyMetadata("OK"));

        public static readonly DependencyProperty CancelTextProperty =
            DependencyProperty.Register("CancelText", typeof(string), typeof(AtlasDialog), new PropertyMetadata("Cancel"));

        /// <summary>
        /// Giving the third button a text shows it.
        /// </summary>
        public static readonly DependencyProperty ThirdTextProperty =
            DependencyProperty.Register("ThirdText", typeof(string), typeof(AtlasDialog),
                new PropertyMetadata(null, (d, e) => ((AtlasDialog)d).IsThirdVisible = !string.IsNullOrEmpty((string)e.NewValue)));

        /// <summary>
        /// The three visibility flags are independent. Setting IsThirdVisible directly after
        /// ThirdText overrides what the ThirdText callback set.
        /// </summary>
        public static readonly DependencyProperty IsOkVisibleProperty =
            DependencyProperty.Register("IsOkVisible", typeof(bool), typeof(AtlasDialog), new PropertyMetadata(true));

        public static readonly DependencyProperty IsCancelVisibleProperty =
            DependencyProperty.Register("IsCancelVisible", typeof(bool), typeof(AtlasDialog), new PropertyMetadata(true));

        /// <summary>
        /// False by default, so the third button stays hidden until ThirdText is given a non-empty
        /// text.
        /// </summary>
        public static readonly DependencyProperty IsThirdVisibleProperty =
            DependencyProperty.Register("IsThirdVisible", typeof(bool), typeof(AtlasDialog), new PropertyMetadata(false));

        /// <summary>
        /// Content can keep the dialog open by implementing IAllowCloseOnOk or IAllowCloseOnThird
        /// and returning false.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(object), typeof(AtlasDialog), new PropertyMetadata(null));

        /// <summary>
        /// Set when shown through ShowDialogAlt, where DialogResult cannot be used.
        /// </summary>
        private bool _shownAlt;

        /// <summary>
        /// The owner may be null; it is also the window ShowDialogAlt disables.
        /// </summary>
        public AtlasDialog(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            // Closing the window by other means counts as Cancel.
            SelectedButton = DialogButton.Cancel;
        }

        public string OkText
        {
            get { return (string)GetValue(OkTextProperty); }
            set { SetValue(OkTextProperty, value); }
        }

        public string CancelText
        {
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }

        public string ThirdText
        {
            get { return (string)GetValue(ThirdTextProperty); }
            set { SetValue(ThirdTextProperty, value); }
        }

        public bool IsOkVisible
        {
            get { return (bool)GetValue(IsOkVisibleProperty); }
            set { SetValue(IsOkVisibleProperty, value); }
        }

        public bool IsCancelVisible
        {
            get { return (bool)GetValue(IsCancelVisibleProperty); }
            set { SetValue(IsCancelVisibleProperty, value); }
        }

        public bool IsThirdVisible
        {
            get { return (bool)GetValue(IsThirdVisibleProperty); }
            set { SetValue(IsThirdVisibleProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        /// <summary>
        /// Only the click handlers and the constructor write this, so callers read it after the
        /// dialog has closed.
        /// </summary>
        public DialogButton SelectedButton { get; private set; }

        /// <summary>
        /// Shows the dialog and waits in a nested dispatcher frame until it closes, instead of ShowDialog;
        /// the owner is disabled meanwhile when <paramref name="disableOwner" /> is set. True when OK closed it.
        /// </summary>
        public bool? ShowDialogAlt(bool disableOwner)
        {
            // This must be set before Show. Setting DialogResult on a window not shown with
            // ShowDialog throws InvalidOperationException, so CloseWith has to call Close instead.
            _shownAlt = true;
            var frame = new DispatcherFrame();
            // Clearing Continue when the window closes lets PushFrame return.
            Closed += (s, e) => frame.Continue = false;

            var owner = Owner;
            if (disableOwner && owner != null)
            {
                owner.IsEnabled = false;
            }

            try
            {
                Show();
                // Blocks here while still pumping messages, until the Closed handler ends the
                // frame.
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                // Runs even if Show or the frame throws, so the owner is not left disabled.
                if (disableOwner && owner != null)
                {
                    owner.IsEnabled = true;
                }
            }

            // Cancel, Third and closing by other means all give false; the result is never null.
            return SelectedButton == DialogButton.Ok;
        }

        /// <summary>
        /// Asks a warning question with OK and Cancel; true when OK was chosen.
        /// </summary>
        public static bool ShowWarningConfirmation(string title, string message, string ok, string cancel, Window owner)
        {
            // The object initializer runs after the constructor, so these texts replace the
            // defaults.
            var dlg = new AtlasDialog(owner)
            {
                Title = title,
                OkText = ok,
                CancelText = cancel
            };
            // Without an owner the window keeps its default start location.
            if (owner != null)
            {
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            dlg.DialogContent = new AtlasDialogMessage
            {
                IconTemplate = dlg.FindResource("WarningIconTemplate") as System.Windows.Controls.ControlTemplate,
                ProblemText = message,
                IconForegroundBrush = ThemeManager.CurrentTheme.IconBrush,
                IconBackgroundBrush = ThemeManager.CurrentTheme.ApplicationBackgroundBrush
            };

            // Only OnOkClick sets DialogResult to true, so only OK returns true.
            return dlg.ShowDialog() == true;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            var allow = DialogContent as IAllowCloseOnOk;
            // On a veto the dialog stays open and SelectedButton keeps its old value.
            if (allow != null && !allow.AllowCloseOnOk())
            {
                return;
            }

            SelectedButton = DialogButton.Ok;
            CloseWith(true);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            SelectedButton = DialogButton.Cancel;
            CloseWith(false);
        }

        private void OnThirdClick(object sender, RoutedEventArgs e)
        {
            var allow = DialogContent as IAllowCloseOnThird;
            if (allow != null && !allow.AllowCloseOnThird())
            {
                return;
            }

            SelectedButton = DialogButton.Third;
            // The third button closes with DialogResult false, the same as Cancel; callers tell
            // the two apart through SelectedButton.
            CloseWith(false);
        }

        private void CloseWith(bool result)
        {
            if (_shownAlt)
            {
                Close();
            }
            else
            {
                // Setting DialogResult closes a window shown with ShowDialog.
                DialogResult = result;
            }
        }
    }
}
