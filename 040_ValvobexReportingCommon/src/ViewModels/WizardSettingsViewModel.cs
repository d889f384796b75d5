/*
 * Edits the report wizard's settings in a dialog. The constructor copies the boolean options from
 * wizard.Settings into bindable properties and fills the temperature and distance unit lists. The
 * folder and language properties load lazily from settings on first read. Each setter skips an
 * equal value and raises PropertyChanged otherwise, so bound controls update only on real changes.
 * Nothing is written back until Ok runs: it copies each property into wizard.Settings, switches
 * the UI culture when the language changed, stores the templates path separately through
 * TemplateSettings, and then persists the settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Localization;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Atlas.DocXEngine.Io;

namespace Valvobex.Reporting.Common.ViewModels
{
    public class WizardSettingsViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Source of the settings being edited and of the generator queried for template units. It
        /// is read in the constructor, in the lazy getters and in Ok.
        /// </summary>
        private StateWizardViewModel wizard;
        /// <summary>
        /// Cached language choice; stays null until the Language getter first resolves it from
        /// settings.
        /// </summary>
        private LanguageEntry languageEntry;
        private string reportsFolder;

        private string imagesFolder;
        private ICommand changeImagesFolderCommand;
        private ICommand changeReportsFolderCommand;
        private string templatesFolder;
        /// <summary>
        /// Templates path as last loaded from TemplateSettings. Ok compares against it so the path
        /// is written back only when it changed.
        /// </summary>
        private string originalTemplatesFolder;
        private ICommand changeTemplatesFolderCommand;
        /// <summary>
        /// Evaluated once, when the instance is created. The reset command and its enabled check
        /// both use this value.
        /// </summary>
        private string defaultTemplatesPath = IOHelpers.GetDefaultTemplatesPath();
        private ICommand resetTemplatesFolderToDefaultCommand;
        private bool doNotAskForReportProperties;
        /// <summary>
        /// Starts as true, but the constructor overwrites it from settings.
        /// </summary>
        private bool promptForReportFileName = true;
        private bool closeWhenGenerated;
        private bool autoAddVisualsToThermals;
        private bool deleteImagesAfterImport;
        private bool overwriteExistingImages;
        private bool useCameraOverlay;
        /// <summary>
        /// Backing field of RemoveUnusedEntries, despite the different name.
        /// </summary>
        private bool removeUnusedTableRows;
        private ObservableCollection<UnitSelectionModel> temperatureUnits;
        private UnitSelectionModel selectedTemperatureUnit;
        private ObservableCollection<UnitSelectionModel> distanceUnits;
        private UnitSelectionModel selectedDistanceUnit;
        private bool preferTemplateUnits;

        /// <summary>
        /// The wizard field must be assigned before LoadUnits, because LoadUnits reads
        /// wizard.Settings. Folder and language values are not copied here; their getters fall back
        /// to settings on first read.
        /// </summary>
        public WizardSettingsViewModel(StateWizardViewModel wizard)
        {
            this.wizard = wizard;
            var settings = wizard.Settings;
            DoNotAskForReportProperties = settings.DoNotShowReportProperties;
            PromptForReportFileName = settings.PromptForReportFileName;
            CloseWhenGenerated = settings.CloseWhenGenerated;
            AutoAddVisualsToThermals = settings.AutoAddVisualsToThermals;
            PreferTemplateUnits = settings.PreferTemplateUnits;
            DeleteImagesAfterImport = settings.DeleteImagesAfterImport;
            OverwriteExistingImages = settings.OverwriteExistingImages;
            UseCameraOverlay = settings.UseCameraOverlay;
            RemoveUnusedEntries = settings.RemoveUnusedEntries;
            LoadUnits();
        }

        public LanguageEntry Language
        {
            get
            {
                if (languageEntry == null)
                {
                    // Takes the first entry whose CultureCode equals the stored language by
                    // ordinal comparison; no match leaves the field null.
                    languageEntry = LanguageEntry.All.Where(x => x.CultureCode == wizard.Settings.Language).FirstOrDefault();
                }
                if (languageEntry == null)
                {
                    // Falls back to the first known language when the stored code matches none;
                    // First throws if LanguageEntry.All is empty.
                    languageEntry = LanguageEntry.All.First();
                }
                return languageEntry;
            }
            set
            {
                // Compares references, so a distinct entry with the same culture still counts as a
                // change.
                if (languageEntry == value)
                {
                    return;
                }
                languageEntry = value;
                OnPropertyChanged(() => Language);
            }
        }


        /// <summary>
        /// The same array the Language getter searches, offered as the list of choices.
        /// </summary>
        public LanguageEntry[] Languages
        {
            get
            {
                return LanguageEntry.All;
            }
        }

        public string ReportsFolder
        {
            get
            {
                // A cached path that no longer passes ValidatePath is dropped, and the stored
                // setting is used instead. The value taken from settings is returned as is. This
                // getter changes the field without raising PropertyChanged.
                if (!WizardSettings.ValidatePath(reportsFolder))
                {
                    reportsFolder = null;
                }

                if (reportsFolder == null)
                {
                    reportsFolder = wizard.Settings.ReportsFolder;
                }

                return reportsFolder;
            }
            set
            {
                // Ordinal, case-sensitive comparison; a path that differs only in case counts as a
                // change and is notified.
                if (string.Equals(reportsFolder, value))
                {
                    return;
                }
                reportsFolder = value;
                OnPropertyChanged(() => ReportsFolder);
            }
        }

        public string ImagesFolder
        {
            get
            {
                // Same validate-then-fall-back rule as ReportsFolder, with
                // wizard.Settings.ImagesFolder as the source.
                if (!WizardSettings.ValidatePath(imagesFolder))
                {
                    imagesFolder = null;
                }

                if (imagesFolder == null)
                {
                    imagesFolder = wizard.Settings.ImagesFolder;
                }

                return imagesFolder;
            }
            set
            {
                if (string.Equals(imagesFolder, value))
                {
                    return;
                }
                imagesFolder = value;
                OnPropertyChanged(() => ImagesFolder);
            }
        }

        public ICommand ChangeImagesFolderCommand
        {
            get
            {
                // Created on first access and then cached, so bindings always get the same command
                // instance.
                return changeImagesFolderCommand ?? (changeImagesFolderCommand = new DelegateCommand(ChangeImagesFolder));
            }
        }

        private void ChangeImagesFolder()
        {
            // Opens the folder browser at the current images folder and assigns its result through
            // the setter. A result that fails ValidatePath is replaced by the stored setting on
            // the next read.
            ImagesFolder = BrowseHelpers.BrowseForFolder(LocText.GetString("Wizard_Settings_SelectImagesFolder"), ImagesFolder);
        }


        public ICommand ChangeReportsFolderCommand
        {
            get
            {
                return changeReportsFolderCommand ?? (changeReportsFolderCommand = new DelegateCommand(ChangeReportsFolder));
            }
        }

        private void ChangeReportsFolder()
        {
            // Same flow as ChangeImagesFolder, applied to the reports folder.
            ReportsFolder = BrowseHelpers.BrowseForFolder(LocText.GetString("Wizard_Settings_SelectReportsFolder"), ReportsFolder);
        }
        /// <summary>
        /// Unlike the other folders, the fallback value comes from TemplateSettings rather than
        /// wizard.Settings.
        /// </summary>
        public string TemplatesFolder
        {
            get
            {
                if (!WizardSettings.ValidatePath(templatesFolder))
                {
                    templatesFolder = null;
                }
                if (templatesFolder == null)
                {
                    // The fallback also resets originalTemplatesFolder, so a value the user has
                    // not edited does not count as a change in Ok.
                    var current = TemplateSettings.GetCurrent();
                    templatesFolder = originalTemplatesFolder = current.TemplatesPath;
                }
                return templatesFolder;
            }
            set
            {
                if (string.Equals(templatesFolder, value))
                {
                    return;
                }
                templatesFolder = value;
                OnPropertyChanged(() => TemplatesFolder);
            }
        }
        public ICommand ChangeTemplatesFolderCommand
        {
            get
            {
                return changeTemplatesFolderCommand ?? (changeTemplatesFolderCommand = new DelegateCommand(ChangeTemplatesFolder));
            }
        }
        private void ChangeTemplatesFolder()
        {
            TemplatesFolder = BrowseHelpers.BrowseForFolder(LocText.GetString("Wizard_Settings_SelectTemplatesFolder"), TemplatesFolder);
        }
        public ICommand ResetTemplatesFolderToDefaultCommand
        {
            get
            {
                // Enabled only while the current templates folder differs from the default,
                // ignoring case. ListenOn is given TemplatesFolder, the property this check reads.
                // With the default selected the reset is disabled; after browsing to another
                // folder it becomes enabled.
                return resetTemplatesFolderToDefaultCommand ?? (resetTemplatesFolderToDefaultCommand = new DelegateCommand(ResetTemplatesFolderToDefault, () => !String.Equals(defaultTemplatesPath, TemplatesFolder, StringComparison.InvariantCultureIgnoreCase)).ListenOn(this, x => x.TemplatesFolder));
            }
        }
        private void ResetTemplatesFolderToDefault()
        {
            // Goes through the setter, so PropertyChanged fires and the reset command's check sees
            // the new value.
            TemplatesFolder = defaultTemplatesPath; 
        }

        /// <summary>
        /// Maps to settings.DoNotShowReportProperties under a different name; Ok writes it last,
        /// just before the settings are stored.
        /// </summary>
        public bool DoNotAskForReportProperties
        {
            get
            {
                return doNotAskForReportProperties;
            }
            set
            {
                if (doNotAskForReportProperties == value)
                {
                    return;
                }
                doNotAskForReportProperties = value;
                OnPropertyChanged(() => DoNotAskForReportProperties);
            }
        }

        public bool PromptForReportFileName
        {
            get
            {
                return promptForReportFileName;
            }
            set
            {
                if (promptForReportFileName == value)
                {
                    return;
                }
                promptForReportFileName = value;
                OnPropertyChanged(() => PromptForReportFileName);
            }
        }

        public bool CloseWhenGenerated
        {
            get
            {
                return closeWhenGenerated;
            }
            set
            {
                if (closeWhenGenerated == value)
                {
                    return;
                }
                closeWhenGenerated = value;
                OnPropertyChanged(() => CloseWhenGenerated);
            }
        }

        public bool AutoAddVisualsToThermals
        {
            get
            {
                return autoAddVisualsToThermals;
            }
            set
            {
                if (autoAddVisualsToThermals == value)
                {
                    return;
                }
                autoAddVisualsToThermals = value;
                OnPropertyChanged(() => AutoAddVisualsToThermals);
            }
        }

        public bool DeleteImagesAfterImport
        {
            get
            {
                return deleteImagesAfterImport;
            }
            set
            {
                if (deleteImagesAfterImport == value)
                {
                    return;
                }
                deleteImagesAfterImport = value;
                OnPropertyChanged(() => DeleteImagesAfterImport);
            }
        }

        public bool OverwriteExistingImages
        {
            get
            {
                return overwriteExistingImages;
            }
            set
            {
                if (overwriteExistingImages == value)
                {
                    return;
                }
                overwriteExistingImages = value;
                OnPropertyChanged(() => OverwriteExistingImages);
            }
        }
        public bool UseCameraOverlay
        {
            get
            {
                return useCameraOverlay;
            }
            set
            {
                if (useCameraOverlay == value)
                {
                    return;
                }
                useCameraOverlay = value;
                OnPropertyChanged(() => UseCameraOverlay);
            }
        }
        /// <summary>
        /// Public name differs from its backing field removeUnusedTableRows; both map to
        /// settings.RemoveUnusedEntries.
        /// </summary>
        public bool RemoveUnusedEntries
        {
            get
            {
                return removeUnusedTableRows;
            }
            set
            {
                if (removeUnusedTableRows == value)
                {
                    return;
                }
                removeUnusedTableRows = value;
                OnPropertyChanged(() => RemoveUnusedEntries);
            }
        }

        /// <summary>
        /// Parses the stored unit name. Null, empty, whitespace or unparsable text falls back to a
        /// default chosen from the current UI culture.
        /// </summary>
        internal static TemperatureUnit GetTemperatureUnit(string temperatureUnitText = null)
        {
            if (!string.IsNullOrWhiteSpace(temperatureUnitText))
            {
                TemperatureUnit temperatureUnit;
                // Enum.TryParse is case-sensitive here, so "celsius" fails while "Celsius" parses;
                // TryParse also accepts numeric text.
                if (Enum.TryParse(temperatureUnitText, out temperatureUnit))
                {
                    return temperatureUnit;
                }
            }
            // Substring test on the lower-cased culture name: "en-US" gives Fahrenheit, "de-DE"
            // gives Celsius, and the empty invariant culture name gives Celsius.
            if (!CultureInfo.CurrentUICulture.Name.ToLowerInvariant().Contains("en"))
            {
                return TemperatureUnit.Celsius;
            }
            return TemperatureUnit.Fahrenheit;
        }

        /// <summary>
        /// Same parse-then-culture fallback as GetTemperatureUnit: Feet when the culture name
        /// contains "en", Meter otherwise.
        /// </summary>
        internal static DistanceUnit GetDistanceUnit(string distanceUnitText = null)
        {
            if (!string.IsNullOrWhiteSpace(distanceUnitText))
            {
                DistanceUnit distanceUnit;
                if (Enum.TryParse(distanceUnitText, out distanceUnit))
                {
                    return distanceUnit;
                }
            }
            if (!CultureInfo.CurrentUICulture.Name.ToLowerInvariant().Contains("en"))
            {
                return DistanceUnit.Meter;
            }
            return DistanceUnit.Feet;
        }

        /// <summary>
        /// Rebuilds both unit lists from their enum values and preselects the unit stored in
        /// settings. Clear keeps repeated calls from adding duplicates.
        /// </summary>
        private void LoadUnits()
        {
            TemperatureUnits.Clear();
            foreach (var value in Enum.GetValues(typeof(TemperatureUnit)))
            {
                // An enum value with no case below keeps this empty title.
                var title = string.Empty;
                switch ((TemperatureUnit)value)
                {
                    case TemperatureUnit.Celsius:
                        title = LT.T("Units_Celsius");
                        break;
                    case TemperatureUnit.Fahrenheit:
                        title = LT.T("Units_Fahrenheits");
                        break;
                    case TemperatureUnit.Kelvin:
                        title = LT.T("Units_Kelvins");
                        break;
                    // Signal is not offered as a choice, so it is skipped rather than added with
                    // an empty title.
                    case TemperatureUnit.Signal:
                        continue;
                }
                // Unit is stored boxed as object, so one model class serves both unit kinds; Ok
                // later turns it back into text with ToString.
                TemperatureUnits.Add(new UnitSelectionModel { Title = title, Unit = value });
            }
            var docTempUnit = GetTemperatureUnit(wizard.Settings.TemperatureTextUnit);
            // Picks the entry whose unit equals the stored or culture-derived one. FirstOrDefault
            // yields null when none matches, for example when the stored text parses to Signal,
            // which is not listed.
            SelectedTemperatureUnit = TemperatureUnits.Where(x => x.Unit != null && docTempUnit == (TemperatureUnit)x.Unit).FirstOrDefault();

            DistanceUnits.Clear();
            foreach (var value in Enum.GetValues(typeof(DistanceUnit)))
            {
                var title = string.Empty;
                switch ((DistanceUnit)value)
                {
                    case DistanceUnit.Feet:
                        title = LT.T("Units_Feet");
                        break;
                    case DistanceUnit.Meter:
                        title = LT.T("Units_Meters");
                        break;
                } 
                // Each DistanceUnit value is added; values other than Feet and Meter get an empty
                // title.
                DistanceUnits.Add(new UnitSelectionModel { Title = title, Unit = value });
            }
            var docDistUnit = GetDistanceUnit(wizard.Settings.DistanceTextUnit);
            // Same selection rule as for temperature; the null check on Unit comes before the
            // cast.
            SelectedDistanceUnit = DistanceUnits.Where(x => x.Unit != null && docDistUnit == (DistanceUnit)x.Unit).FirstOrDefault();
        }

        public ObservableCollection<UnitSelectionModel> TemperatureUnits
        {
            // Created lazily so LoadUnits can fill it from the constructor. The instance is never
            // replaced, so bindings stay attached to it.
            get { return temperatureUnits ?? (temperatureUnits = new ObservableCollection<UnitSelectionModel>()); }
        }
        public UnitSelectionModel SelectedTemperatureUnit
        {
            get { return selectedTemperatureUnit; }
            set
            {
                if (selectedTemperatureUnit == value) return;
                selectedTemperatureUnit = value;
                OnPropertyChanged(() => SelectedTemperatureUnit);
            }
        }
        public ObservableCollection<UnitSelectionModel> DistanceUnits
        {
            get { return distanceUnits ?? (distanceUnits = new ObservableCollection<UnitSelectionModel>()); }
        }
        public UnitSelectionModel SelectedDistanceUnit
        {
            get { return selectedDistanceUnit; }
            set
            {
                if (selectedDistanceUnit == value) return;
                selectedDistanceUnit = value;
                OnPropertyChanged(() => SelectedDistanceUnit);
            }
        }

        /// <summary>
        /// Copied from settings.PreferTemplateUnits and back; this class does not use it to choose
        /// units.
        /// </summary>
        public bool PreferTemplateUnits
        {
            get { return preferTemplateUnits; }
            set
            {
                if (preferTemplateUnits == value) return;
                preferTemplateUnits = value;
                OnPropertyChanged(()=>PreferTemplateUnits);
            }
        }

        /// <summary>
        /// Read-only text for the unit reported by the current template analysis. It returns a
        /// localized "not selected" text when any link in Generator, Report, TemplateAnalysis or
        /// the unit itself is null.
        /// </summary>
        public string TemplateTemperatureUnit
        {
            get
            {
                TemperatureUnit? unit = null;
                if (wizard.Generator != null && wizard.Generator.Report != null && wizard.Generator.Report.TemplateAnalysis != null && wizard.Generator.Report.TemplateAnalysis.TemperatureUnit != null)
                {
                    unit = wizard.Generator.Report.TemplateAnalysis.TemperatureUnit.Value;
                }
                if (!unit.HasValue)
                {
                    return LT.T("Units_TemplateUnitNotSelected");
                }
                // Looks the unit up in TemperatureUnits to show its localized title; First
                // requires the unit to be in the list.
                return TemperatureUnits.Where(x => (TemperatureUnit)x.Unit == unit.Value).First().Title;
            }
        }
        public string TemplateDistanceUnit
        {
            get
            {
                DistanceUnit? unit = null;
                if (wizard.Generator != null && wizard.Generator.Report != null && wizard.Generator.Report.TemplateAnalysis != null && wizard.Generator.Report.TemplateAnalysis.DistanceUnit != null)
                {
                    unit = wizard.Generator.Report.TemplateAnalysis.DistanceUnit.Value;
                }
                if (!unit.HasValue)
                {
                    return LT.T("Units_TemplateUnitNotSelected");
                }
                // Same lookup for distance; the cast expects every entry to hold a DistanceUnit.
                return DistanceUnits.Where(x=>(DistanceUnit)x.Unit == unit.Value).First().Title;
            }
        }

        /// <summary>
        /// Writes all edited values back and applies changes to the language and the templates
        /// path. It then persists through wizard.StoreSettings before base.Ok runs.
        /// </summary>
        protected override void Ok()
        {
            var settings = wizard.Settings;
            // Reading the folder properties here applies their fallback, so an invalid edited path
            // writes the stored setting back unchanged.
            settings.ReportsFolder = ReportsFolder;
            settings.PromptForReportFileName = PromptForReportFileName;
            settings.CloseWhenGenerated = CloseWhenGenerated;
            // ToString on the boxed enum gives its name, for example "Meter", which
            // GetDistanceUnit parses back on the next load.
            settings.DistanceTextUnit = SelectedDistanceUnit.Unit.ToString();
            settings.TemperatureTextUnit = SelectedTemperatureUnit.Unit.ToString();
            settings.AutoAddVisualsToThermals = AutoAddVisualsToThermals;
            settings.PreferTemplateUnits = PreferTemplateUnits;

            settings.ImagesFolder = ImagesFolder;
            settings.DeleteImagesAfterImport = DeleteImagesAfterImport;
            settings.OverwriteExistingImages = OverwriteExistingImages;
            settings.UseCameraOverlay = UseCameraOverlay;
            settings.RemoveUnusedEntries = RemoveUnusedEntries;
            // Culture codes are compared ignoring case. Only a real change updates the setting and
            // sets LocalizeDictionary to the new culture, so localized text follows it.
            if (!string.Equals(Language.CultureCode, settings.Language, StringComparison.InvariantCultureIgnoreCase))
            {
                settings.Language = Language.CultureCode;
                LocalizeDictionary.Instance.Culture = new CultureInfo(Language.CultureCode);
            }
            // Ordinal comparison against the path last loaded. Only a changed templates path is
            // written, through TemplateSettings.Store, which is separate from wizard.Settings.
            if (originalTemplatesFolder != TemplatesFolder)
            {
                var current = TemplateSettings.GetCurrent();
                current.TemplatesPath = TemplatesFolder;
                TemplateSettings.Store(current);
            }
            wizard.Settings.DoNotShowReportProperties = DoNotAskForReportProperties;
            // Persists everything written above; base.Ok runs only after the settings are stored.
            wizard.StoreSettings();
            base.Ok();
        }

        /// <summary>
        /// One entry of a unit drop-down: Title is the localized label, and Unit is the boxed
        /// TemperatureUnit or DistanceUnit value that the selection and Ok read.
        /// </summary>
        public class UnitSelectionModel : Observable
        {
            public bool IsDefault { get; set; }
            public string Title { get; set; }
            public object Unit { get; set; }
        }

    }
}
