/*
 * Handlers of the About view's buttons: show the data and security view, or open the terms
 * document or the configured release-notes address.
 */
using System.Configuration;
using System.Diagnostics;
using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;
using Unity;

internal sealed partial class AboutViewModel
{
    private void DataAndSecurityShow()
    {
        // The container resolves the registered delegate, which is invoked immediately.
        _container.Resolve<DisplayDataAndSecurityView>()();
    }

    private void TermsAndConditionsShow()
    {
        Process.Start(new ProcessStartInfo { FileName = TermsAndConditionsDocumentPath, UseShellExecute = true });
    }

    private void ApplicationUpdateReleaseNotesShow()
    {
        Process.Start(new ProcessStartInfo { FileName = ConfigurationManager.AppSettings["ReleaseNotesUrl"], UseShellExecute = true });
    }
}
