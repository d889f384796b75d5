/*
 * Binds a thermal image's Scale to WPF properties: minimum, maximum, level, span, a padded outer
 * range and a rendered scale image. The constructor subscribes to the scale's Changed and
 * ScaleImageChanged events and seeds the fields through Init, and Release unhooks those
 * subscriptions. Setting ScaleMin or ScaleMax writes a new Range to the scale, raises
 * PropertyChanged and Changed, and re-renders the image. Update recomputes the padded range,
 * copies the auto-adjust bounds into ScaleMin and ScaleMax when auto adjust is on, and then
 * refreshes the image and the unit string.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Helpers;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using TemperatureUnitHelpers = Valvobex.Atlas.Wpf.UI.Helpers.TemperatureUnitHelpers;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class ScaleViewModel : Observable, IRelease
    {
        #region "Fields"
        /// <summary>
        /// The setters ignore a new value that lies within 0.1 of the current one. For example,
        /// setting ScaleMax from 30.0 to 30.05 does nothing.
        /// </summary>
        public const double ScaleEpsilon = 0.1;
        /// <summary>
        /// Fraction of the span added below and above the scale bounds to give RangeMin and
        /// RangeMax.
        /// </summary>
        public const double MinMaxPadding = 0.1;
        
        private ThermalImage _thermalImage;
        private Scale _scale;
        /// <summary>
        /// Backing delegate for Changed, replaced without locking by the add and remove accessors.
        /// </summary>
        private EventHandler _changed;

        private ImageSource _scaleImage;
        
        private bool _isAutoAdjustEnabled;
        
        /// <summary>
        /// ScaleMax and ScaleMin return these only while _scale is null; otherwise they return the
        /// live Range.
        /// </summary>
        protected double _scaleMax;
        protected double _scaleMin;
        /// <summary>
        /// Level and Span return these local copies. Init does not seed them, so both start at 0.
        /// </summary>
        protected double _level;
        protected double _span;

        private string _temperatureUnit;

        private double _rangeMin;
        private double _rangeMax;
        #endregion


        /// <summary>
        /// Reads thermalImage.Scale and subscribes to it immediately, so neither the image nor its
        /// scale may be null. Because of the subscriptions, the scale keeps this object reachable
        /// until Release is called.
        /// </summary>
        public ScaleViewModel(ThermalImage thermalImage)
        {
            _thermalImage = thermalImage;
            _scale = thermalImage.Scale;
            _scale.Changed += _scale_Changed;
            _scale.ScaleImageChanged += _scale_ScaleImageChanged;
            
            Init();
        }


        #region "Events"
        /// <summary>
        /// Each accessor builds a new combined delegate and publishes it with CompareExchange. It
        /// retries if another thread replaced _changed in the meantime, so no concurrent add or
        /// remove is lost.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                EventHandler eventHandler = _changed;
                EventHandler expected;
                do
                {
                    expected = eventHandler;
                    EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changed, updated, expected);
                }
                while (eventHandler != expected);
            }
            remove
            {
                EventHandler eventHandler = _changed;
                EventHandler expected;
                do
                {
                    expected = eventHandler;
                    EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _changed, updated, expected);
                }
                while (eventHandler != expected);
            }
        }
        #endregion


        #region "Public and Private Methods"
        /// <summary>
        /// Takes the bounds from AutoAdjust when auto adjust is on and from Range otherwise. It
        /// then computes the padded range, renders the image and formats the unit.
        /// </summary>
        private void Init()
        {
            if (_scale != null)
            {
                _isAutoAdjustEnabled = _scale.IsAutoAdjustEnabled;

                if (_isAutoAdjustEnabled)
                {
                    _scaleMax = _scale.AutoAdjust.Maximum;
                    _scaleMin = _scale.AutoAdjust.Minimum;
                }
                else
                {
                    _scaleMax = _scale.Range.Maximum;
                    _scaleMin = _scale.Range.Minimum;
                }

                UpdateRangeMinMax();
                UpdateScaleImage();

                _temperatureUnit = TemperatureUnitHelpers.ToUnitString(_thermalImage.TemperatureUnit);
            }
        }

        /// <summary>
        /// Copying the delegate to a local first means an unsubscribe between the null check and
        /// the call cannot lead to invoking null.
        /// </summary>
        private void RaiseChangedEvent()
        {
            EventHandler eventHandler = _changed;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Widens the active bounds by 10% of their width on each side. For example, bounds of
        /// 20..30 give a padding of 1, so RangeMin becomes 19 and RangeMax 31.
        /// </summary>
        private void UpdateRangeMinMax()
        {
            if (IsAutoAdjustEnabled)
            {
                double padding = CalculateTemperaturePadding(_scale.AutoAdjust.Minimum, _scale.AutoAdjust.Maximum);
                RangeMax = _scale.AutoAdjust.Maximum + padding;
                RangeMin = _scale.AutoAdjust.Minimum - padding;
            }
            else
            {
                // The argument order does not matter, because the padding takes the absolute
                // difference.
                double padding = CalculateTemperaturePadding(ScaleMax, ScaleMin);
                RangeMax = _scale.Range.Maximum + padding;
                RangeMin = _scale.Range.Minimum - padding;
            }
        }

        public void UpdateScaleImage()
        {
            Run.Dispatched(() => // This must not be called on the backgroundworker thread, and is identified usually by an InvalidOperationException with a message like "The calling thread cannot access this object because a different thread owns it.".
            {
                // The using block disposes the Bitmap from _scale.Image once it has been
                // converted.
                using (Bitmap img = _scale.Image)
                {
                    ScaleImage = ImageConverters.ConvertImageToBitmapImage(img);
                }
            });
        }

        /// <summary>
        /// Returns 10% of the distance between the two values, never negative. For example, (20,
        /// 30) and (30, 20) both give 1.0, and equal values give 0.
        /// </summary>
        internal static double CalculateTemperaturePadding(double lowValue, double highValue)
        {
            return Math.Abs((highValue - lowValue) * MinMaxPadding);
        }

        /// <summary>
        /// Returns at once after Release, because Release nulls both fields.
        /// </summary>
        public void Update()
        {
            if (_scale == null || _thermalImage == null)
                return;

            UpdateRangeMinMax();

            // Goes through the ScaleMax and ScaleMin setters. Each setter skips changes smaller
            // than ScaleEpsilon, writes Range, raises Changed and re-renders. The maximum is set
            // before the minimum.
            if (IsAutoAdjustEnabled)
            {
                ScaleMax = _scale.AutoAdjust.Maximum;
                ScaleMin = _scale.AutoAdjust.Minimum;
            }
            else
            {
                if (Math.Abs(ScaleMin - _scale.Range.Minimum) >= ScaleEpsilon
                    || Math.Abs(ScaleMax - _scale.Range.Maximum) >= ScaleEpsilon)
                {
                    _scale.Range = new Range<double>(ScaleMin, ScaleMax);
                }
            }

            // Re-renders and re-reads the unit even when no bound changed, so a unit change on the
            // image reaches the view.
            UpdateScaleImage();
            TemperatureUnit = TemperatureUnitHelpers.ToUnitString(_thermalImage.TemperatureUnit);
        }
        #endregion


        #region "Properties"
        public ImageSource ScaleImage
        {
            get
            {
                return _scaleImage;
            }
            set
            {
                if (_scaleImage == value) return;
                _scaleImage = value;
                OnPropertyChanged("ScaleImage");
            }
        }

        /// <summary>
        /// Turning auto adjust on first disables the scale's auto gain control, and turning it off
        /// leaves that setting as it is. Every assignment raises PropertyChanged and runs Update,
        /// even when the value is unchanged.
        /// </summary>
        public bool IsAutoAdjustEnabled
        {
            get
            {
                return _isAutoAdjustEnabled;
            }
            set
            {
                _isAutoAdjustEnabled = value;
                if (value == true)
                {
                    _scale.AutoGainControl.IsEnabled = false;
                }
                _scale.IsAutoAdjustEnabled = value;

                OnPropertyChanged("IsAutoAdjustEnabled");

                Update();
            }
        }

        public double ScaleMax
        {
            get
            {
                // The getter reads the live Scale, and the epsilon check in the setter compares
                // against it as well.
                if (_scale != null)
                    return _scale.Range.Maximum;
                return _scaleMax;
            }
            set
            {
                if (Math.Abs(ScaleMax - value) < ScaleEpsilon)
                    return;

                _scaleMax = value;
                if (_scale != null)
                {
                    _scale.Range = new Range<double>(_scale.Range.Minimum, value);
                }

                OnPropertyChanged(() => ScaleMax);

                RaiseChangedEvent();
                UpdateScaleImage();
            }
        }

        /// <summary>
        /// Mirrors ScaleMax: it reads the live minimum, ignores changes smaller than ScaleEpsilon,
        /// and writes a Range that keeps the current maximum.
        /// </summary>
        public double ScaleMin
        {
            get
            {
                if (_scale != null)
                    return _scale.Range.Minimum;
                return _scaleMin;
            }
            set
            {
                if (Math.Abs(ScaleMin - value) < ScaleEpsilon)
                    return;

                _scaleMin = value;
                if (_scale != null)
                {
                    _scale.Range = new Range<double>(value, _scale.Range.Maximum);
                }

                OnPropertyChanged(() => ScaleMin);

                RaiseChangedEvent();
                UpdateScaleImage();
            }
        }

        /// <summary>
        /// Padded bound set by UpdateRangeMinMax. It is never written to the scale, and changes
        /// smaller than ScaleEpsilon are dropped.
        /// </summary>
        public double RangeMin
        {
            get
            {
                return _rangeMin;
            }
            set
            {
                if (Math.Abs(_rangeMin - value) < ScaleEpsilon)
                    return;

                _rangeMin = value;
                OnPropertyChanged("RangeMin");
            }
        }

        public double RangeMax
        {
            get
            {
                return _rangeMax;
            }
            set
            {
                if (Math.Abs(_rangeMax - value) < ScaleEpsilon)
                    return;

                _rangeMax = value;
                OnPropertyChanged("RangeMax");
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing when there is no image or no camera information, for
        /// example after Release.
        /// </summary>
        public double CameraRangeMin
        {
            get
            {
                if (_thermalImage == null || _thermalImage.CameraInformation == null)
                    return 0;
                
                return _thermalImage.CameraInformation.Range.Minimum;
            }
        }

        public double CameraRangeMax
        {
            get
            {
                if (_thermalImage == null || _thermalImage.CameraInformation == null)
                    return 0;

                return _thermalImage.CameraInformation.Range.Maximum;
            }
        }

        /// <summary>
        /// Writes through to the scale only when the value moves by at least ScaleEpsilon. The
        /// setter uses _scale without a null check, so it must not run after Release.
        /// </summary>
        public double Level
        {
            get
            {
                return _level;
            }
            set
            {
                if (Math.Abs(_level - value) < ScaleEpsilon)
                    return;

                _level = value;
                _scale.Level = value;
                OnPropertyChanged("Level");
            }
        }
        
        /// <summary>
        /// Follows the same pattern as Level: changes are filtered by ScaleEpsilon, written to
        /// _scale.Span, and must not be made after Release.
        /// </summary>
        public double Span
        {
            get
            {
                return _span;
            }
            set
            {
                if (Math.Abs(_span - value) < ScaleEpsilon)
                    return;

                _span = value;
                _scale.Span = value;
                OnPropertyChanged("Span");
            }
        }
        
        public string TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                _temperatureUnit = value;
                OnPropertyChanged("TemperatureUnit");
            }
        }

        #endregion

        #region "Event Handlers"
        /// <summary>
        /// Re-notifies ScaleMin and ScaleMax, whose getters read the scale's Range, so bindings see
        /// changes made directly on the scale.
        /// </summary>
        void _scale_Changed(object sender, ScaleChangedEventArgs e)
        {
            OnPropertyChanged(() => ScaleMin);
            OnPropertyChanged(() => ScaleMax);
        }

        void _scale_ScaleImageChanged(object sender, ScaleChangedEventArgs e)
        {
            UpdateScaleImage();
        }
        #endregion

        #region IRelease Members
        /// <summary>
        /// Unhooks both handlers so the scale no longer references this object, then clears the
        /// image and the scale. Afterwards ScaleMin and ScaleMax return their cached fields. Each
        /// step is null-guarded, so a second call does nothing.
        /// </summary>
        public void Release()
        {
            if (_thermalImage != null)
                _thermalImage = null;

            if (_scale != null)
            {
                _scale.Changed -= _scale_Changed;
                _scale.ScaleImageChanged -= _scale_ScaleImageChanged;
                _scale = null;
            }
        }

        #endregion
    }
}
