/*
 * Editor mode that groups five custom isotherm and alarm modes behind one palette list for a
 * thermal image. ApplyTo(image, previous) builds the palette list once, selects the palette
 * matching the image's by name, picks the custom mode of the previous colorization's type (or
 * above-isotherm), copies the previous mode's property values into it, and selecting it applies it
 * to the image. InitializeFromImage instead reads an existing image: it sets the selection fields
 * directly without applying anything, choosing the first alarm module, then the first isotherm
 * module, that accepts the image. Validate always returns false, so this mode never claims an
 * existing colorization itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Extensions;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// ViewModel for handling custom alarms (above, below etc).
    /// Can not be used to initialize colorization.
    /// Remarks: UpdateFromCurrentColorization is used by the editor to make sure that a new mode in the editor
    /// gets the same value as the new mode. Which means that it is important that PropertyNames are correctly set in for instance AboveIsotherm mode.
    /// </summary>
    public class EditorCustomAlarmViewModel : EditorColorizationViewModel
    {
        /// <summary>
        /// Target of every palette and mode apply; set by both ApplyTo and InitializeFromImage and
        /// cleared on Release.
        /// </summary>
        ThermalImageViewModel _image;

        /// <summary>
        /// Built once by InternalInitialize; while it is non-null InternalInitialize does nothing.
        /// </summary>
        List<EditorPaletteViewModel> _palettes;

        EditorPaletteViewModel _selectedPalette;

        public EditorPaletteViewModel SelectedPalette
        {
            get { return _selectedPalette; }
            set
            {
                if (value == _selectedPalette)
                    return;

                _selectedPalette = value;

                // The palette is applied to the image at once, and then every isotherm and alarm
                // mode receives the same palette, so whichever mode is applied next colors with
                // the palette chosen here.
                _selectedPalette.ApplyTo(_image);

                CustomModes.OfType<EditorIsothermViewModel>().ToList().ForEach(i => i.Palette = SelectedPalette.GetPalette());
                CustomModes.OfType<EditorAlarmViewModel>().ToList().ForEach(i => i.Palette = SelectedPalette.GetPalette());

                OnPropertyChanged(() => SelectedPalette);
            }
        }

        public override void Release()
        {
            base.Release();

            // Palettes, modes and both selections are released; the selections are released
            // separately from the lists that contain them.
            _image = null;

            if (_palettes != null)
            {
                foreach (var p in _palettes)
                    p.Release();

                _palettes.Clear();
                _palettes = null;
            }

            if (_customModes != null)
            {
                foreach (var p in _customModes)
                    p.Release();

                _customModes = null;
            }

            if (_selectedCustomMode != null)
            {
                _selectedCustomMode.Release();
                _selectedCustomMode = null;
            }

            if (_selectedPalette != null)
            {
                _selectedPalette.Release();
                _selectedPalette = null;
            }
        }

        /// <summary>
        /// Gets a list of PaletteViewModels.
        /// </summary>
        public List<EditorPaletteViewModel> Palettes
        {
            get { return _palettes; }
            set
            {
                if (value == _palettes)
                    return;

                _palettes = value;
                OnPropertyChanged(() => Palettes);
            }
        }

        IEnumerable<EditorColorizationViewModel> _customModes;

        /// <summary>
        /// Gets a list of available custom modes.
        /// </summary>
        public IEnumerable<EditorColorizationViewModel> CustomModes
        {
            get
            {
                // Built lazily on first read, so SelectedPalette must already be set then, because
                // each mode is created with its palette. The five modes appear in this order,
                // which is also the order InitializeFromImage tries them in.
                return _customModes ?? (_customModes = new List<EditorColorizationViewModel>
                    {
                        new EditorAboveIsothermViewModel(ColorPickMode.Advanced) {Palette = SelectedPalette.GetPalette()},
                        new EditorBelowIsothermViewModel (ColorPickMode.Advanced) {Palette = SelectedPalette.GetPalette()},
                        new EditorIntervalIsothermViewModel (ColorPickMode.Advanced) {Palette = SelectedPalette.GetPalette()},
                        new EditorHumidityAlarmViewModel(ColorPickMode.Advanced) {Palette = SelectedPalette.GetPalette()},
                        new EditorInsulationAlarmViewModel(ColorPickMode.Advanced) {Palette = SelectedPalette.GetPalette()},
                    });
            }
        }

        EditorColorizationViewModel _selectedCustomMode;

        /// <summary>
        /// Gets or sets the selected custom mode (above isotherm, below isotherm, humidity alarm etc).
        /// </summary>
        public EditorColorizationViewModel SelectedCustomMode
        {
            get { return _selectedCustomMode; }
            set
            {
                if (value == _selectedCustomMode)
                    return;

                _selectedCustomMode = value;

                // Choosing a mode immediately applies it to the current image.
                _selectedCustomMode.ApplyTo(_image);

                OnPropertyChanged(() => SelectedCustomMode);
            }
        }

        public override System.Windows.Media.Brush IconBrush
        {
            get
            {
                // A new transparent brush is returned on each read, so this mode shows no icon
                // color.
                return new SolidColorBrush(Colors.Transparent);
            }
        }

        public override string Name
        {
            get { return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Editing_Colorization_CustomAlarm"); }
        }
        /// <summary>
        /// Updates the custom mode of the same type as the current colorization with data taken from it.
        /// </summary>
        /// <param name="current"></param>
        private void UpdateFromCurrentColorization(EditorColorizationViewModel current)
        {
            if (current == null)
                return;

            // Copies every public readable and writable property from the previous colorization
            // onto the custom mode of exactly the same runtime type. Because the types must match,
            // a palette mode or any other type finds no partner and nothing is copied. For
            // example, a previous humidity alarm's RelativeHumidity and Palette values overwrite
            // those of this list's humidity mode, which also replaces the palette that
            // SelectedPalette had just pushed into it.
            Type type = current.GetType();

            foreach (var sub in CustomModes)
            {
                Type subType = sub.GetType();

                if (type != subType)
                    continue;

                var readWriteProperties = from prop in subType.GetProperties()
                                          where prop.CanRead && prop.CanWrite
                                          select prop;

                foreach (var p in readWriteProperties)
                {
                    var p2 = type.GetProperty(p.Name);

                    if (p2 != null && p2.CanRead)
                    {
                        p.SetValue(sub, p2.GetValue(current, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the colorization to the image.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="previousColorization"></param>
        public void ApplyTo(object image, EditorColorizationViewModel previousColorization)
        {
            // Inputs that are not ThermalImageViewModel are ignored without any change.
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            _image = thermalImage;

            InternalInitialize();

            // Determine default selection for editor
            SelectedPalette = Palettes.SingleOrDefault(p => p.Name == _image.Palette.Name);

            EditorColorizationViewModel customModeToSelect;

            // A null previous colorization, or a palette mode, has no custom counterpart, so the
            // above-isotherm mode becomes the default.
            if (previousColorization != null && !(previousColorization is EditorPaletteViewModel))
                customModeToSelect = CustomModes.SingleOrDefault(m => m.GetType() == previousColorization.GetType());
            else
                customModeToSelect = CustomModes.SingleOrDefault(m => m is EditorAboveIsothermViewModel);

            // Values are copied before selection so that the apply triggered by the selection
            // already uses the previous mode's settings.
            UpdateFromCurrentColorization(previousColorization);

            SelectedCustomMode = customModeToSelect;
        }

        void InternalInitialize()
        {
            // Runs once per instance: a later image reuses the palette list built from the first
            // one.
            if (_image == null || _palettes != null)
                return;

            _palettes = new List<EditorPaletteViewModel>();

            foreach (var p in _image.Palettes)
            {
                var editorPalette = new EditorPaletteViewModel(p, false); //Palette has presets disabled
                // Selection is marked by reference equality with the image's current palette.
                if (_image.Palette == p)
                    editorPalette.IsSelected = true;

                _palettes.Add(editorPalette);
            }

            OnPropertyChanged(() => Palettes);
        }

        public override void ApplyTo(object image)
        {
            // Always throws, because choosing a mode needs the previous colorization; callers must
            // use the two-argument overload.
            throw new NotSupportedException("Custom alarm needs to be applied using ApplyTo(object image, EditorColorizationViewModel previousColorization)");
        }

        /// <summary>
        /// Function to initialize this instance from an existing image (used by other systems).
        /// </summary>
        /// <param name="image"></param>
        public void InitializeFromImage(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            _image = thermalImage;

            InternalInitialize();

            // Determine default selection for editor
            _selectedPalette = Palettes.FirstOrDefault(p => p.Name == _image.Palette.Name);
            OnPropertyChanged(() => SelectedPalette);

            // Alarm modes are tried before isotherm modes, and the first one that validates wins.
            // With enforcePresets false, the base alarm check still needs exactly one alarm and no
            // isotherms, but it skips the Gray palette and contrast appearance rules, so user-made
            // alarms match too.
            foreach (EditorAlarmViewModel module in CustomModes.OfType<EditorAlarmViewModel>())
            {
                if (module.Validate(_image.Palette, _image.Isotherms, _image.Alarms, enforcePresets: false))
                {
                    var humidityModule = module as EditorHumidityAlarmViewModel;

                    // The humidity module initializes from the whole image because it also binds
                    // to the image parameters; the other alarm modules take the single alarm.
                    if (humidityModule != null)
                    {
                        humidityModule.InitializeFromImage(_image);
                    }                    
                    else
                    {
                        module.InitializeFromAlarm(_image.Alarms.First());
                    }

                    // The field is set directly, so the matched module is not re-applied and the
                    // image keeps its existing alarm.
                    _selectedCustomMode = module;

                    OnPropertyChanged(() => SelectedCustomMode);                    

                    return;
                }
            }

            foreach (EditorIsothermViewModel module in CustomModes.OfType<EditorIsothermViewModel>())
            {
                if (module.Validate(_image.Palette, _image.Isotherms, _image.Alarms, enforcePresets: false))
                {
                    // The interval module reads from the whole image, while the other isotherm
                    // modules take only the first isotherm.
                    var isothermModule = module as EditorIntervalIsothermViewModel;

                    if (isothermModule != null)
                    {
                        isothermModule.InitializeFromImage(_image);
                    }                    
                    else
                    {
                        module.InitializeFromIsotherm(_image.Isotherms.First());
                    }

                    _selectedCustomMode = module;

                    OnPropertyChanged(() => SelectedCustomMode);

                    // When no module matches, the palette selection is still updated but
                    // SelectedCustomMode keeps its earlier value.
                    return;
                }
            }
        }

        public override bool Validate(PaletteViewModel palette, System.Collections.Generic.IList<IsothermViewModel2> isotherms, System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            // Always false, so this grouping mode is reached only through the explicit ApplyTo and
            // InitializeFromImage calls.
            return false;
        }
    }
}
