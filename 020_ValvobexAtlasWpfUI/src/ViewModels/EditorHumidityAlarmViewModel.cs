/*
 * Editor mode for a humidity alarm that keeps its values either on a wrapped
 * HumidityAlarmViewModel or, when there is none yet, in nullable local fields. Humidity values are
 * shown in percent but stored on the alarm as fractions, so the properties scale by 100 each way.
 * ApplyTo resets the image, copies the current alarm's values into the local fields, creates a new
 * alarm, binds to the image's parameters, writes the values, and adds the alarm to the image.
 * Relative humidity and atmospheric temperature are synced in both directions with the image
 * parameters, while the limit lives only on the alarm. InitializeFromImage adopts an image's
 * existing alarm, and InitializeFromAlarm always throws.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Extensions;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    class EditorHumidityAlarmViewModel : EditorAlarmViewModel
    {
        /// <summary>
        /// The image's parameters, subscribed through SetImageParameters so that their changes flow
        /// into the alarm and edits here flow back.
        /// </summary>
        ParametersViewModel _imageParameters;

        /// <summary>
        /// Used only while no alarm is held, with both humidity values in percent. A null value
        /// means ApplyTo leaves that alarm property at its default.
        /// </summary>
        double? _relativeHumidity;
        double? _relativeHumidityLimit;
        double? _atmosphericTemperature;

        public override void Release()
        {
            base.Release();

            // Unsubscribes from the image parameters; the base Release has already released the
            // alarm and detached from it.
            SetImageParameters(null);

            _iconBrush = null;
        }

        /// <summary>
        /// Null when no alarm is held or when the held alarm is of another type.
        /// </summary>
        HumidityAlarmViewModel HumidityAlarm
        {
            get { return _alarm as HumidityAlarmViewModel; }
        }

        public EditorHumidityAlarmViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple) : base(colorPickMode)
        {
        }

        System.Windows.Media.Brush _iconBrush;

        public override System.Windows.Media.Brush IconBrush
        {
            get
            {
                if (_iconBrush == null)
                {
                    // A 16x16 grid whose rows are split 2:1, giving a transparent top two-thirds
                    // and a green bottom third. It is drawn once through a VisualBrush and frozen
                    // when that is possible.
                    var grid = new Grid { Width = 16, Height = 16 };

                    grid.RowDefinitions.Add(new RowDefinition { Height = new System.Windows.GridLength(2, System.Windows.GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });

                    var bottomGrid = new Grid();
                    bottomGrid.SetValue(Grid.RowProperty, 1);
                    bottomGrid.Background = new SolidColorBrush(Colors.Green);
                    grid.Children.Add(bottomGrid);

                    var topGrid = new Grid();
                    topGrid.SetValue(Grid.RowProperty, 0);
                    topGrid.Background = new SolidColorBrush(Colors.Transparent);
                    grid.Children.Add(topGrid);

                    _iconBrush = new VisualBrush { Visual = grid };

                    if (_iconBrush.CanFreeze)
                        _iconBrush.Freeze();
                }

                return _iconBrush;
            }
        }

        /// <summary>
        /// Gets the calculated limit for this alarm.
        /// </summary>
        public double CalculatedLimit
        {
            get
            {
                // Without an alarm there is nothing to calculate from, so the value is 0.
                if (HumidityAlarm != null)
                {
                    return HumidityAlarm.CalculatedLimit;
                }

                return 0;
            }
        }

        public double RelativeHumidity
        {
            get
            {
                if (HumidityAlarm != null)
                {
                    // Fraction to percent, for example 0.65 becomes 65.
                    return HumidityAlarm.RelativeHumidity * 100;
                }

                return _relativeHumidity != null ? _relativeHumidity.Value : 0;
            }
            set
            {
                if (HumidityAlarm != null)
                {
                    // Percent to fraction, for example 65 becomes 0.65, written both to the alarm
                    // and to the image parameters. The parameters' change event then writes the
                    // same fraction back into the alarm.
                    var val = value / 100;
                    HumidityAlarm.RelativeHumidity = val;
                    _imageParameters.RelativeHumidity = val;
                }
                else
                {
                    _relativeHumidity = value;
                }

                OnPropertyChanged(() => RelativeHumidity);
                // CalculatedLimit is re-raised because it is read from the alarm, whose inputs
                // just changed.
                OnPropertyChanged(() => CalculatedLimit);
            }
        }

        public double RelativeHumidityLimit
        {
            get
            {
                if (HumidityAlarm != null)
                {
                    return HumidityAlarm.RelativeHumidityLimit * 100;
                }

                return _relativeHumidityLimit != null ? _relativeHumidityLimit.Value : 0;
            }
            set
            {
                if (HumidityAlarm != null)
                {
                    // The limit goes only to the alarm; the image parameters have no counterpart
                    // for it.
                    HumidityAlarm.RelativeHumidityLimit = value / 100;
                }
                else
                {
                    _relativeHumidityLimit = value;
                }

                OnPropertyChanged(() => RelativeHumidityLimit);
                OnPropertyChanged(() => CalculatedLimit);
            }
        }

        public double AtmosphericTemperature
        {
            get
            {
                if (HumidityAlarm != null)
                {
                    return HumidityAlarm.AtmosphericTemperature;
                }

                return _atmosphericTemperature != null ? _atmosphericTemperature.Value : 0;
            }
            set
            {
                if (HumidityAlarm != null)
                {
                    HumidityAlarm.AtmosphericTemperature = value;
                    // Temperature is stored unscaled in both places.
                    _imageParameters.AtmosphericTemperature = value;
                }
                else
                {
                    _atmosphericTemperature = value;
                }

                OnPropertyChanged(() => AtmosphericTemperature);
                OnPropertyChanged(() => CalculatedLimit);
            }
        }

        public override string Name
        {
            get { return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Editing_Colorization_HumidityAlarm"); }
        }

        public override void ApplyTo(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            // The image's colorization is reset before the palette is set and the new alarm is
            // added.
            thermalImage.ResetColorization(false);

            if (Palette != null)
                thermalImage.Palette = Palette;

            // A new alarm is created on every apply. Values come from the local fields below,
            // which take the current values of the previous alarm if there is one.
            if (HumidityAlarm != null)
            {
                // The snapshot reads through the properties, so it is in percent. For example, an
                // alarm humidity of 0.65 becomes a field value of 65, which is divided by 100
                // again below.
                _relativeHumidity = RelativeHumidity;
                _relativeHumidityLimit = RelativeHumidityLimit;
                _atmosphericTemperature = AtmosphericTemperature;
            }

            // Every apply creates a fresh alarm, and SetAlarmInternal moves the PropertyChanged
            // subscription to it.
            SetAlarmInternal(new HumidityAlarmViewModel());

            if (_imageParameters != null)
                _imageParameters.PropertyChanged -= _imageParameters_PropertyChanged;

            SetImageParameters(thermalImage.ParametersViewModel);

            // Fields left null keep the new alarm's own defaults.
            if (_atmosphericTemperature != null)
                HumidityAlarm.AtmosphericTemperature = _atmosphericTemperature.Value;

            if (_relativeHumidity != null)
                HumidityAlarm.RelativeHumidity = _relativeHumidity.Value / 100;

            if (_relativeHumidityLimit != null)
                HumidityAlarm.RelativeHumidityLimit = _relativeHumidityLimit.Value / 100;

            // The alarm is added to the image only after all its values are set.
            thermalImage.Alarms.Add(_alarm);

            if (SelectedColor != null)
            {
                // The color is set and ForceUpdate is called only after the alarm is in the
                // image's list.
                _alarm.ResultingIsotherm.Color = SelectedColor;
                _alarm.ForceUpdate();
            }
        }

        void _imageParameters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes are ignored until an alarm is held.
            if (HumidityAlarm == null)
                return;

            if (e.PropertyName == "RelativeHumidity")
            {
                // Both sides store humidity as a fraction, so no scaling is needed; the percent
                // property is only re-raised for the view.
                HumidityAlarm.RelativeHumidity = _imageParameters.RelativeHumidity;
                OnPropertyChanged(() => RelativeHumidity);
                OnPropertyChanged(() => CalculatedLimit);
            }
            else if (e.PropertyName == "AtmosphericTemperature")
            {
                HumidityAlarm.AtmosphericTemperature = _imageParameters.AtmosphericTemperature;
                OnPropertyChanged(() => AtmosphericTemperature);
                OnPropertyChanged(() => CalculatedLimit);
            }
        }

        public override bool Validate(PaletteViewModel palette, System.Collections.Generic.IList<IsothermViewModel2> isotherms, System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            // The base check requires a palette, exactly one alarm and no isotherms. With presets
            // enforced it also requires the Gray palette and the contrast appearance.
            if (!base.Validate(palette, isotherms, alarms, enforcePresets)) 
                return false;

            // Get the alarm and check if it fits what this module supports
            Atlas.Image.Alarms.Alarm alarm = alarms.First().GetAlarm();

            // The type check is made on the underlying image alarm, not on its view model.
            if (!(alarm is Atlas.Image.Alarms.HumidityAlarm))
                return false;

            return true;
        }

        public void InitializeFromImage(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            // Only the image's first alarm is considered. If it is not a humidity alarm, the
            // method returns and nothing changes.
            var humidityAlarm = thermalImage.Alarms.FirstOrDefault() as HumidityAlarmViewModel; // Accepts null

            if (humidityAlarm == null)
                return;

            SetAlarmInternal(humidityAlarm);
            SetImageParameters(thermalImage.ParametersViewModel);
        }

        void SetImageParameters(ParametersViewModel parameters)
        {
            // Detaches before attaching, so at most one parameters object feeds this instance;
            // passing null only detaches.
            if (_imageParameters != null)
                _imageParameters.PropertyChanged -= _imageParameters_PropertyChanged;

            _imageParameters = parameters;

            if (_imageParameters != null)
                _imageParameters.PropertyChanged += _imageParameters_PropertyChanged;
        }

        public override void InitializeFromAlarm(AlarmViewModel alarm)
        {
            // Always throws; EditorCustomAlarmViewModel sends humidity modules to
            // InitializeFromImage instead.
            throw new System.NotSupportedException("EditorHumidityAlarm needs to be initialized using InitializeFromImage");
        }
    }
}
