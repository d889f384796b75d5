/*
 * Code-behind of the About view that binds the content of the terms, release-notes and
 * data-and-security buttons to localized texts.
 */
using System.Windows;
using System.Windows.Controls;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;

namespace Valvobex.Cronos.Windows.Shell.Modules.Shared.About
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();

            // The buttons named in the XAML exist only after InitializeComponent, so the bindings
            // must come after it.
            new LocText("BUTTON_TERMS_AND_CONDITIONS").SetBinding(TermsButton, ContentControl.ContentProperty);
            new LocText("AUTO_UPDATE_RELEASE_NOTES").SetBinding(ReleaseNotesButton, ContentControl.ContentProperty);
            new LocText("MENU_DATA").SetBinding(DataAndSecurityButton, ContentControl.ContentProperty);
        }
    }
}
