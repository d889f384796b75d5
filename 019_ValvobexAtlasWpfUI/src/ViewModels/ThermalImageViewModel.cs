/*
 * Presents one thermal image to a WPF view, holding the image in the ThermalImage field from
 * construction until Dispose clears it. Edits flow from view models down to the image model.
 * Measurement tools first create a shape in the image's Measurements collection, then wrap it in a
 * view model that is watched for geometry changes. Isotherm and alarm collections mirror their
 * add, remove, replace and reset actions onto the image. Palette, scale and other child view
 * models are created lazily on first read. Edits set IsDirty and HasPendingChanges, Save clears
 * the pending flag, and Dispose unhooks handlers and releases children in a fixed order.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Image.Alarms;
    using Valvobex.Atlas.Image.Isotherms;
    using Valvobex.Atlas.Image.Measurements;
    using Valvobex.Atlas.Image.Palettes;
    using Valvobex.Atlas.Wpf.UI.Helpers;
    using Valvobex.Atlas.Wpf.UI.Tools;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;

    /// <summary>
    /// Adds thermal-specific state to ImageViewModel: colorization, measurement overlays, cropping
    /// and child panels. Nearly every member guards against a null ThermalImage or against Image
    /// not being a ThermalImage, and returns a default or does nothing in that case.
    /// </summary>
    internal class ThermalImageViewModel : ImageViewModel
    {
        #region Private variables

        /// <summary>
        /// Created on first read of IsothermViewModel and replaced by UpdateIsotherm. The setter
        /// calls Release on whatever instance it replaces.
        /// </summary>
        private IsothermViewModel _isothermViewModel;
        /// <summary>
        /// Created on the first read of ScaleViewModel, and only when Image is a ThermalImage. The
        /// Changed and PropertyChanged handlers are attached there and detached in the setter and
        /// in Dispose.
        /// </summary>
        private ScaleViewModel _scaleViewModel;
        /// <summary>
        /// Pushed to every existing measurement view model when it is set, and copied onto each new
        /// one in AddToMeasurementsCollection.
        /// </summary>
        private ShapeLabelVisibility _shapeLabelVisibility;

        #endregion

        #region Protected varibles

        /// <summary>
        /// Holds the image passed to the constructor and is cleared in Dispose. It stays null after
        /// the parameterless constructor, so members that read it check for null first.
        /// </summary>
        protected ThermalImage ThermalImage;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves ThermalImage, CroppingModeViewModel and ColorDistributionManager null and
        /// subscribes to nothing. Members that guard on those values then return their defaults.
        /// </summary>
        internal ThermalImageViewModel() 
        {
        }
        internal ThermalImageViewModel(ThermalImage image)
            : base(image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // Keeps TemperatureUnit and TemperatureUnitString bindings current when the image
            // switches units. Dispose does not detach this handler.
            image.TemperatureUnitChanged += thermalImage_TemperatureUnitChanged;

            ThermalImage = image;
            // Yields null when the image is a plain ThermalImage and not a ThermalImageFile, and
            // that null is what CroppingModeViewModel receives.
            var thermalImageFile = image as ThermalImageFile;
            CroppingModeViewModel = new CroppingModeViewModel(thermalImageFile);
            // Any cropping change only marks the image as having unsaved changes; it does not set
            // IsDirty.
            CroppingModeViewModel.CroppingChanged += CroppingFactorModeViewModelCroppingChanged;
            // Wraps the shapes the image already holds in view models. It reads the inherited
            // Image property, not the ThermalImage field assigned above.
            InitMeasuementsToViewModelCollectionsFromImage();

            // Goes through the property setter so that the ColorizationChanged handler is
            // attached; a change in colorization then sets HasPendingChanges.
            ColorDistributionManager = new ColorDistributionManager(ThermalImage);
        }

        #endregion

        #region ManagedImages

        public CroppingModeViewModel CroppingModeViewModel { get; private set; }

        #endregion

        /// <summary>
        /// After the base handling, refreshes PixelSize from the new image's width and height. The
        /// PixelSize setter raises PropertyChanged only when the size actually differs.
        /// </summary>
        protected override void OnImageChanged(object sender, ImageChangedEventArgs e)
        {
            base.OnImageChanged(sender, e);

            if (Image != null)
            { 
                UpdatePixelSize();
            }
        }

        private Guid _guid = Guid.Empty;
        /// <summary>
        /// Plain identifier with change notification; it stays Guid.Empty until assigned and is not
        /// derived from the image.
        /// </summary>
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; OnPropertyChanged("Guid"); }
        }

        #region MeasurementImageViewModel

        /// <summary>
        /// Builds a new MeasurementImageViewModel on every read, so two reads give two separate
        /// instances that share only ThermalImage.
        /// </summary>
        public MeasurementImageViewModel MeasurementImageViewModel
        {
            get { return new MeasurementImageViewModel(null, ThermalImage); }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Turns a finished drawing tool into a shape. The type checks run in this order and the
        /// first match wins, so a tool type that derives from a later one is handled by the earlier
        /// branch. A null tool or an unmatched type adds nothing.
        /// </summary>
        public void AddMeasurementShape(ITool tool)
        {
            if (tool == null)
            {
                return;
            }

            var spotTool = tool as SpotTool;
            if (spotTool != null)
            {
                AddSpot(spotTool.Position);
                return;
            }

            var autoGainControlRectangleToo = tool as AgcRectangleTool;
            if (autoGainControlRectangleToo != null) {
                AddAutoGainControlRectangle(autoGainControlRectangleToo.Position, autoGainControlRectangleToo.Size);
                return;
            }
            
            var pipRectangleTool = tool as PipRectangleTool;
            if (pipRectangleTool != null) { 
                // Takes no position or size from the tool; the PIP rectangle is built from the
                // image alone.
                AddPipControlRectangle();
                return;
            }
            
            var rectangleTool = tool as RectangleTool;
            if (rectangleTool != null)
            {
                AddRectangle(rectangleTool.Position, rectangleTool.Size);
                return;
            }

            var ellipseTool = tool as EllipseTool;
            if (ellipseTool != null)
            {
                AddEllipse(ellipseTool.Position, ellipseTool.Size);
                return;
            }
            
            var lineTool = tool as LineTool;
            if (lineTool != null){
                AddLine(lineTool.P1, lineTool.P2);
            }
        }
        #endregion

        #region Event triggering

        /// <summary>
        /// Raises both properties because TemperatureUnitString is computed from TemperatureUnit.
        /// </summary>
        private void thermalImage_TemperatureUnitChanged(object sender, TemperatureUnitEventArgs e)
        {
            OnPropertyChanged(() => TemperatureUnit);
            OnPropertyChanged(() => TemperatureUnitString);
        }

        private void CroppingFactorModeViewModelCroppingChanged(object sender, EventArgs e)
        {
            HasPendingChanges = true;
        }

        #endregion

        /// <summary>
        /// Only the setter is overridden; the getter and the _sourceType field come from the base
        /// class. Any value other than None starts the timer and None stops it. Assigning the
        /// current value returns early, so the timer is not restarted. For example, a change from
        /// Live to None stops the timer, and a change from None to Live starts it.
        /// </summary>
        public override SourceType SourceType
        {
            set
            {
                if (value == _sourceType)
                {
                    return;
                }

                _sourceType = value;
                
                if (_sourceType != SourceType.None)
                {
                    StartTimer();
                }

                if (_sourceType == SourceType.None)
                {
                    StopTimer();
                }

                OnPropertyChanged("SourceType");
            }
        }

        #region ScaleViewModel

        /// <summary>
        /// Returns null while Image is not a ThermalImage, and creation is tried again on each
        /// later read. Callers such as the Palette setter therefore check for null.
        /// </summary>
        public ScaleViewModel ScaleViewModel
        {
            get
            {
                if (_scaleViewModel == null)
                {
                    var thermalImage = Image as ThermalImage;
                    if (thermalImage != null)
                    {
                        _scaleViewModel = new ScaleViewModel(thermalImage);
                        _scaleViewModel.Changed += _scaleViewModel_Changed;
                        _scaleViewModel.PropertyChanged += _scaleViewModel_PropertyChanged;
                    }
                }

                return _scaleViewModel;
            }
            // Detaches and releases the old instance before storing the new one. Handlers are
            // attached only by the getter's lazy creation, so a value assigned here is stored
            // without the Changed and PropertyChanged subscriptions.
            set
            {
                if (_scaleViewModel == value)
                {
                    return;
                }

                if (_scaleViewModel != null)
                {
                    _scaleViewModel.Changed -= _scaleViewModel_Changed;
                    _scaleViewModel.PropertyChanged -= _scaleViewModel_PropertyChanged;
                    _scaleViewModel.Release();
                    _scaleViewModel = null;
                }

                _scaleViewModel = value;
                OnPropertyChanged("ScaleViewModel");
            }
        }

        /// <summary>
        /// Keeps auto adjust and the AGC rectangle from both being active: turning auto adjust on
        /// removes the rectangle. Turning it off, or a change to any other property, does nothing
        /// here.
        /// </summary>
        private void _scaleViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsAutoAdjustEnabled")
                return;

            if (_scaleViewModel.IsAutoAdjustEnabled)
                TryRemoveAutoGainControlRectangle();
        }

        /// <summary>
        /// Any Changed notification from the scale removes the AGC rectangle, if one is present.
        /// </summary>
        void _scaleViewModel_Changed(object sender, EventArgs e)
        {
            TryRemoveAutoGainControlRectangle();
        }
        /// <summary>
        /// Returns null when no ThermalImage is held, for example after Dispose or after the
        /// parameterless constructor.
        /// </summary>
        public ImageParameters ThermalParameters
        {
            get
            {
                return ThermalImage != null ? ThermalImage.ThermalParameters : null;
            }
        }

        /// <summary>
        /// Created on first read and only when GetImage&lt;ThermalImage&gt;() finds an image.
        /// Otherwise it returns null and creation is tried again on the next read. Dispose releases
        /// it.
        /// </summary>
        public ParametersViewModel ParametersViewModel
        {
            get
            {
                if (parametersViewModel == null)
                {
                    ThermalImage thermalImage = GetImage<ThermalImage>();
                    if(thermalImage != null)
                    {
                        parametersViewModel = new ParametersViewModel(this);
                    }
                }
                return parametersViewModel;
            }
        }

        #endregion
        
        private ParametersViewModel parametersViewModel;

        /// <summary>
        /// Requires the image to be a ThermalImageFile. For any other image it returns null on
        /// every read.
        /// </summary>
        public TextAnnotationsViewModel TextAnnotationsViewModel
        {
            get
            {
                if (textAnnotationsViewModel == null)
                {
                    ThermalImageFile thermalImage = GetImage<ThermalImageFile>();
                    if (thermalImage != null)
                    {
                        textAnnotationsViewModel = new TextAnnotationsViewModel(this);
                    }
                }
                return textAnnotationsViewModel;
            }
        }

        private TextAnnotationsViewModel textAnnotationsViewModel;

        #region ThermalImageInformationViewModel
        /// <summary>
        /// Created without any check on the image type, passing this view model in. Dispose
        /// releases it.
        /// </summary>
        public ThermalImageInformationViewModel InformationViewModel
        {
            get
            {
                if (informationViewModel == null)
                {
                    informationViewModel = new ThermalImageInformationViewModel(this);
                }
                return informationViewModel;
            }
        }
        private ThermalImageInformationViewModel informationViewModel;
        #endregion
        #region VoiceAnnotationViewModel
        public VoiceAnnotationViewModel VoiceAnnotationViewModel
        {
            get
            {
                if (voiceAnnotationViewModel == null)
                {
                    voiceAnnotationViewModel = new VoiceAnnotationViewModel(this);
                }
                return voiceAnnotationViewModel;
            }
        }
        private VoiceAnnotationViewModel voiceAnnotationViewModel;
        #endregion
        #region SequenceViewModel
        /// <summary>
        /// Lazily created, and released first in Dispose.
        /// </summary>
        public SequenceViewModel SequenceViewModel
        {
            get
            {
                if (sequenceViewModel == null)
                {
                    sequenceViewModel = new SequenceViewModel(this);
                }
                return sequenceViewModel;
            }
        }
        private SequenceViewModel sequenceViewModel;
        #endregion
        #region Colorization

        /// <summary>
        /// The list is built once and then fixed. A palette that appears in the image model later
        /// is not added.
        /// </summary>
        public ReadOnlyCollection<PaletteViewModel> Palettes
        {
            get
            {
                if (_palettes == null)
                {
                    InitializePalettes();
                }
                return _palettes;
            }
        }

        /// <summary>
        /// The getter forces initialization so that _palette is selected from the image before it
        /// is returned; it can still be null if no palette name matched.
        /// </summary>
        public PaletteViewModel Palette
        {
            get
            {
                if (_palettes == null)
                {
                    InitializePalettes();
                }
                return _palette;
            }
            // A null value is stored without touching the image palette, yet it still marks
            // pending changes. Reading ScaleViewModel here may create the scale view model so that
            // the scale image can be redrawn with the new palette.
            set
            {
                if (_palette == value)
                {
                    return;
                }

                _palette = value;

                if (ThermalImage != null && _palette != null)
                {
                    ThermalImage.Palette = _palette.GetPalette();
                }

                HasPendingChanges = true;

                if (ScaleViewModel != null)
                {
                    ScaleViewModel.UpdateScaleImage();
                }

                OnPropertyChanged(() => Palette);
            }
        }

        /// <summary>
        /// Dereferences ThermalImage, so it needs a constructed image. It wraps each palette in
        /// PaletteManager.Palettes and appends the image's own FromImage palette when no listed
        /// palette has that name. For example, with Iron, Gray and Rainbow listed and an image
        /// palette named Custom, it builds four entries. The current selection is matched by name;
        /// if names repeat, the last match wins.
        /// </summary>
        private void InitializePalettes()
        {
            if (_palettes == null)
            {
                var palettes = PaletteManager.Palettes.Select((Palette palette) => new PaletteViewModel(palette)).ToList();

                Valvobex.Atlas.Image.Palettes.Palette fromImagePalette = ThermalImage.PaletteManager.FromImage;
                if (fromImagePalette != null)
                {
                    var currentImagePaletteExists = palettes.Select(p => p.Name).Contains(fromImagePalette.Name);
                    if (!currentImagePaletteExists)
                    {
                        palettes.Add(new PaletteViewModel(ThermalImage.PaletteManager.FromImage));
                    }
                }

                foreach (var paletteViewModel in palettes)
                {
                    if (ThermalImage.Palette.Name == paletteViewModel.Name)
                    {
                        _palette = paletteViewModel;
                    }
                }
                
                _palettes = new ReadOnlyCollection<PaletteViewModel>(palettes);
            }
        }

        private ReadOnlyCollection<PaletteViewModel> _palettes;
        private PaletteViewModel _palette;

        /// <summary>
        /// Built on first read; see InitializeIsotherms for how it stays in step with the image.
        /// </summary>
        public ObservableCollection<IsothermViewModel2> Isotherms
        {
            get
            {
                if (_isotherms == null)
                {
                    InitializeIsotherms();
                }
                return _isotherms;
            }
        }

        /// <summary>
        /// Built on first read; see InitializeAlarms for how it stays in step with the image.
        /// </summary>
        public ObservableCollection<AlarmViewModel> Alarms
        {
            get
            {
                if (_alarms == null)
                {
                    InitializeAlarms();
                }
                return _alarms;
            }
        }

        /// <summary>
        /// Fills the collection from the image and only afterwards attaches CollectionChanged, so
        /// the initial adds are not attached to the image a second time. Without an image the
        /// collection stays empty and unsubscribed, and later edits to it do not reach any image.
        /// </summary>
        private void InitializeIsotherms()
        {
            if (_isotherms == null)
            {
                _isotherms = new ObservableCollection<IsothermViewModel2>();

                if (ThermalImage != null)
                {
                    foreach (Valvobex.Atlas.Image.Isotherms.Isotherm isotherm in ThermalImage.Isotherms)
                    {
                        var isothermViewModel = ViewModelFactory.GetIsothermViewModel(isotherm);
                        _isotherms.Add(isothermViewModel);
                        isothermViewModel.Changed += Isotherm_Changed;
                    }

                    _isotherms.CollectionChanged += _isotherms_CollectionChanged;
                }
            }
        }

        private void Isotherm_Changed(object sender, EventArgs e)
        {
            HasPendingChanges = true;
        }

        private void Alarm_Changed(object sender, EventArgs e)
        {
            HasPendingChanges = true;
        }

        /// <summary>
        /// Follows the same pattern as InitializeIsotherms: it fills the collection first and
        /// subscribes afterwards, so loading existing alarms does not re-attach them to the image.
        /// </summary>
        private void InitializeAlarms()
        {
            if (_alarms == null)
            {
                _alarms = new ObservableCollection<AlarmViewModel>();
                if (ThermalImage != null)
                {
                    foreach (Alarm alarm in ThermalImage.Alarms)
                    {
                        var alarmViewModel = ViewModelFactory.GetAlarmViewModel(alarm);
                        _alarms.Add(alarmViewModel);
                        alarmViewModel.Changed += Alarm_Changed;
                    }

                    _alarms.CollectionChanged += _alarms_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors edits to the view model collection onto the image. Added items are attached,
        /// removed items are detached, and a replace does both. Every action, including Move, which
        /// does nothing else here, ends by marking pending changes.
        /// </summary>
        private void _isotherms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ThermalImage == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IsothermViewModel2 item in e.NewItems.OfType<IsothermViewModel2>())
                    {
                        item.AttachTo(ThermalImage);
                        item.Changed += Isotherm_Changed;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IsothermViewModel2 item in e.OldItems.OfType<IsothermViewModel2>())
                    {
                        item.Changed -= Isotherm_Changed;
                        item.DetachFrom(ThermalImage);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (IsothermViewModel2 item in e.OldItems.OfType<IsothermViewModel2>())
                    {
                        item.Changed -= Isotherm_Changed;
                        item.DetachFrom(ThermalImage);
                    }
                    foreach (IsothermViewModel2 item in e.NewItems.OfType<IsothermViewModel2>())
                    {
                        item.AttachTo(ThermalImage);
                        item.Changed += Isotherm_Changed;
                    }
                    break;
                // A Reset, raised for example by Clear, removes every isotherm from the image. The
                // image collection is copied first so that it is not modified while it is being
                // enumerated. Item Changed handlers are not detached here; ResetColorization does
                // that before it calls Clear.
                case NotifyCollectionChangedAction.Reset:
                    var currentIsotherms = new List<Isotherm>(ThermalImage.Isotherms);
                    foreach (Isotherm isotherm in currentIsotherms)
                    {
                        ThermalImage.Isotherms.Remove(isotherm);
                    }
                    break;
            }
            HasPendingChanges = true;
        }
        /// <summary>
        /// Handles alarms the same way _isotherms_CollectionChanged handles isotherms, including
        /// removing every alarm from the image on Reset.
        /// </summary>
        private void _alarms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ThermalImage == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (AlarmViewModel item in e.NewItems.OfType<AlarmViewModel>())
                    {
                        item.AttachTo(ThermalImage);
                        item.Changed += Alarm_Changed;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (AlarmViewModel item in e.OldItems.OfType<AlarmViewModel>())
                    {
                        item.Changed -= Alarm_Changed;
                        item.DetachFrom(ThermalImage);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (AlarmViewModel item in e.OldItems.OfType<AlarmViewModel>())
                    {
                        item.Changed -= Alarm_Changed;
                        item.DetachFrom(ThermalImage);
                    }
                    foreach (AlarmViewModel item in e.NewItems.OfType<AlarmViewModel>())
                    {
                        item.AttachTo(ThermalImage);
                        item.Changed += Alarm_Changed;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    var currentAlarms = new List<Alarm>(ThermalImage.Alarms);
                    foreach (Alarm alarm in currentAlarms)
                    {
                        ThermalImage.Alarms.Remove(alarm);
                    }
                    break;
            }
            HasPendingChanges = true;
        }

        /// <summary>
        /// Returns the first palette named Gray, or null if there is none.
        /// </summary>
        internal PaletteViewModel GetGrayPalette()
        {
            return Palettes.FirstOrDefault(p => p.Name == "Gray");
        }

        private ObservableCollection<IsothermViewModel2> _isotherms;
        private ObservableCollection<AlarmViewModel> _alarms;

        /// <summary>
        /// Reading Palettes, Alarms and Isotherms may create them lazily. Clear raises Reset, and
        /// the collection handlers turn that into removing every alarm and isotherm from the image
        /// itself. Item Changed handlers are detached beforehand because the Reset branch does not
        /// detach them.
        /// </summary>
        internal void ResetColorization(bool resetToGrayPalette = true)
        {
            if (resetToGrayPalette)
            {
                // SingleOrDefault throws InvalidOperationException if more than one palette is
                // named Gray, whereas GetGrayPalette takes the first match.
                PaletteViewModel paletteViewModel = Palettes.SingleOrDefault(p => p.Name == "Gray");
                if (paletteViewModel != null)
                {
                    Palette = paletteViewModel;
                }
            }
            
            if (Alarms.Any())
            {
                foreach (AlarmViewModel alarmViewModel in Alarms)
                {
                    alarmViewModel.Changed -= Alarm_Changed;
                }
                Alarms.Clear();
            }
            if (Isotherms.Any()) 
            {
                foreach (IsothermViewModel2 isothermViewModel in Isotherms)
                {
                    isothermViewModel.Changed -= Isotherm_Changed;
                }
                Isotherms.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Falls back to DateTime.MinValue when Image is not a ThermalImage.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                var thermalImage = Image as ThermalImage;
                return thermalImage != null ? thermalImage.DateTime : DateTime.MinValue;
            }
        }

        #region IsothermViewModel

        /// <summary>
        /// The explicit cast throws InvalidCastException if Image is some other non-null type. The
        /// setter releases the instance it replaces.
        /// </summary>
        public IsothermViewModel IsothermViewModel
        {
            get { return _isothermViewModel ?? (_isothermViewModel = new IsothermViewModel((ThermalImage)Image)); }
            set
            {
                if (_isothermViewModel == value)
                {
                    return;
                }

                if (_isothermViewModel != null)
                {
                    _isothermViewModel.Release();
                    _isothermViewModel = null;
                }

                _isothermViewModel = value;
                OnPropertyChanged("IsothermViewModel");
            }
        }

        #endregion

        public bool IsHitTestVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// AutoGainControlRectangle is kept among the measurement view models, so its presence
        /// there is the whole test. AddAutoGainControlRectangle and RemoveAutoGainControlRectangle
        /// raise change notifications for this property.
        /// </summary>
        internal bool HasAutoGainControl
        {
            get
            {
                return MeasurementViewModels.OfType<AutoGainControlRectangle>().Any();
            }
        }

        #region MeasurementViewModels

        /// <summary>
        /// Assigning a new collection only swaps the reference and notifies. Event subscriptions
        /// made by AddToMeasurementsCollection stay with the items they were made on.
        /// </summary>
        public ObservableCollection<MeasurementViewModel> MeasurementViewModels
        {
            get { return _measurementViewModels; }
            set
            {
                _measurementViewModels = value;
                OnPropertyChanged("MeasurementViewModels");
            }
        }

        private ObservableCollection<MeasurementViewModel> _measurementViewModels = new ObservableCollection<MeasurementViewModel>();

        #endregion

        #region ExternalSensorViewModels

        /// <summary>
        /// Filled once, on first read, from the ThermalImageFile's SensorsCollection. For other
        /// image types it stays empty.
        /// </summary>
        public ObservableCollection<ExternalSensorViewModel> ExternalSensorViewModels
        {
            get
            {
                if (_externalSensorViewModels == null)
                {
                    _externalSensorViewModels = new ObservableCollection<ExternalSensorViewModel>();
                    UpdateExternalSensors(_externalSensorViewModels);
                }

                return _externalSensorViewModels;
            }
        }

        /// <summary>
        /// Clears the target only when a ThermalImageFile is present; otherwise it leaves the
        /// target unchanged.
        /// </summary>
        private void UpdateExternalSensors(ObservableCollection<ExternalSensorViewModel> target)
        {
            var thermalImageFile = GetImage<ThermalImageFile>();
            if (thermalImageFile != null)
            {
                target.Clear();

                foreach (var sensorData in thermalImageFile.SensorsCollection)
                {
                    target.Add(new ExternalSensorViewModel(sensorData));
                }
            }
        }

        private ObservableCollection<ExternalSensorViewModel> _externalSensorViewModels;

        #endregion

        #region PixelSize

        /// <summary>
        /// Size.Empty means the size has not been computed yet. The getter then fills it from Image
        /// without raising PropertyChanged, and UpdatePixelSize later goes through the notifying
        /// setter.
        /// </summary>
        public Size PixelSize
        {
            get
            {
                if (_pixelSize == Size.Empty)
                {
                    _pixelSize = new Size(Image.Width, Image.Height);
                }
                return _pixelSize;
            }
            set
            {
                if (_pixelSize != value)
                {
                    _pixelSize = value;
                    OnPropertyChanged("PixelSize");
                }
            }
        }

        private Size _pixelSize = Size.Empty;

        #endregion

        #region ShapeLabelVisibility

        /// <summary>
        /// Stores the value, pushes it to every measurement and notifies, even when the value is
        /// unchanged.
        /// </summary>
        public ShapeLabelVisibility ShapeLabelVisibility
        {
            get { return _shapeLabelVisibility; }
            set
            {
                _shapeLabelVisibility = value;
                UpdateShapeLabelVisibility();
                OnPropertyChanged("ShapeLabelVisibility");
            }
        }

        /// <summary>
        /// Updates all shape labels to match the new collective view settings.
        /// </summary>
        private void UpdateShapeLabelVisibility()
        {
            foreach (MeasurementViewModel measurement in MeasurementViewModels)
            {
                measurement.ShapeLabelVisibility = ShapeLabelVisibility;
            }
        }

        #endregion

        /// <summary>
        /// Replaces the isotherm view model, which releases the old one, asks the scale to update,
        /// and then flags the view as dirty.
        /// </summary>
        internal override void RefreshData()
        {
            UpdateIsotherm();
            ScaleViewModel.Update();
            IsDirty = true;
        }

        /// <summary>
        /// Raises notifications only, so bindings re-read the overlay collections;
        /// GeolocationViewModel is notified by name here although no property of that name appears
        /// in this class.
        /// </summary>
        private void UpdateOverlay()
        {
            OnPropertyChanged("MeasurementViewModels");
            OnPropertyChanged("ExternalSensorViewModels");
            OnPropertyChanged("GeolocationViewModel");
        }

        private void UpdatePixelSize()
        {
            PixelSize = new Size(Image.Width, Image.Height);
        }

        private void UpdateIsotherm()
        {
            IsothermViewModel = new IsothermViewModel((ThermalImage)Image);
        }

        /// <summary>
        /// Holds the image lock while swapping, and swaps only when SourceType is Live. ExitLock
        /// runs in finally even if EnterLock or Swap threw, and any exception is caught and
        /// discarded.
        /// </summary>
        private void AddMeasurementsToViewModelsCollectionFromImage()
        {
            try 
            {
                Image.EnterLock();
                if (SourceType.Live == SourceType)
                {
                    Image.Swap();
                }
            }
            catch
            {
                
            }
            finally
            {
                Image.ExitLock();
            }
            
        }

        /// <summary>
        /// Appends view models for the shapes already in the image without clearing existing
        /// entries. Shapes whose type CreateMeasurementViewModel does not know, such as deltas, are
        /// skipped. A single notification follows the loop.
        /// </summary>
        internal void InitMeasuementsToViewModelCollectionsFromImage()
        {
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            foreach (MeasurementShape shape in thermalImage.Measurements)
            {
                CreateAndAddMeasurementViewModel(thermalImage, shape);
            }

            OnPropertyChanged("MeasurementViewModels");
        }

        private void CreateAndAddMeasurementViewModel(ThermalImage thermalImage, MeasurementShape measurementShape)
        {
            MeasurementViewModel measurementViewModel = CreateMeasurementViewModel(thermalImage, measurementShape);
            if (measurementViewModel != null)
            {
                AddToMeasurementsCollection(measurementViewModel);
            }
        }

        /// <summary>
        /// Maps each shape type to its view model and returns null for any other type; callers
        /// treat null as nothing to add.
        /// </summary>
        private MeasurementViewModel CreateMeasurementViewModel(ThermalImage thermalImage, MeasurementShape measurementShape)
        {
            MeasurementViewModel measurementViewModel = null;

            if (measurementShape is MeasurementSpot)
            {
                measurementViewModel = new MeasurementSpotViewModel(measurementShape, thermalImage);
            }
            else if (measurementShape is MeasurementRectangle)
            {
                measurementViewModel = new MeasurementRectangleViewModel(measurementShape, thermalImage);
            }
            else if (measurementShape is MeasurementEllipse)
            {
                measurementViewModel = new MeasurementEllipseViewModel(measurementShape, thermalImage);
            }
            else if (measurementShape is MeasurementLine)
            {
                measurementViewModel = new MeasurementLineViewModel(measurementShape, thermalImage);
            }

            return measurementViewModel;
        }

        /// <summary>
        /// Applies the shared label visibility, subscribes to geometry changes and syncs the models
        /// before adding the item. That way collection observers only ever see a fully prepared
        /// item.
        /// </summary>
        private void AddToMeasurementsCollection(MeasurementViewModel measurementViewModel)
        {
            measurementViewModel.ShapeLabelVisibility = ShapeLabelVisibility;
            measurementViewModel.GeometryChanged += MeasurementGeometryChanged;
            measurementViewModel.UpdateModels();
            MeasurementViewModels.Add(measurementViewModel);
        }

        #region Add measurement shapes

        /// <summary>
        /// Adds a rectangle by first creating the <c>MeasurementRectangle</c>
        /// in the thermalImages measurement collection and then creating a new
        /// <c>MeasurementRectangleViewModel</c> based on that model object and adding
        /// it to the measurement view model collection.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="size">The size.</param>
        public void AddRectangle(Point position, Size size)
        {
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // The casts truncate toward zero, so a drag ending at 10.7 becomes pixel 10.
            MeasurementRectangle measurementRectangle = thermalImage.Measurements.AddRectangle(
                (int)position.X,
                (int)position.Y,
                (int)size.Width,
                (int)size.Height);

            // New rectangles start with hot and cold spot markers and their min, max and average
            // statistics switched on.
            measurementRectangle.IsColdSpotMarkerVisible = true;
            measurementRectangle.IsHotSpotMarkerVisible = true;
            measurementRectangle.IsColdSpotEnabled = true;
            measurementRectangle.IsHotSpotEnabled = true;
            measurementRectangle.IsAverageEnabled = true;

            IsDirty = true;
            HasPendingChanges = true;
            
            CreateAndAddMeasurementViewModel(thermalImage, measurementRectangle);
        }

       
        /// <summary>
        /// Allows only one AGC rectangle. A second call leaves the existing one in place but still
        /// marks the image dirty and notifies. The rectangle goes only into the view model
        /// collection, not through thermalImage.Measurements.
        /// </summary>
        public void AddAutoGainControlRectangle(Point position, Size size)
        {
            var thermalImage = Image as ThermalImage;

            if (thermalImage == null) { return ; }

            if (MeasurementViewModels.OfType<AutoGainControlRectangle>().FirstOrDefault() == null) {
                // Converts the WPF point and size into System.Drawing integer types, truncating
                // the fractions.
                var topLeft = new System.Drawing.Point((int)position.X, (int)position.Y );
                var agcSize = new System.Drawing.Size((int) size.Width, (int) size.Height);
                var agc = new AutoGainControlRectangle(thermalImage, topLeft, agcSize);
                AddToMeasurementsCollection(agc);
            }

            IsDirty = true;
            HasPendingChanges = true;
            OnPropertyChanged(() => HasAutoGainControl);
        }
        
        /// <summary>
        /// Allows only one PIP rectangle. Unlike the other add methods it sets IsDirty but not
        /// HasPendingChanges.
        /// </summary>
        public void AddPipControlRectangle()
        {
            var thermalImage = Image as ThermalImage;

            if (thermalImage == null){ return; }

            if (MeasurementViewModels.OfType<PipControlRectangle>().FirstOrDefault() == null) 
            {
                var pipControlRectangle = new PipControlRectangle(thermalImage);
                AddToMeasurementsCollection(pipControlRectangle);
            }

            IsDirty = true;
        }
      
        /// <summary>
        /// Adds a spot by first creating the <c>MeasurementSpot</c>
        /// in the thermalImages measurement collection and then creating a new
        /// <c>MeasurementSpotViewModel</c> based on that model object and adding
        /// it to the measurement view model collection.
        /// </summary>
        /// <param name="position">The position.</param>
        public void AddSpot(Point position)
        {
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // Coordinates are truncated to whole pixels, as in AddRectangle.
            MeasurementSpot measurementSpot = thermalImage.Measurements.AddSpot(
                (int)position.X,
                (int)position.Y);

            IsDirty = true;
            HasPendingChanges = true;
            CreateAndAddMeasurementViewModel(thermalImage, measurementSpot);
        }

        /// <summary>
        /// Adds an ellipse by first creating the <c>MeasurementEllipse</c>
        /// in the thermalImages measurement collection and then creating a new
        /// <c>MeasurementEllipseViewModel</c> based on that model object and adding
        /// it to the measurement view model collection.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="size">The size.</param>
        public void AddEllipse(Point position, Size size)
        {
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // The integer conversion and default flags match AddRectangle.
            MeasurementEllipse measurementEllipse = thermalImage.Measurements.AddEllipse(
                (int)position.X,
                (int)position.Y,
                (int)size.Width,
                (int)size.Height);

            measurementEllipse.IsColdSpotMarkerVisible = true;
            measurementEllipse.IsHotSpotMarkerVisible = true;
            measurementEllipse.IsColdSpotEnabled = true;
            measurementEllipse.IsHotSpotEnabled = true;
            measurementEllipse.IsAverageEnabled = true;

            IsDirty = true;
            HasPendingChanges = true;

            CreateAndAddMeasurementViewModel(thermalImage, measurementEllipse);
        }

        /// <summary>
        /// Adds a Line by first creating the <c>MeasurementLine</c>
        /// in the thermalImages measurement collection and then creating a new
        /// <c>MeasurementLineViewModel</c> based on that model object and adding
        /// it to the measurement view model collection.
        /// </summary>
        /// <param name="position1">The first position of the line.</param>
        /// <param name="position2">The second positions of the line.</param>
        public void AddLine(Point position1, Point position2)
        {
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // Both endpoints are truncated to whole pixels, and the line then gets the same marker
            // and statistics defaults as rectangles.
            MeasurementLine measurementLine = thermalImage.Measurements.AddLine(
                (int)position1.X,
                (int)position1.Y,
                (int)position2.X,
                (int)position2.Y);

            measurementLine.IsColdSpotMarkerVisible = true;
            measurementLine.IsHotSpotMarkerVisible = true;
            measurementLine.IsColdSpotEnabled = true;
            measurementLine.IsHotSpotEnabled = true;
            measurementLine.IsAverageEnabled = true;

            IsDirty = true;
            HasPendingChanges = true;
            CreateAndAddMeasurementViewModel(thermalImage, measurementLine);
        }

        /// <summary>
        /// Adds a Delta (Temperature difference) by first creating the <c>MeasurementDelta</c>
        /// to the thermalImages measurement collection.
        /// </summary>
        public void AddDelta()
        {
            // Creates only the delta shape in the image, not a view model, and it does not set
            // IsDirty. With no non-delta measurement present it does nothing.
            var thermalImage = Image as ThermalImage;
            if (thermalImage == null)
            {
                return;
            }

            // The reference shape is the most recently added measurement that is not itself a
            // delta.
            MeasurementShape lastMeasurement = thermalImage.Measurements
                .Where(x => !(x is MeasurementDelta))
                .LastOrDefault();
            if (lastMeasurement == null)
            {
                return;
            }

            // A spot is compared by its maximum temperature and any other shape by its average.
            var valueMember = (lastMeasurement is MeasurementSpot) ? ValueMember.MaxTemperature : ValueMember.AvgTemperature;
            List<string> measurementNames = thermalImage.Measurements.Select(x => x.Name).ToList();
            // Picks the lowest free DtN name. For example, with Sp1, Dt1 and Dt2 present, the loop
            // tries Dt1, then Dt2, and settles on Dt3.
            string deltaName = "Dt1";
            int no = 1;
            while (measurementNames.Contains(deltaName))
            {
                no++;
                deltaName = "Dt" + no;
            }

            // Compares the chosen value of the reference shape against the reference temperature;
            // the generated name is applied after creation.
            MeasurementDelta newDeltaShape = thermalImage.Measurements.Add(lastMeasurement.Name, valueMember, InfoSections.MeasurementInfoItemViewModel.ReferenceTemperatureString, ValueMember.RefTemp);
            newDeltaShape.Name = deltaName;

            HasPendingChanges = true;
        }

        /// <summary>
        /// Ignores a null delta or a non-thermal image; otherwise it removes the shape from the
        /// image and marks pending changes.
        /// </summary>
        internal void RemoveDelta(MeasurementDelta delta)
        {
            var img = this.Image as ThermalImage;
            if (img == null || delta == null)
            {
                return;
            }

            img.Measurements.Remove(delta);
            HasPendingChanges = true;
        }
        /// <summary>
        /// Removes the single AGC rectangle if one exists, and leaves auto adjust as it is.
        /// </summary>
        private void TryRemoveAutoGainControlRectangle()
        {
            var agc = MeasurementViewModels.OfType<AutoGainControlRectangle>().FirstOrDefault();
            if (agc != null) {
                RemoveAutoGainControlRectangle(agc);
            }
        }

        /// <summary>
        /// When performAutoOnScale is true, auto adjust is turned on before removal so that the
        /// scale goes back to automatic range. Removing the same rectangle twice is harmless
        /// because InternalRemoveMeasurement checks that the rectangle is still in the collection.
        /// </summary>
        private void RemoveAutoGainControlRectangle(AutoGainControlRectangle agc ,bool performAutoOnScale = false) {
            if (agc == null){
                return;
            }

            if (performAutoOnScale) { 
                ScaleViewModel.IsAutoAdjustEnabled = true;
            }

            InternalRemoveMeasurement(agc);
            OnPropertyChanged(() => HasAutoGainControl);
        }

        #endregion

        /// <summary>
        /// Removes a measurement from the collection (and also from the image measurement collection).
        /// </summary>
        /// <param name="measurementViewModel">The measurement view model.</param>
        public void RemoveMeasurement(MeasurementViewModel measurementViewModel)
        {
            // Removing the AGC rectangle this way also turns auto adjust back on, and it skips the
            // image-shape removal below.
            var agc = measurementViewModel as AutoGainControlRectangle;
            if (agc != null) {
                RemoveAutoGainControlRectangle(agc, true);
                return;
            }

            var img = Image as ThermalImage;
            MeasurementShape shape = measurementViewModel.MeasurementShape;
            if (img != null && shape != null)
            {
                img.Measurements.Remove(shape);
            }

            InternalRemoveMeasurement(measurementViewModel);
        }

        /// <summary>
        /// Ignores null and items not in the collection. Otherwise it unhooks the geometry handler,
        /// removes the item, disposes it, and only then sets the dirty flags.
        /// </summary>
        private void InternalRemoveMeasurement(MeasurementViewModel measurement)
        {
            if ((measurement == null) || !MeasurementViewModels.Contains(measurement))
            {
                return;
            }

            measurement.GeometryChanged -= MeasurementGeometryChanged;
            MeasurementViewModels.Remove(measurement);

            measurement.Dispose();

            IsDirty = true;
            HasPendingChanges = true;
        }
        /// <summary>
        /// Removes all measurements of the specified type from the collection.
        /// </summary>
        /// <typeparam name="T">Measurement view model to remove from collection.</typeparam>
        public void RemoveAllMeasurements<T>() where T : MeasurementViewModel
        {
            // Snapshots the matches first because removing from MeasurementViewModels while
            // enumerating OfType over it would throw. Items are unregistered rather than disposed,
            // their image shapes are left in place, and no dirty flags are set.
            List<T> measurementsToRemove = MeasurementViewModels.OfType<T>().ToList();

            foreach (T measurementViewModel in measurementsToRemove)
            {
                measurementViewModel.GeometryChanged -= MeasurementGeometryChanged;
                measurementViewModel.Unregister();
                MeasurementViewModels.Remove(measurementViewModel);
            }
        }

        #region ClearMeasurements

        /// <summary>
        /// Empties only the view model collection. Geometry handlers stay attached and the image
        /// shapes are not touched.
        /// </summary>
        public void RemoveAllMeasurements()
        {
            MeasurementViewModels.Clear();
        }

        #endregion

        /// <summary>
        /// Syncs the moved shape's models, then renumbers the ZIndex of every rectangle-based
        /// measurement. Items are sorted by ZWight ascending, so the lowest ZWight gets the highest
        /// index. For example, ZWight values 5, 2 and 9 give Area+2, Area+3 and Area+1
        /// respectively.
        /// </summary>
        private void MeasurementGeometryChanged(object sender, EventArgs eventArgs)
        {
            MeasurementViewModel measurementViewModel = sender as MeasurementViewModel;
            if (measurementViewModel != null)
            {
                measurementViewModel.UpdateModels();
            }

            var viewModels = MeasurementViewModels.OfType<MeasurementRectangleBaseViewModel>().OrderBy(o => o.ZWight);
            int remaining = viewModels.Count();
            foreach (var mr in viewModels)
            {
                mr.ZIndex = MeasurementZIndex.Area + (remaining--);
            }

            IsDirty = true;
            HasPendingChanges = true;
        }

        #region Global Parameters

        /// <summary>
        /// Returns a new snapshot of emissivity, reflected temperature and distance on each read,
        /// or null without a thermal image. Later changes to the image are not reflected in a
        /// snapshot already taken.
        /// </summary>
        public ParameterValueSet GlobalParameterValueSet
        {
            get
            {
                var thermalImage = Image as ThermalImage;
                if (thermalImage != null)
                {
                    double emissivity = thermalImage.ThermalParameters.Emissivity;
                    double reflectedTemperature = thermalImage.ThermalParameters.ReflectedTemperature;
                    double distance = thermalImage.ThermalParameters.Distance;

                    return new ParameterValueSet(emissivity, reflectedTemperature, distance);
                }
                return null;
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// Passes null as the file name and clears HasPendingChanges only after SaveToFile returns;
        /// if it throws, the flag stays set.
        /// </summary>
        internal override bool Save(System.Drawing.Bitmap overlay = null)
        {
            if (ThermalImage != null)
            {
                AtlasInternalHelpers.SaveToFile(ThermalImage, null, overlay);
                HasPendingChanges = false;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Writes to the given file name but leaves HasPendingChanges as it was.
        /// </summary>
        internal override bool SaveAs(string fileName, System.Drawing.Bitmap overlay = null)
        {
            if (ThermalImage != null)
            {                
                AtlasInternalHelpers.SaveToFile(ThermalImage, fileName, overlay);
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Releases the child view models and unhooks their handlers. Measurement view models are
        /// snapshotted, cleared and then disposed, and base.Dispose runs after that. The isotherm
        /// and alarm CollectionChanged handlers are detached before Clear, so the resulting Reset
        /// does not strip those items from the image.
        /// </summary>
        public override void Dispose()
        {
            if (sequenceViewModel != null)
            {
                sequenceViewModel.Release();
                sequenceViewModel = null;
            }

            if (parametersViewModel != null)
            {
                parametersViewModel.Release();
                parametersViewModel = null;
            }

            if (informationViewModel != null)
            {
                informationViewModel.Release();
                informationViewModel = null;
            }

            if (textAnnotationsViewModel != null)
            {
                textAnnotationsViewModel.Release();
                textAnnotationsViewModel = null;
            }

            if (voiceAnnotationViewModel != null)
            {
                voiceAnnotationViewModel.Release();
                voiceAnnotationViewModel = null;
            }

            if (_scaleViewModel != null)
            {
                _scaleViewModel.Changed -= _scaleViewModel_Changed;
                _scaleViewModel.PropertyChanged -= _scaleViewModel_PropertyChanged;
                _scaleViewModel.Release();
                _scaleViewModel = null;
            }

            if (_isothermViewModel != null)
            {
                _isothermViewModel.Release();
                _isothermViewModel = null;
            }

            if (ColorDistributionManager != null)
            {
                ColorDistributionManager.Release();
                ColorDistributionManager = null;
            }

            if (_measurementViewModels != null)
            {
                // The snapshot lets Clear notify observers before the items are disposed, and
                // keeps the loop off a collection that is changing.
                List<MeasurementViewModel> measurementViewModels = _measurementViewModels.ToList();
                _measurementViewModels.Clear();

                foreach (MeasurementViewModel measurementViewModel in measurementViewModels)
                {
                    measurementViewModel.GeometryChanged -= MeasurementGeometryChanged;
                    measurementViewModel.Dispose();
                }
            }

            base.Dispose();

            if (_isotherms != null)
            {
                _isotherms.CollectionChanged -= _isotherms_CollectionChanged;
                foreach (IsothermViewModel2 isothermViewModel in _isotherms)
                {
                    isothermViewModel.Changed -= Isotherm_Changed;
                    isothermViewModel.Release();
                }
                _isotherms.Clear();
                _isotherms = null;
            }

            if (_alarms != null)
            {
                _alarms.CollectionChanged -= _alarms_CollectionChanged;
                foreach (AlarmViewModel alarmViewModel in Alarms)
                {
                    alarmViewModel.Changed -= Alarm_Changed;
                    alarmViewModel.Release();
                }
                _alarms.Clear();
                _alarms = null;
            }

            if (CroppingModeViewModel != null)
            {
                CroppingModeViewModel.CroppingChanged -= CroppingFactorModeViewModelCroppingChanged;
                CroppingModeViewModel.Dispose();
                CroppingModeViewModel = null;
            }

            // Drops only this view model's reference; the image object itself is not disposed
            // here.
            if (ThermalImage != null)
            {
                ThermalImage = null;
            }
        }

        /// <summary>
        /// Falls back to meters when the image is invalid or is not a ThermalImage.
        /// </summary>
        public DistanceUnit DistanceUnit
        {
            get
            {
                if (!IsImageValid)
                {
                    return DistanceUnit.Meters;
                }
                var thermalImage = GetImage<ThermalImage>();
                if (thermalImage == null)
                {
                    return DistanceUnit.Meters;
                }
                return thermalImage.DistanceUnit;
            }
        }

        /// <summary>
        /// Returns an empty string for any DistanceUnit value other than Feet and Meters.
        /// </summary>
        public string DistanceUnitString
        {
            get
            {
                switch (DistanceUnit)
                {
                    case DistanceUnit.Feet:
                        return "ft";
                    case DistanceUnit.Meters:
                        return "m";
                }
                return "";
            }
        }

        /// <summary>
        /// Moves the ColorizationChanged subscription from the old manager to the new one.
        /// Assigning the same instance unsubscribes and resubscribes it, leaving one subscription,
        /// and notifies regardless.
        /// </summary>
        public ColorDistributionManager ColorDistributionManager
        {
            get { return _colorDistributionManager; }
            set
            {
                if (_colorDistributionManager != null)
                {
                    _colorDistributionManager.ColorizationChanged -= _colorDistributionManager_ColorizationChanged;
                }

                _colorDistributionManager = value;

                if (_colorDistributionManager != null)
                {
                    _colorDistributionManager.ColorizationChanged += _colorDistributionManager_ColorizationChanged;
                }

                OnPropertyChanged(() => ColorDistributionManager);
            }
        }

        private void _colorDistributionManager_ColorizationChanged(object sender, ColorizationChangedEventArgs e)
        {
            HasPendingChanges = true;
        }

        private ColorDistributionManager _colorDistributionManager;
        /// <summary>
        /// Falls back to Celsius when the image is invalid or is not a ThermalImage. Changes are
        /// announced by thermalImage_TemperatureUnitChanged.
        /// </summary>
        public TemperatureUnit TemperatureUnit
        {
            get
            {
                if (!IsImageValid)
                {
                    return TemperatureUnit.Celsius;
                }
                var thermalImage = GetImage<ThermalImage>();
                if (thermalImage == null)
                {
                    return TemperatureUnit.Celsius;
                }
                return thermalImage.TemperatureUnit;
            }
           
        }

        /// <summary>
        /// Maps each unit to its display suffix, with S for raw signal. Any other value gives an
        /// empty string.
        /// </summary>
        public string TemperatureUnitString
        {
            get
            {
                switch (TemperatureUnit)
                {
                    case TemperatureUnit.Celsius:
                        return "°C";
                       
                    case TemperatureUnit.Fahrenheit:
                        return "°F";
                        
                    case TemperatureUnit.Kelvin:
                        return "K";
                        
                    case TemperatureUnit.Signal:
                        return "S";
                    
                }
                return "";
            }
        }
    }
}
