/*
 * Reading the selected culture returns the current thread's UI culture. Setting it updates this
 * thread and the default for new threads, logs the change, refreshes localized texts and publishes
 * LanguageChangedEvent. The installed list is built once and starts with English. It then adds
 * each culture whose satellite resources file sits in a sub-folder named after that culture,
 * beside the localization assembly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Prism.Events;
using Serilog;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Events;

namespace Valvobex.Cronos.Windows.Shell.Infrastructure.Localization
{
    /// <summary>
    /// The application's UI language.
    /// </summary>
    public class Language
    {
        private readonly ILogger _logger;
        private readonly IEventAggregator _eventAggregator;

        public Language(ILogger logger, IEventAggregator eventAggregator)
        {
            _logger = logger;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The neutral texts (English) and each culture with a satellite assembly of the texts beside
        /// this assembly.
        /// </summary>
        public static List<CultureInfo> InstalledLanguages { get; } = FindInstalledLanguages();

        public CultureInfo SelectedCulture
        {
            get => Thread.CurrentThread.CurrentUICulture;
            set
            {
                // The current thread changes at once, and the default covers threads that have no
                // UI culture of their own.
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                _logger.Information($"Language set to {value}");

                // LocText.Refresh runs before the event is published, so subscribers act after the
                // refresh.
                LocText.Refresh();
                _eventAggregator.GetEvent<LanguageChangedEvent>().Publish(value);
            }
        }

        private static List<CultureInfo> FindInstalledLanguages()
        {
            var assembly = typeof(ShellLocalization).Assembly;
            var folder = Path.GetDirectoryName(assembly.Location);
            var satellite = assembly.GetName().Name + ".resources.dll";

            // en-US comes first because the neutral texts have no satellite; the length check
            // skips the empty-named invariant culture.
            var languages = new List<CultureInfo> { new CultureInfo("en-US") };
            // For example, a "de" folder beside the assembly that holds its resources file adds
            // German.
            languages.AddRange(CultureInfo.GetCultures(CultureTypes.AllCultures)
                .Where(c => c.Name.Length > 0 && File.Exists(Path.Combine(folder, c.Name, satellite))));
            return languages;
        }
    }
}
