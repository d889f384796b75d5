/*
 * Lets the user put an insulation alarm on a thermal image from the editor. Until the entry is
 * linked to an alarm, the indoor temperature, outdoor temperature and insulation factor are kept
 * in nullable pending fields. Once InitializeFromAlarm or ApplyTo has linked an alarm, the
 * properties read and write that alarm directly. ApplyTo resets the image's colorization, applies
 * any chosen palette, swaps in a fresh alarm that carries the current values, and adds it to the
 * image. Each input setter also raises change notices for CalculatedLimit and
 * SelectedContrastColor, because both are derived from the inputs.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class EditorInsulationAlarmViewModel : EditorAlarmViewModel
    {
        /// <summary>
        /// Built on the first read of IconBrush and then reused.
        /// </summary>
        private Brush _iconBrush;
        /// <summary>
        /// Null means the user never set this value, so ApplyTo leaves the new alarm's own default
        /// in place.
        /// </summary>
        private double? _indoorTemperature;
        private double? _outdoorTemperature;
        private double? _insulationFactor;

        /// <summary>
        /// Null both when no alarm is linked and when _alarm holds some other kind of alarm.
        /// </summary>
        private InsulationAlarmViewModel InsulationAlarm
        {
            get { return _alarm as InsulationAlarmViewModel; }
        }

        public EditorInsulationAlarmViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple) : base(colorPickMode)
        {
        }

        public override Brush IconBrush
        {
            get
            {
                // The icon is a 16x16 grid of three equal rows: magenta, transparent and cyan. It
                // is frozen when possible, so the one brush can be shared and can no longer be
                // changed.
                if (_iconBrush == null)
                {
                    var rootGrid = new Grid { Width = 16, Height = 16 };
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    var topGrid = new Grid();
                    topGrid.SetValue(Grid.RowProperty, 0);
                    topGrid.Background = new SolidColorBrush(Colors.Magenta);
                    rootGrid.Children.Add(topGrid);

                    var middleGrid = new Grid();
                    middleGrid.SetValue(Grid.RowProperty, 1);
                    middleGrid.Background = new SolidColorBrush(Colors.Transparent);
                    rootGrid.Children.Add(middleGrid);

                    var bottomGrid = new Grid();
                    bottomGrid.SetValue(Grid.RowProperty, 2);
                    bottomGrid.Background = new SolidColorBrush(Colors.Cyan);
                    rootGrid.Children.Add(bottomGrid);

                    _iconBrush = new VisualBrush { Visual = rootGrid };

                    if (_iconBrush.CanFreeze)
                    {
                        _iconBrush.Freeze();
                    }
                }

                return _iconBrush;
            }
        }

        public double CalculatedLimit
        {
            get
            {
                // The limit comes only from a linked alarm. While unlinked it reads 0, because
                // nothing here computes it from the pending inputs.
                if (InsulationAlarm != null)
                    return InsulationAlarm.CalculatedInsulation;

                return 0;
            }
        }

        public double IndoorTemperature
        {
            get
            {
                // Lookup order is the linked alarm, then the pending value, then 0 when neither is
                // set.
                if (InsulationAlarm != null) 
                    return InsulationAlarm.IndoorTemperature;

                if (_indoorTemperature != null)
                    return _indoorTemperature.Value;

                return 0;
            }
            set
            {
                // Without a linked alarm the value is only stored, and it reaches an alarm on the
                // next ApplyTo.
                if (InsulationAlarm != null)
                    InsulationAlarm.IndoorTemperature = value;
                else
                    _indoorTemperature = value;

                // Three notices are raised because a new input changes the computed limit and the
                // contrast color as well as the property itself.
                OnPropertyChanged(() => IndoorTemperature);
                OnPropertyChanged(() => CalculatedLimit);
                OnPropertyChanged(() => SelectedContrastColor);
            }
        }

        public double OutdoorTemperature
        {
            get
            {
                if (InsulationAlarm != null)
                    return InsulationAlarm.OutdoorTemperature;

                if (_outdoorTemperature != null)
                    return _outdoorTemperature.Value;

                return 0;
            }
            set
            {
                // Works the same way as IndoorTemperature: a linked alarm gets the value,
                // otherwise the pending field does.
                if (InsulationAlarm != null)
                    InsulationAlarm.OutdoorTemperature = value;
                else
                    _outdoorTemperature = value;

                OnPropertyChanged(() => OutdoorTemperature);
                OnPropertyChanged(() => CalculatedLimit);
                OnPropertyChanged(() => SelectedContrastColor);
            }
        }

        public double InsulationFactor
        {
            get
            {
                if (InsulationAlarm != null)
                    return InsulationAlarm.InsulationFactor;

                if (_insulationFactor != null)
                    return _insulationFactor.Value;

                return 0;
            }
            set
            {
                // Works the same way as the other inputs. Setting 0 here while unlinked still
                // counts as set, because null, not 0, marks an unset value.
                if (InsulationAlarm != null)
                    InsulationAlarm.InsulationFactor = value;
                else
                    _insulationFactor = value;

                OnPropertyChanged(() => InsulationFactor);
                OnPropertyChanged(() => CalculatedLimit);
                OnPropertyChanged(() => SelectedContrastColor);
            }
        }

        public override string Name
        {
            get
            {
                return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Editing_Colorization_InsulationAlarm");
            }
        }

        public override void ApplyTo(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            // A new alarm is created on every call. Only pending fields that were actually set are
            // copied, and the rest keep the new alarm's own defaults. A connected alarm's values
            // are first taken into the pending fields.
            if (InsulationAlarm != null)
            {
                _indoorTemperature = InsulationAlarm.IndoorTemperature;
                _outdoorTemperature = InsulationAlarm.OutdoorTemperature;
                _insulationFactor = InsulationAlarm.InsulationFactor;
            }

            // The old colorization is cleared before the palette and the new alarm are put in
            // place.
            thermalImage.ResetColorization(false);

            if (Palette != null)
                thermalImage.Palette = Palette;

            // From here on InsulationAlarm refers to the fresh alarm, so the writes below go to it
            // and not to the old one.
            SetAlarmInternal(new InsulationAlarmViewModel());

            if (_indoorTemperature != null)
                InsulationAlarm.IndoorTemperature = _indoorTemperature.Value;

            if (_outdoorTemperature != null)
                InsulationAlarm.OutdoorTemperature = _outdoorTemperature.Value;

            if (_insulationFactor != null)
                InsulationAlarm.InsulationFactor = _insulationFactor.Value;

            // The image gets the same instance the editor keeps, so later property changes show on
            // the image.
            thermalImage.Alarms.Add(_alarm);
        }

        public override bool Validate(PaletteViewModel palette, System.Collections.Generic.IList<IsothermViewModel2> isotherms, System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            // Only what the base check lets through reaches the insulation-specific test.
            if (!base.Validate(palette, isotherms, alarms, enforcePresets))
                return false;

            // Only the first alarm in the list is examined. First throws if the list is empty.
            var firstAlarm = alarms.First().GetAlarm();

            var nativeInsulationAlarm = firstAlarm as Valvobex.Atlas.Image.Alarms.InsulationAlarm;
            // Passes only when that alarm's underlying object is an insulation alarm from the
            // image library.
            return nativeInsulationAlarm != null;
        }

        public override void InitializeFromAlarm(AlarmViewModel alarm)
        {
            // Any other kind of alarm is ignored, and the editor keeps its current state.
            var insulationAlarm = alarm as InsulationAlarmViewModel;

            if (insulationAlarm == null)
            {
                return;
            }

            // After this call, every property getter and setter works directly on this existing
            // alarm.
            SetAlarmInternal(insulationAlarm);
        }
    }
}
