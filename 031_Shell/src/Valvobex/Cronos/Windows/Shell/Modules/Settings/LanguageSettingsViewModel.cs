/*
 * A view model that offers the installed cultures and the current culture to the language settings
 * view. Selection changes are written straight through to the shared Language object.
 */
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Infrastructure;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Serilog;
using System.Collections.Generic;
using System.Globalization;

namespace Valvobex.Cronos.Windows.Shell.Modules.Settings
{
    public class LanguageSettingsViewModel : WindowBehaviourViewModel, ILanguageSettings
    {
        private readonly ILogger _logger;
        private readonly Language _language;


        public LanguageSettingsViewModel(ILogger logger, Language language)
        {
            _logger = logger;
            _language = language;

            InstalledCultures = Language.InstalledLanguages;
            // Going through the property setter also writes the current culture back into
            // Language. The value is the same, so nothing changes on load.
            SelectedCulture = _language.SelectedCulture;

            _logger.Information("Language Settings Loaded");
        }


        private CultureInfo _selectedCulture;
        public CultureInfo SelectedCulture
        {
            get => _selectedCulture;
            // The chained assignment stores value in both places. The field receives value itself,
            // not a re-read of Language.SelectedCulture.
            set => _selectedCulture = _language.SelectedCulture = value;
        }


        private List<CultureInfo> _installedCultures;
        public List<CultureInfo> InstalledCultures
        {
            get => _installedCultures;
            private set => _installedCultures = value;
        }
    }
}
