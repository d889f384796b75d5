using System.ComponentModel;
using System.Linq;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Class that adds some standard features to EditorColorizationViewModel important to both Isotherm and Alarms:
    ///  - SetAlarmInternal, handling go-between for selected alarm and referenced alarm
    ///  - Palette selection
    /// </summary>
    public abstract class EditorAlarmViewModel : EditorColorizationViewModel
    {
        protected AlarmViewModel _alarm;

        public ColorPickMode ColorPickMode { get; private set; }
        PaletteViewModel _palette;

        public PaletteViewModel Palette
        {
            get { return _palette; }
            set
            {
                if (value == _palette)
                    return;

                _palette = value;
                OnPropertyChanged(() => Palette);
            }
        }

        IsothermColor _selectedColor;

        public IsothermColor SelectedColor
        {
            get
            {
                // While an alarm is attached, the colour lives on its resulting isotherm. The
                // field only holds a choice made before any alarm exists.
                return _alarm != null ? _alarm.ResultingIsotherm.Color : _selectedColor;
            }
            set
            {
                if (_alarm != null)
                {
                    _alarm.ResultingIsotherm.Color = value;
                    _alarm.ForceUpdate();
                }
                else
                {
                    _selectedColor = value;
                }                

                OnPropertyChanged(() => SelectedColor);
            }
        }

        public IsothermContrastColor SelectedContrastColor
        {
            // Null when the selected colour is not a contrast colour.
            get { return SelectedColor as IsothermContrastColor; }
            set
            {
                if (SelectedColor == value)
                    return;

                SelectedColor = value;

                OnPropertyChanged(() => SelectedContrastColor);
            }
        }

        protected EditorAlarmViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple)
        {
            ColorPickMode = colorPickMode;
        }

        public abstract void InitializeFromAlarm(AlarmViewModel alarm);

        /// <summary>
        /// Moves the PropertyChanged subscription from the old alarm to the new one, so a replaced
        /// alarm no longer raises SelectedColor changes. Passing null only unsubscribes.
        /// </summary>
        protected void SetAlarmInternal(AlarmViewModel alarm)
        {
            if (_alarm != null)
                _alarm.PropertyChanged -= _alarm_PropertyChanged;

            _alarm = alarm;

            if (_alarm != null)
                _alarm.PropertyChanged += _alarm_PropertyChanged;
        }

        void _alarm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new resulting isotherm carries its own colour, so bindings must re-read
            // SelectedColor.
            if (e.PropertyName == "ResultingIsotherm")
                OnPropertyChanged(() => SelectedColor);
        }

        public override bool Validate(PaletteViewModel palette, System.Collections.Generic.IList<IsothermViewModel2> isotherms, System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            if (palette == null || alarms == null)
                return false;

            // Only a single alarm with no isotherms qualifies.
            if (alarms.Count() != 1 || isotherms.Any())
                return false;

            // Must check palette name since the isotherms colort contains info like color, opacity, palette indexes etc.
            // When a preset palette is applied this data is reset, many user-created isotherms are made with other palettes.
            // Note that these check should be done in here and not in IsothermsViewModel for instance since the palette or
            // isotherms may have been changed in the meantime. Since alarms are dependent not only on the isotherm from
            // alarm but each other, so we check this here.
            if (enforcePresets && palette.Name != "Gray")
                return false;

            // Get the isotherm and check if it fits what this module supports
            Isotherm isotherm = alarms.First().GetAlarm().Isotherm;

            if (isotherm == null)
                return false;

            // With presets enforced, only the contrast appearance passes. With
            // enforcePresets false, both the palette and appearance checks are skipped.
            if (enforcePresets && isotherm.Appearance != Appearance.Contrast)
                return false;

            return true;
        }

        public override void Release()
        {
            base.Release();

            if (_palette != null)
            {
                _palette.Release();
                _palette = null;
            }

            if (_alarm != null)
            {
                // The alarm is released first, then SetAlarmInternal(null) removes the
                // subscription.
                _alarm.Release();
                SetAlarmInternal(null);
            }            
        }
    }
}
