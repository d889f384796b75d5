using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.ViewModels
{
    /// <summary>
    /// The About dialog: product name and version.
    /// </summary>
    public class AboutViewModel : BaseDialogViewModel
    {
        public string Title { get; set; }

        public string ProductName { get; set; }

        public string Version
        {
            get { return VersionHelpers.GetSoftwareVersion(); }
        }
    }

    /// <summary>
    /// The check-for-update dialog; it shows the installed version.
    /// </summary>
    public class SoftwareUpdateViewModel : BaseDialogViewModel
    {
        public string Title { get; set; }

        public string CurrentVersion
        {
            get { return VersionHelpers.GetSoftwareVersion(); }
        }
    }

    /// <summary>
    /// The window shown while the application starts.
    /// </summary>
    public class WorkingViewModel : BaseDialogViewModel
    {
    }
}
