/*
 * Builds the list of colorization choices for one thermal image view model and applies the one the
 * user picks. The choices are palettes, preset isotherms and alarms, and a custom alarm. The
 * constructor fills the list only when it is given a ThermalImageViewModel; for any other image
 * the list and the selection stay null and Palettes yields nothing. The list is built in a fixed
 * order: palette editors first, then preset editors, then a match against the image's current
 * palette, isotherms and alarms that picks the starting selection. Setting SelectedColorization
 * pushes the choice onto the image and flags pending changes, and Release tears everything down.
 */
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Wpf.UI.Extensions;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class EditorColorizationManager : Valvobex.Atlas.Wpf.Common.Mvvm.Observable, IRelease
    {
        /// <summary>
        /// Set only by the constructor and cleared by Release. While it is null, no colorization
        /// has been built.
        /// </summary>
        private ThermalImageViewModel _thermalImageViewModel;
        /// <summary>
        /// Holds, in order, one editor per image palette, the above, interval and below isotherms,
        /// the humidity and insulation alarms, and the custom alarm. It stays null until Initialize
        /// runs.
        /// </summary>
        private List<EditorColorizationViewModel> _colorizations;
        private EditorColorizationViewModel _selectedColorization;

        /// <summary>
        /// Filters the list lazily, so each enumeration sees the list as it is at that moment. It
        /// yields nothing before initialization or after Release.
        /// </summary>
        public IEnumerable<EditorPaletteViewModel> Palettes
        {
            get
            {
                if (_colorizations != null)
                {
                    foreach (EditorPaletteViewModel palette in _colorizations.OfType<EditorPaletteViewModel>())
                    {
                        yield return palette;
                    }
                }
            }
        }

        /// <summary>
        /// Any image that is not a ThermalImageViewModel leaves the manager empty, with
        /// Colorizations and SelectedColorization both null.
        /// </summary>
        public EditorColorizationManager(ImageViewModel imageViewModel)
        {
            ThermalImageViewModel thermalImageViewModel = imageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel != null)
            {
                _thermalImageViewModel = thermalImageViewModel;

                Initialize();
            }
        }

        

        private void InitializePalettes()
        {
            foreach (PaletteViewModel palette in _thermalImageViewModel.Palettes)
            {
                EditorPaletteViewModel viewModel = new EditorPaletteViewModel(palette,true);
                // Reference equality marks only the editor that wraps the very palette object the
                // image currently uses, not a palette that merely looks the same.
                if (ReferenceEquals(_thermalImageViewModel.Palette, palette))
                {
                    viewModel.IsSelected = true;
                }
                _colorizations.Add(viewModel);
            }
        }

        private void InitializePresetAlarms()
        {
            // Preset isotherm and alarm editors are added only when the underlying image is a
            // ThermalImage; otherwise the list holds palette editors alone.
            Image.ThermalImage thermalImage = _thermalImageViewModel.Image as Image.ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // Each preset editor starts in simple colour-pick mode on the gray palette.
            EditorAboveIsothermViewModel aboveIsotherm = new EditorAboveIsothermViewModel(Valvobex.Atlas.Wpf.UI.ViewModels.ColorPickMode.Simple);
            aboveIsotherm.Palette = _thermalImageViewModel.GetGrayPalette();
            _colorizations.Add(aboveIsotherm);

            EditorIntervalIsothermViewModel intervalIsotherm = new EditorIntervalIsothermViewModel(Valvobex.Atlas.Wpf.UI.ViewModels.ColorPickMode.Simple);
            intervalIsotherm.Palette = _thermalImageViewModel.GetGrayPalette();
            _colorizations.Add(intervalIsotherm);

            EditorBelowIsothermViewModel belowIsotherm = new EditorBelowIsothermViewModel(Valvobex.Atlas.Wpf.UI.ViewModels.ColorPickMode.Simple);
            belowIsotherm.Palette = _thermalImageViewModel.GetGrayPalette();
            _colorizations.Add(belowIsotherm);

            EditorHumidityAlarmViewModel humidityAlarm = new EditorHumidityAlarmViewModel(Valvobex.Atlas.Wpf.UI.ViewModels.ColorPickMode.Simple);
            humidityAlarm.Palette = _thermalImageViewModel.GetGrayPalette();
            _colorizations.Add(humidityAlarm);

            EditorInsulationAlarmViewModel insulationAlarm = new EditorInsulationAlarmViewModel(Valvobex.Atlas.Wpf.UI.ViewModels.ColorPickMode.Simple);
            insulationAlarm.Palette = _thermalImageViewModel.GetGrayPalette();
            // The insulation editor takes its indoor and outdoor air temperatures from the image's
            // first insulation alarm, if it has one. Otherwise it keeps its own defaults.
            InsulationAlarm imageInsulationAlarm = thermalImage.Alarms.OfType<InsulationAlarm>().FirstOrDefault();
            if (imageInsulationAlarm != null)
            {
                insulationAlarm.IndoorTemperature = imageInsulationAlarm.IndoorAirTemperature;
                insulationAlarm.OutdoorTemperature = imageInsulationAlarm.OutdoorAirTemperature;
            }
            _colorizations.Add(insulationAlarm);

            // The custom alarm editor is added last. SetActiveColorization falls back to it when
            // nothing else matches the image.
            EditorCustomAlarmViewModel customAlarm = new EditorCustomAlarmViewModel();
            _colorizations.Add(customAlarm);
        }

        /// <summary>
        /// Picks the editor that describes the image's current state, with priority alarms, then
        /// isotherms, then palettes, then the custom alarm. Within each group the list order
        /// decides, and the first editor whose Validate accepts the palette, isotherms and alarms
        /// wins. The chosen editor then takes its settings from the image.
        /// </summary>
        private void SetActiveColorization()
        {
            foreach (EditorAlarmViewModel alarmVM in _colorizations.OfType<EditorAlarmViewModel>())
            {
                if (alarmVM.Validate(_thermalImageViewModel.Palette,_thermalImageViewModel.Isotherms,_thermalImageViewModel.Alarms))
                {
                    _selectedColorization = alarmVM;

                    // The humidity editor reads its state from the whole image view model. The
                    // other alarm editors read it from the image's first alarm.
                    if (_selectedColorization is EditorHumidityAlarmViewModel)
                    {
                        (_selectedColorization as EditorHumidityAlarmViewModel).InitializeFromImage(_thermalImageViewModel);
                    }
                    else
                    {
                        alarmVM.InitializeFromAlarm(_thermalImageViewModel.Alarms.First());
                        alarmVM.InitializeFromAlarm(_thermalImageViewModel.Alarms.First());
                    }
                    return;
                }
            }

            foreach (EditorIsothermViewModel isothermVM in _colorizations.OfType<EditorIsothermViewModel>())
            {
                if (isothermVM.Validate(_thermalImageViewModel.Palette, _thermalImageViewModel.Isotherms, _thermalImageViewModel.Alarms))
                {
                    _selectedColorization = isothermVM;

                    // The interval editor reads its state from the image view model. Single-limit
                    // isotherm editors adopt the image's first isotherm directly.
                    if (_selectedColorization is EditorIntervalIsothermViewModel)
                    {
                        (_selectedColorization as EditorIntervalIsothermViewModel).InitializeFromImage(_thermalImageViewModel);
                    }
                    else
                    {
                        isothermVM.InitializeFromIsotherm(_thermalImageViewModel.Isotherms.First());
                    }
                   
                    return;
                }
            }

            foreach (EditorPaletteViewModel paletteVM in _colorizations.OfType<EditorPaletteViewModel>())
            {
                if (paletteVM.Validate(_thermalImageViewModel.Palette, _thermalImageViewModel.Isotherms, _thermalImageViewModel.Alarms))
                {
                    _selectedColorization = paletteVM;
                    return;
                }
            }

            // Nothing else matched, so the custom alarm editor is selected and loads its settings
            // from the image.
            _selectedColorization = _colorizations.SingleOrDefault(c => c is EditorCustomAlarmViewModel);
            (_selectedColorization as EditorCustomAlarmViewModel).InitializeFromImage(_thermalImageViewModel);
            
        }

        /// <summary>
        /// The null check makes building happen once. The order matters because
        /// SetActiveColorization searches the entries that the two earlier steps added.
        /// </summary>
        private void Initialize()
        {
            if (_colorizations == null)
            {
                _colorizations = new List<EditorColorizationViewModel>();
                this.InitializePalettes();
                this.InitializePresetAlarms();
                SetActiveColorization();
            }
        }

        public List<EditorColorizationViewModel> Colorizations
        {
            get
            {
                return _colorizations;
            }
        }

        /// <summary>
        /// Selecting an editor applies it to the image at once. Reassigning the current editor does
        /// nothing and raises no notification.
        /// </summary>
        public EditorColorizationViewModel SelectedColorization
        {
            get
            {
                return _selectedColorization;
            }
            set
            {
                if (value != _selectedColorization)
                {
                    // The previous selection is kept because the custom alarm editor receives it
                    // when it is applied.
                    EditorColorizationViewModel previousColor = _selectedColorization;
                    _selectedColorization = value;
                    if (_selectedColorization is EditorCustomAlarmViewModel)
                    {
                        (_selectedColorization as EditorCustomAlarmViewModel).ApplyTo(_thermalImageViewModel, previousColor);
                    }
                    else
                    {
                        _selectedColorization.ApplyTo(_thermalImageViewModel);
                    }

                    if (_thermalImageViewModel != null)
                    {
                        // Any change of colorization marks the image as having unsaved changes.
                        _thermalImageViewModel.HasPendingChanges = true;
                    }
                    OnPropertyChanged(() => SelectedColorization);
                }
            }
        }

        #region IRelease Members
        /// <summary>
        /// Releases the selection, then every editor in the list, and empties the list. It then
        /// drops the image reference, so the manager behaves as if it was never initialized.
        /// </summary>
        public void Release()
        {
            if (_selectedColorization != null)
            {
                _selectedColorization.Release();
                _selectedColorization = null;
            }
            if (_colorizations != null)
            {
                foreach (EditorColorizationViewModel vm in _colorizations)
                {
                    vm.Release();
                }
                _colorizations.Clear();
                _colorizations = null;
            }
            if (_thermalImageViewModel != null)
            {
                _thermalImageViewModel = null;
            }
        }
        #endregion
    }

    
}
