/*
 * Tests shell view models against a real settings file. The constructor moves the shipped file
 * aside so each test starts without one, and Dispose deletes whatever the test wrote and moves the
 * shipped file back. The privacy tests write their own file, change analytics through the view
 * model and read the change back. The language test switches culture through
 * LanguageSettingsViewModel and Language, and the last test resolves shell text keys through
 * LocText.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using Prism.Events;
using Serilog;
using Unity;
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;
using Valvobex.Cronos.Windows.Shell.Modules.Settings;
using Xunit;

// The tests change the working directory and the UI culture, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valvobex.Cronos.Windows.Shell.Tests
{
    public sealed class ShellTests : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();
        private readonly CultureInfo _previousCulture = Thread.CurrentThread.CurrentUICulture;
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "shelltests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A logger with no sinks, so the code under test can log without producing output.
        /// </summary>
        private readonly ILogger _logger = new LoggerConfiguration().CreateLogger();
        /// <summary>
        /// Where the shipped file waits during a test, beside the original name.
        /// </summary>
        private readonly string _shippedSettings = SystemConfigurationHelper.SettingFileName + ".shipped";

        // The settings file is found beside the program, whatever the working directory is.
        public ShellTests()
        {
            Directory.CreateDirectory(_directory);
            Directory.SetCurrentDirectory(_directory);
            File.Move(SystemConfigurationHelper.SettingFileName, _shippedSettings);
        }

        public void Dispose()
        {
            // Deleted first because File.Move does not overwrite an existing file; deleting a file
            // that does not exist does not throw.
            File.Delete(SystemConfigurationHelper.SettingFileName);
            File.Move(_shippedSettings, SystemConfigurationHelper.SettingFileName);
            Directory.SetCurrentDirectory(_previousDirectory);
            Thread.CurrentThread.CurrentUICulture = _previousCulture;
            // Cleared so that no default UI culture set during a test carries over to threads
            // started later.
            CultureInfo.DefaultThreadCurrentUICulture = null;
            // Deleted last, after the working directory has moved back out of it.
            Directory.Delete(_directory, true);
        }

        private static void WriteSettings(bool analyticsEnabled)
        {
            // The CameraRegistration section is not touched by the privacy view model; the test
            // checks that it survives the save.
            File.WriteAllText(SystemConfigurationHelper.SettingFileName,
                "{ \"Analytics\": { \"Enabled\": " + (analyticsEnabled ? "true" : "false") + " }, " +
                "\"CameraRegistration\": { \"UserProductsUrl\": \"https://register.test/products\" } }");
        }

        [Fact]
        public void PrivacySettingsAreSavedAndReadBack()
        {
            WriteSettings(analyticsEnabled: false);
            var vm = new PrivacySettingsViewModel(_logger, new UnityContainer());
            Assert.False(vm.IsTrackingEnabled);

            vm.IsTrackingEnabled = true;
            // Saving writes Enabled back to the file, which a fresh view model then reads.
            vm.EnableDisableTrackingCommand.Execute();

            Assert.True(SystemConfigurationHelper.GetConfigurationSettings().Analytics.Enabled);
            Assert.True(new PrivacySettingsViewModel(_logger, new UnityContainer()).IsTrackingEnabled);
            Assert.Equal("https://register.test/products",
                SystemConfigurationHelper.GetConfigurationSettings().CameraRegistration.UserProductsUrl);
        }

        [Fact]
        public void PrivacySettingsNeedTheSettingsFile()
        {
            // The constructor moved the file aside, so building the view model without
            // WriteSettings fails with an IO error.
            Assert.ThrowsAny<IOException>(() => new PrivacySettingsViewModel(_logger, new UnityContainer()));
        }

        [Fact]
        public void ChoosingALanguageSwitchesCultureAndRetitlesDialogs()
        {
            var events = new EventAggregator();
            var language = new Language(_logger, events);
            var dialog = new GenericDialogViewModel(events, new UnityContainer()) { TitleResourceKey = "Dialog_Ok" };
            var changed = 0;
            ((INotifyPropertyChanged)dialog).PropertyChanged += (_, e) => changed += e.PropertyName == nameof(dialog.Title) ? 1 : 0;
            var vm = new LanguageSettingsViewModel(_logger, language);

            vm.SelectedCulture = new CultureInfo("fr-FR");

            Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("fr-FR", language.SelectedCulture.Name);
            Assert.Equal(2, changed); // once when the view model starts, once for the choice
            Assert.Equal("OK", dialog.Title); // only the neutral texts are installed
            Assert.Contains(Language.InstalledLanguages, c => c.Name == "en-US");
        }

        [Theory]
        [InlineData("Help", "Help")]
        [InlineData("MenuBarAboutUs", "About")]
        [InlineData("Dialog_Yes", "Yes")]
        [InlineData("View", "View")]
        [InlineData("COMPANY_NAME", "COMPANY_NAME")]
        public void ShellTextsResolveTheKeysTheShellUses(string key, string expected)
        {
            // COMPANY_NAME comes back as its own key text.
            Assert.Equal(expected, LocText.GetString(key));
        }
    }
}
