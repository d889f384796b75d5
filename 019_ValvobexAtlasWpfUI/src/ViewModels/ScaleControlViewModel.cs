/*
 * Exposes a thermal image view model's scale settings as bindable properties for a scale control,
 * and keeps the control's list of scale ranges in step with the image's isotherms and alarms. Each
 * scale property reads from or writes to the image's ScaleViewModel, and every accepted write also
 * marks the image as having pending changes. Change events from the image, its ScaleViewModel, and
 * its Isotherms and Alarms collections are turned into property notifications or into added and
 * removed scale ranges. Alarms are kept in a private list so that changes to their resulting
 * isotherm can be followed and their handlers detached later. The constructor subscribes to all of
 * these sources, and Dispose detaches them; after that, the image-backed getters return 0, false
 * or null.
 */
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Controls.Scale;
using Valvobex.Atlas.Wpf.UI.Messaging;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class ScaleControlViewModel : Observable, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Alarms whose PropertyChanging and PropertyChanged events are currently hooked. AddAlarm
        /// and RemoveAlarm use this list to avoid hooking or unhooking the same alarm twice.
        /// </summary>
        private readonly List<AlarmViewModel> _alarms = new List<AlarmViewModel>();

        /// <summary>
        /// Source of every value shown here. Dispose sets it to null, and the null checks below
        /// then make getters return defaults and setters do nothing.
        /// </summary>
        private ThermalImageViewModel _imageViewModel;

        private ObservableCollection<IScaleRange> _scaleRanges = new ObservableCollection<IScaleRange>();
        
        /// <summary>
        /// Set only when the image is a FusionImageViewModel whose selected mode is thermal. While
        /// it is set, scale min and max changes are copied back into it.
        /// </summary>
        private ThermalFusionModeViewModel _thermalFusion;

        /// <summary>
        /// Built lazily from the palette's warmest colour. It is cleared when the palette changes
        /// so the next read builds a new brush.
        /// </summary>
        private Brush _higherRangeBackground;

        private Brush _lowerRangeBackground;

        #endregion Private Fields

        #region Constructors

        internal ScaleControlViewModel(ThermalImageViewModel imageViewModel)
        {
            _imageViewModel = imageViewModel;

            // The command is created before Initialize, so it exists even when no image view model
            // is given.
            AutoAdjustCommand = new DelegateCommand(AutoAdjust);

            Initialize();
        }

        #endregion Constructors

        #region Public Properties

        public ICommand AutoAdjustCommand { get; private set; }

        public bool IsSequence
        {
            // This class raises no change notification for this property, so a binding picks up
            // the value only when it reads the property.
            get { return (_imageViewModel != null) && _imageViewModel.SequenceViewModel.HasSequence; }
        }

        public bool IsAutoAdjustEnabled
        {
            get { return _imageViewModel != null && _imageViewModel.ScaleViewModel.IsAutoAdjustEnabled; }
            set
            {
                if (_imageViewModel != null)
                {
                    _imageViewModel.ScaleViewModel.IsAutoAdjustEnabled = value;
                    // Setting the flag to true also counts as a pending change, even if it was
                    // already true.
                    _imageViewModel.HasPendingChanges = true;
                }
            }
        }

        public Brush HigherRangeBackground
        {
            get
            {
                if (_imageViewModel == null)
                    return null;

                if (_higherRangeBackground == null)
                    _higherRangeBackground = new SolidColorBrush(_imageViewModel.Palette.WarmestColor);

                return _higherRangeBackground;
            }
        }

        public Brush LowerRangeBackground
        {
            get
            {
                if (_imageViewModel == null)
                    return null;

                if (_lowerRangeBackground == null)
                    _lowerRangeBackground = new SolidColorBrush(_imageViewModel.Palette.ColdestColor);

                return _lowerRangeBackground;
            }
        }

        public double MaximumAllowedValue
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.CameraRangeMax
                    : 0;
            }
        }

        public double MinimumAllowedValue
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.CameraRangeMin
                    : 0;
            }
        }

        public double Minimum
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.RangeMin
                    : 0;
            }
            set
            {
                if (_imageViewModel != null)
                {
                    // Changes smaller than 0.1 are ignored. For example, with RangeMin at 20.0, a
                    // value of 20.05 differs by 0.05, so nothing is written and HasPendingChanges
                    // stays as it was. The same tolerance is used in the other setters below.
                    if (Math.Abs(_imageViewModel.ScaleViewModel.RangeMin - value) < 0.1)
                    {
                        return;
                    }

                    _imageViewModel.ScaleViewModel.RangeMin = value;
                    _imageViewModel.HasPendingChanges = true;
                }
            }
        }

        public double Maximum
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.RangeMax
                    : 0;
            }
            set
            {
                if (_imageViewModel != null)
                {
                    if (Math.Abs(_imageViewModel.ScaleViewModel.RangeMax - value) < 0.1)
                    {
                        return;
                    }

                    _imageViewModel.ScaleViewModel.RangeMax = value;
                    _imageViewModel.HasPendingChanges = true;
                }
            }
        }

        public double HigherValue
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.ScaleMax
                    : 0;
            }
            set
            {
                if (_imageViewModel != null)
                {
                    if (Math.Abs(_imageViewModel.ScaleViewModel.ScaleMax - value) < 0.1)
                    {
                        return;
                    }

                    _imageViewModel.ScaleViewModel.ScaleMax = value;
                    _imageViewModel.HasPendingChanges = true;
                }
            }
        }

        public double LowerValue
        {
            get
            {
                return _imageViewModel != null
                    ? _imageViewModel.ScaleViewModel.ScaleMin
                    : 0;
            }
            set
            {
                if (_imageViewModel != null)
                {
                    if (Math.Abs(_imageViewModel.ScaleViewModel.ScaleMin - value) < 0.1)
                    {
                        return;
                    }

                    _imageViewModel.ScaleViewModel.ScaleMin = value;
                    _imageViewModel.HasPendingChanges = true;
                }
            }
        }

        /// <summary>
        /// Setting the visible upper value moves the range bounds out by a padding around the new
        /// scale span, then writes the scale value itself.
        /// </summary>
        public double ManualHigherValue
        {
            get { return HigherValue; }
            set
            {
                if (Math.Abs(HigherValue - value) < 0.1)
                {
                    return;
                }

                // The padding is computed from the new span (current lower value to the requested
                // upper value), not from the old one.
                var padding = ScaleViewModel.CalculateTemperaturePadding(LowerValue, value);

                // The upper bound is capped at the camera maximum. For example, with value 40,
                // padding 5 and CameraRangeMax 42, Maximum becomes min(45, 42) = 42. The lower
                // bound is not clamped on this path.
                Maximum = Math.Min(value + padding, MaximumAllowedValue);
                Minimum = LowerValue - padding;

                // The range bounds are written before the scale value. HigherValue applies its own
                // 0.1 check, which always passes here because the outer check already did.
                HigherValue = value;
            }
        }

        public double ManualLowerValue
        {
            get { return LowerValue; }
            set
            {
                if (Math.Abs(LowerValue - value) < 0.1)
                {
                    return;
                }

                var padding = ScaleViewModel.CalculateTemperaturePadding(value, HigherValue);

                // This mirrors ManualHigherValue. For example, with value 10, padding 5 and
                // CameraRangeMin 8, Minimum becomes max(5, 8) = 8, and Maximum is moved to
                // HigherValue plus the padding without a cap.
                Minimum = Math.Max(value - padding, MinimumAllowedValue);
                Maximum = HigherValue + padding;

                LowerValue = value;
            }
        }

        public ObservableCollection<IScaleRange> ScaleRanges
        {
            get
            {
                return _scaleRanges;
            }
            set
            {
                // Assigning the same instance raises no notification. The event handlers below
                // always work through this property, so they act on whichever collection is
                // current.
                if (value == _scaleRanges)
                    return;

                _scaleRanges = value;
                OnPropertyChanged(() => ScaleRanges);
            }
        }

        public ImageSource PaletteImageSource
        {
            get
            {
                return (_imageViewModel != null) ? _imageViewModel.ScaleViewModel.ScaleImage : null;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Unbinds events to this instance.
        /// </summary>
        public void Dispose()
        {
            // A second call finds the field already null and does nothing.
            if (_imageViewModel != null)
            {
                if (_imageViewModel.ScaleViewModel != null)
                    _imageViewModel.ScaleViewModel.PropertyChanged -= ScaleViewModel_PropertyChanged;
                
                if (_imageViewModel.Isotherms != null)
                    _imageViewModel.Isotherms.CollectionChanged -= Isotherms_CollectionChanged;
                
                if (_imageViewModel.Alarms != null)
                    _imageViewModel.Alarms.CollectionChanged -= Alarms_CollectionChanged;

                // Unhooks the PropertyChanging and PropertyChanged handlers from every tracked
                // alarm and empties the tracking list.
                RemoveAllAlarms();

                _imageViewModel.PropertyChanged -= _imageViewModel_PropertyChanged;

                _thermalFusion = null;
                _imageViewModel = null;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Resets the state of *this* (initialized) instance.
        /// </summary>
        private void Initialize()
        {
            // Without an image there is nothing to mirror, so the range list stays empty and no
            // events are hooked.
            if (_imageViewModel == null)
                return;

            // Isotherm ranges are editable (readOnly false), while alarm ranges added next are
            // read-only.
            AddScaleRanges(_imageViewModel.Isotherms, ScaleRangeOriginType.Isotherm, false);

            AddAlarmScaleRanges(_imageViewModel.Alarms);

            // This runs before the ScaleViewModel handler is attached, so the initial copy of the
            // fusion min and max is not echoed back to the fusion mode.
            InitializeThermalFusion();

            // Bind events so that changes may be interpreted by the UI if the user makes UI changes.
            _imageViewModel.PropertyChanged += _imageViewModel_PropertyChanged;
            _imageViewModel.ScaleViewModel.PropertyChanged += ScaleViewModel_PropertyChanged;
            _imageViewModel.Isotherms.CollectionChanged += Isotherms_CollectionChanged;            
            _imageViewModel.Alarms.CollectionChanged += Alarms_CollectionChanged;
        }

        private void InitializeThermalFusion()
        {
            var fusionImageViewModel = _imageViewModel as FusionImageViewModel;
            if (fusionImageViewModel == null) { return; }

            _thermalFusion = fusionImageViewModel.SelectedFusionMode as ThermalFusionModeViewModel;
            if (_thermalFusion == null) { return; }

            // Seeds the scale from the thermal fusion mode. After this,
            // ScaleViewModel_PropertyChanged copies scale changes back into the same object,
            // keeping the two in step in both directions.
            _imageViewModel.ScaleViewModel.ScaleMax = _thermalFusion.Max;
            _imageViewModel.ScaleViewModel.ScaleMin = _thermalFusion.Min;
        }

        private void AutoAdjust()
        {
            // Goes through the property setter, so the image is also marked as having pending
            // changes.
            IsAutoAdjustEnabled = true;
            
            // Asks whichever viewer shows this image to take focus, identifying the image by
            // sending it as the message's sender.
            Messenger.Instance.Publish(new ViewerFocusRequestMessage { Sender = _imageViewModel });
        }

        private void Alarms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //  If a Reset event is received, all Alarms must be removed from the toolbox.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                //  Attempt to remove any Alarm controls from the alarm panel, and
                //  any Alarm ScaleRanges caused by any of those Alarms.
                var alarmScaleRanges = ScaleRanges.OfType<ScaleRangeBase>()
                    .Where(r => r.OriginType == ScaleRangeOriginType.Alarm).ToList();

                // The matches were copied into a list first, because removing items from
                // ScaleRanges while enumerating it directly would throw.
                foreach (var alarmScaleRange in alarmScaleRanges)
                {
                    // Each range is released before it is removed from the collection, matching
                    // every other removal path in this class.
                    alarmScaleRange.Release();

                    ScaleRanges.Remove(alarmScaleRange);
                }

                // After a Reset the old alarms are not available from the event, so all tracked
                // alarms are unhooked instead.
                RemoveAllAlarms();
            }

            if (e.OldItems != null)
            {
                // Items that are not AlarmViewModel instances are skipped.
                var list = e.OldItems.OfType<AlarmViewModel>().ToList();

                //  Remove any alarm ScaleRange(s) driven by this event.
                RemoveAlarmScaleRanges(list);

                //  Attempt to remove a single Alarm from the Alarm control.
                foreach (var alarm in list)
                {
                    // RemoveAlarmScaleRanges has already unhooked these alarms, so this call finds
                    // each one missing from the list and returns.
                    RemoveAlarm(alarm);
                }
            }

            if (e.NewItems != null)
            {
                var list = e.NewItems.OfType<AlarmViewModel>().ToList();

                //  AlarmScaleRanges should always be createad, regardless of whether or not the corresponding 
                //  alarm has a corresponding AlarmControl - as it should appear in the scal einspector list.
                AddAlarmScaleRanges(list);

                //  Determine whether or not to add a corresponding Alarm control to the alarm panel.
                foreach (var alarm in list)
                {
                    // AddAlarmScaleRanges already tracked these alarms, so AddAlarm's Contains
                    // check skips them here.
                    AddAlarm(alarm);
                }
            }
        }

        private void AddAlarm(AlarmViewModel alarm)
        {
            // An alarm is hooked at most once. Without this check, a second subscription would
            // make each handler run twice per change.
            if (_alarms.Contains(alarm))
                return;

            //  Bind the Alarm so that we can update the Alarm scal range visual.
            alarm.PropertyChanging += Alarm_PropertyChanging;
            // PropertyChanging and PropertyChanged are handled as a pair: the old range is removed
            // before ResultingIsotherm changes, and a range for the new isotherm is added
            // afterwards.
            alarm.PropertyChanged += Alarm_PropertyChanged;

            _alarms.Add(alarm);
        }

        private void RemoveAlarm(AlarmViewModel alarm)
        {
            if (!_alarms.Contains(alarm))
                return;

            //  Unbind the Alarm so that we can update the Alarm scal range visual.
            alarm.PropertyChanging -= Alarm_PropertyChanging;
            alarm.PropertyChanged -= Alarm_PropertyChanged;

            _alarms.Remove(alarm);
        }

        private void RemoveAllAlarms()
        {
            // Iterates over a copy because RemoveAlarm removes entries from _alarms.
            var alarms = new List<AlarmViewModel>(_alarms);

            foreach (var alarm in alarms)
                RemoveAlarm(alarm);
        }

        private void Alarm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var alarm = sender as AlarmViewModel;

            // Only a change to ResultingIsotherm that leaves it non-null produces a range. When it
            // becomes null, the range removed in Alarm_PropertyChanging is not replaced.
            if (e.PropertyName == "ResultingIsotherm" && alarm != null && alarm.ResultingIsotherm != null)
            {
                //  Check to see if we already have a scale range for this isotherm, if so, update it.
                var existing = ScaleRanges.OfType<ScaleRangeBase>().FirstOrDefault(r => r.OriginType == ScaleRangeOriginType.Alarm && r.GetOriginIsotherm() == alarm.ResultingIsotherm);

                // Ranges are matched by origin type and by reference to the isotherm, so an
                // isotherm range for the same isotherm is never taken as the alarm's range.
                if (existing == null)
                {
                    //  If we don't already have an alarm range for this isotherm, calling this method will add
                    //  the necessary alarm ScaleRange.
                    AddScaleRange(alarm.ResultingIsotherm, ScaleRangeOriginType.Alarm, true);
                }
                else
                    existing.Update();
            }
        }

        private void Alarm_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            var alarm = sender as AlarmViewModel;

            // This runs while ResultingIsotherm still holds the old value, so the lookup finds the
            // range built for the isotherm that is about to be replaced.
            if (e.PropertyName == "ResultingIsotherm" && alarm != null && alarm.ResultingIsotherm != null)
            {
                //  On prior to changing, remove the corrsponding ScaleRange.
                var existing = ScaleRanges.OfType<ScaleRangeBase>().FirstOrDefault(r => r.OriginType == ScaleRangeOriginType.Alarm && r.GetOriginIsotherm() == alarm.ResultingIsotherm);

                if (existing != null)
                {
                    existing.Release();
                    ScaleRanges.Remove(existing);
                }
            }
        }

        private void Isotherms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On Reset only ranges with Isotherm origin are cleared. Alarm ranges are left for the
            // Alarms handler.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                //  Attempt to remove any non-Alarm Isotherms from the control.
                var isotherms = ScaleRanges.OfType<ScaleRangeBase>()
                    .Where(r => r.OriginType == ScaleRangeOriginType.Isotherm).ToList();

                foreach (var isotherm in isotherms)
                {
                    isotherm.Release();
                    ScaleRanges.Remove(isotherm);
                }
            }

            if (e.OldItems != null)
            {
                // Items that are not IsothermViewModel2 instances are skipped by OfType, both here
                // and when adding.
                this.RemoveScaleRanges(e.OldItems.OfType<IsothermViewModel2>(), ScaleRangeOriginType.Isotherm);
            }

            if (e.NewItems != null)
            {
                AddScaleRanges(e.NewItems.OfType<IsothermViewModel2>(), ScaleRangeOriginType.Isotherm, false);
            }
        }

        //  Bubble relevant change down UI.
        private void ScaleViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps each ScaleViewModel property name to the view properties that depend on it.
            // Other property names are ignored.
            if (e.PropertyName == "ScaleImage")
            {
                OnPropertyChanged(() => PaletteImageSource);
            }
            else if (e.PropertyName == "ScaleMin")
            {
                OnPropertyChanged(() => LowerValue);
                // The manual properties read the same scale value, so both are notified together.
                OnPropertyChanged(() => ManualLowerValue);

                // Keeps the thermal fusion mode's minimum in step with the scale minimum. This
                // also runs for changes that came from InitializeThermalFusion, which writes back
                // values that are equal to the ones just set.
                if (_thermalFusion != null) { _thermalFusion.Min = LowerValue; }
            }
            else if (e.PropertyName == "ScaleMax")
            {
                OnPropertyChanged(() => HigherValue);
                OnPropertyChanged(() => ManualHigherValue);

                if (_thermalFusion != null) { _thermalFusion.Max = HigherValue; }
            }
            else if (e.PropertyName == "RangeMax")
            {
                OnPropertyChanged(() => Maximum);
            }
            else if (e.PropertyName == "RangeMin")
            {
                OnPropertyChanged(() => Minimum);
            }
            else if (e.PropertyName == "IsAutoAdjustEnabled")
            {
                OnPropertyChanged(() => IsAutoAdjustEnabled);
            }
        }

        private void _imageViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Palette")
            {
                // Clearing the cached brushes makes their getters rebuild them from the new
                // palette's coldest and warmest colours.
                _lowerRangeBackground = null;
                _higherRangeBackground = null;

                OnPropertyChanged(() => PaletteImageSource);
                OnPropertyChanged(() => LowerRangeBackground);
                OnPropertyChanged(() => HigherRangeBackground);                
            }
            else if (e.PropertyName == "SelectedFusionMode")
            {
                // Re-reads the fusion mode. If the new mode is not thermal, _thermalFusion becomes
                // null and scale changes stop being copied to it.
                InitializeThermalFusion();
            }
        }

        private void RemoveAlarmScaleRanges(IEnumerable<AlarmViewModel> alarms)
        {
            foreach (var alarm in alarms)
            {
                // Only a range with Alarm origin for the alarm's resulting isotherm is removed, so
                // an isotherm range for the same isotherm is kept.
                RemoveScaleRanges(new[] { alarm.ResultingIsotherm }, ScaleRangeOriginType.Alarm);

                RemoveAlarm(alarm);
            }
        }

        private void RemoveScaleRanges(IEnumerable<IsothermViewModel2> isotherms, ScaleRangeOriginType originType)
        {
            // Works on a snapshot so that removing items does not disturb the search. Cast, unlike
            // the OfType calls elsewhere, throws if any range is not a ScaleRangeBase.
            var scaleRanges = ScaleRanges.Cast<ScaleRangeBase>().ToList();

            foreach (var isotherm in isotherms)
            {
                // Only the first matching range for each isotherm is removed.
                var scaleRange = scaleRanges.FirstOrDefault(r => r.GetOriginIsotherm() == isotherm && r.OriginType == originType);

                if (scaleRange != null)
                {
                    scaleRange.Release();

                    ScaleRanges.Remove(scaleRange);
                }
            }
        }

        private void AddAlarmScaleRanges(IEnumerable<AlarmViewModel> alarms)
        {
            foreach (var alarm in alarms)
            {
                // A range is added for every alarm passed in, even one already tracked. Only
                // AddAlarm checks for alarms it already holds.
                AddScaleRange(alarm.ResultingIsotherm, ScaleRangeOriginType.Alarm, true);

                AddAlarm(alarm);
            }
        }

        private void AddScaleRange(IsothermViewModel2 isotherm, ScaleRangeOriginType originType, bool readOnly)
        {
            // An isotherm of any other type, or a null one, adds no range, because the is checks
            // all fail.
            if (isotherm is AboveIsothermViewModel)
            {
                ScaleRanges.Add(new AboveScaleRange(isotherm as AboveIsothermViewModel, originType) { IsReadOnly = readOnly });
            }
            else if (isotherm is BelowIsothermViewModel)
            {
                ScaleRanges.Add(new BelowScaleRange(isotherm as BelowIsothermViewModel, originType) { IsReadOnly = readOnly });
            }
            else if (isotherm is IntervalIsothermViewModel)
            {
                ScaleRanges.Add(new IntervalScaleRange(isotherm as IntervalIsothermViewModel, originType) { IsReadOnly = readOnly });
            }
        }

        private void AddScaleRanges(IEnumerable<IsothermViewModel2> isotherms, ScaleRangeOriginType originType, bool readOnly)
        {
            foreach (var isotherm in isotherms)
            {
                AddScaleRange(isotherm, originType, readOnly);
            }
        }

        #endregion Private Methods
    }
}
