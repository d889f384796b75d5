using System.Windows.Controls;
using Serilog;

namespace Valvobex.Cronos.Windows.Shell.Modules.Settings
{
    /// <summary>
    /// Interaction logic for LanguageSettings.xaml: the language choice of the settings dialog.
    /// </summary>
    public partial class LanguageSettings : UserControl
    {
        public LanguageSettings(ILogger logger)
        {
            InitializeComponent();

            logger.Information($"[{nameof(LanguageSettings)}] Constructor");
        }
    }
}
