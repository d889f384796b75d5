/*
 * Code-behind for an options view that builds its XAML, then gives the injected Prism region
 * manager to the settingsTabs element so regions inside it resolve, and logs construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Prism.Navigation.Regions;
using Serilog;

namespace Valvobex.Cronos.Windows.Shell.Settings
{
    public partial class OptionsControl
    {
        private readonly ILogger _logger;

        private OptionsControl()
        {
            this.InitializeComponent();
        }

        public OptionsControl(IRegionManager regionManager, ILogger logger) : this()
        {
            _logger = logger;
            // This relies on the this() chain having run InitializeComponent first, because
            // settingsTabs is only assigned there.
            RegionManager.SetRegionManager(this.settingsTabs, regionManager);
            
            _logger.Information($"[{nameof(OptionsControl)}] Constructor");
        }
    }
}
