/*
 * Lists the languages from LanguageEntry.All as options of a selection dialog and preselects the
 * one stored in the add-in settings. On OK it writes the chosen culture code back to those
 * settings and stores them to app data.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.Localization;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// Picks the add-in's user interface language; OK stores it in the add-in settings, which take
    /// effect at the next start.
    /// </summary>
    public class LanguageViewModel : SelectionDialogViewModel<LanguageViewModel.LanguageModel>
    {
        public class LanguageModel
        {
            public string CultureCode { get; set; }
            public string Title { get; set; }
        }

        private readonly ObservableCollection<LanguageModel> options;
        private LanguageModel selected;

        public LanguageViewModel()
        {
            options = new ObservableCollection<LanguageModel>(LanguageEntry.All.Select(x => new LanguageModel { CultureCode = x.CultureCode, Title = x.LocalizedName }));
            var settings = Globals.ThisAddIn.Main.Settings;
            // If the stored code is unknown or unset, the first language is chosen; with no
            // languages at all, Selected stays null.
            selected = options.FirstOrDefault(x => x.CultureCode == settings.Language) ?? options.FirstOrDefault();
        }

        public override ObservableCollection<LanguageModel> Options
        {
            get { return options; }
        }

        public LanguageModel Selected
        {
            get { return selected; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        protected override void Ok()
        {
            // With nothing selected the settings are left as they are, but base.Ok still runs.
            if (Selected != null)
            {
                var settings = Globals.ThisAddIn.Main.Settings;
                settings.Language = Selected.CultureCode;
                IOHelpers.StoreToAppData(settings);
            }
            base.Ok();
        }
    }
}
