#pragma warning disable CS1591

using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Atlas.Image;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.UI.Tools;
using System.Linq;
using TinyMessenger;
using Valvobex.Atlas.Wpf.UI.Messaging;
using Valvobex.Atlas.Localization;

namespace Valvobex.Atlas.Wpf.UI
{
    /// <summary>
    /// The view model contains what you would like to show in the UI, by changing the image source and properties you can take a step away from
    /// the MVVM solution that the IRViewModel implements.
    /// </summary>
    public partial class Viewer : UserControl, IDisposable
    {
        /// <summary>
        /// Kept so this subscription can be removed from the shared messenger when the control
        /// unloads.
        /// </summary>
        private AtlasMessageSubscriptionToken _subscriptionToken;
        /// <summary>
        /// Defines the dependency property Item. This is the main property and defines the visual content of the control.
        /// </summary>
        public static DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(object), typeof(Viewer), new PropertyMetadata(null, ItemChanged));

        /// <summary>
        /// Sets the measurement tool to be used by the viewer. If the 
        /// <seealso cref="Valvobex.Atlas.Wpf.UI.Tools.DisabledTool"/> is used, no mouse events 
        /// will be processed by the viewer, but the viewer will continue to display any measurements.
        /// </summary>
        public static DependencyProperty ToolProperty =
            DependencyProperty.Register("Tool", typeof(Tools.ITool), typeof(Viewer), new PropertyMetadata(null, ToolChanged));

        /// <summary>
        /// Defines the dependency property Source Type. For IR images use SourceType.Auto. For visual images use None.
        /// </summary>
        public static DependencyProperty SourceTypeProperty =
            DependencyProperty.Register("SourceType", typeof(SourceType), typeof(Viewer), new PropertyMetadata(SourceType.Image, SourceTypeChanged));

        /// <summary>
        /// Defines the dependency property OverlayOption. This is an optional feature to display text in the image, 
        /// that is visible on top of all other layers such as fusion, overlay and measurements.
        /// </summary>
        public static DependencyProperty OverlayOptionsProperty =
            DependencyProperty.Register("OverlayOptions", typeof(OverlayOptions), typeof(Viewer), new PropertyMetadata(new NoneOverlayOptions(), OverlayOptionsChanged));

        /// <summary>
        /// Defines the dependency property Shape Label Options. This is an optional feature to show either the Label text  
        /// or the Value after the shape has been drawn. If this feature is not used or none is passed to this property, then
        /// no text will be showing in the image.
        /// </summary>
        public static DependencyProperty ShapeLabelVisibilityProperty =
            DependencyProperty.Register("ShapeLabelVisibility", typeof(ShapeLabelVisibility), typeof(Viewer), new PropertyMetadata(ShapeLabelVisibility.Name, ShapeLabelVisibilityChanged));

        /// <summary>
        /// Defines the dependency property External Zoom.
        /// </summary>
        public static DependencyProperty ExternalZoomProperty =
             DependencyProperty.Register("ExternalZoom", typeof(double), typeof(Viewer),
                 new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnExternalZoomChanged));

        /// <summary>
        /// Defines the dependency property Viewer Mode.
        /// </summary>
        public static DependencyProperty ViewerModeProperty =
            DependencyProperty.Register("ViewerMode", typeof(ViewerMode), typeof(Viewer), new PropertyMetadata(ViewerMode.Analyze, ViewerModeChanged));

        /// <summary>
        /// Runs once, before the first Viewer is created, so localized resources are registered
        /// before any control needs them.
        /// </summary>
        static Viewer()
        {
            LanguageManager.Initialize();
            // The resource assembly is found through a type it contains, not by name.
            var localizationAssembly = System.Reflection.Assembly.GetAssembly(typeof(AtlasLocalization));
            LanguageManager.AddResourceAssembly(localizationAssembly);
        }

        /// <summary>
        /// Creates the viewer and subscribes to added measurement shapes.
        /// </summary>
        public Viewer()
        {
            InitializeComponent();
            // Each viewer gets a disabled tool of its own rather than one shared default instance.
            SetCurrentValue(ToolProperty, new Tools.DisabledTool());
            DataContextChanged += ViewerRoot_DataContextChanged;
            Loaded += Viewer_Loaded;
            Unloaded += Viewer_Unloaded;
            // Keys not handled by the shapes or the cropping control reach the viewer with the
            // control they came from.
            AddHandler(KeyUpEvent, new KeyEventHandler((s, e) => m_Viewer_KeyUp(FindKeySource(e.OriginalSource as DependencyObject), e)));
            _focusToken = Messenger.Instance.Subscribe<ViewerFocusRequestMessage>(OnFocusRequested);
            // The messenger is one shared instance, so every viewer gets every
            // AddedMeasurementShapeEvent. AddMeasurementShape keeps only the events whose Guid
            // matches this viewer's.
            _subscriptionToken = Messenger.Instance.Subscribe<AddedMeasurementShapeEvent>(AddMeasurementShape);
            // InitThermalImageViewModel copies this onto each thermal view model. A shape event
            // applies only when its Guid equals that copy.
            Guid = Guid.NewGuid();
        }

        private void Viewer_Loaded(object sender, RoutedEventArgs e)
        {
            // A viewer loaded again after Unloaded subscribes again.
            if (_subscriptionToken == null && !_disposed)
            {
                _subscriptionToken = Messenger.Instance.Subscribe<AddedMeasurementShapeEvent>(AddMeasurementShape);
            }
        }

        private void Viewer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_subscriptionToken != null)
            {
                Messenger.Instance.Unsubscribe<AddedMeasurementShapeEvent>(_subscriptionToken);
                _subscriptionToken = null;
            }
        }

        private AtlasMessageSubscriptionToken _focusToken;

        /// <summary>
        /// A request names the image view model shown here, or the editor showing it.
        /// </summary>
        private void OnFocusRequested(ViewerFocusRequestMessage message)
        {
            var editor = message.Sender as EditorViewModel;
            var shown = ImageViewModel;
            if (shown != null && (message.Sender == shown || (editor != null && editor.ImageViewModel == shown)))
            {
                Focus();
            }
        }

        /// <summary>
        /// The shapes control or cropping control a key came from, else the viewer itself.
        /// </summary>
        private object FindKeySource(DependencyObject source)
        {
            while (source != null && source != this)
            {
                if (source is ShapesControl || source is CroppingControl)
                {
                    return source;
                }
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);
            }
            return this;
        }

        /// <summary>
        /// The external zoom factor used by the control.
        /// </summary>
        public double ExternalZoom
        {
            get { return (double)GetValue(ExternalZoomProperty); }
            set { this.SetValue(ExternalZoomProperty, value); }
        }

        /// <summary>
        /// Handles changes to the dependency property.
        /// </summary>
        private static void OnExternalZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            Viewer viewer = d as Viewer;
            if (viewer == null) return;
            viewer.SetExternalZoomFactor((double)e.NewValue);
        }

        private bool _disposed;

        /// <summary>
        /// Stored as the DataContext of ContentRoot, whose ContentControl binds its Content to it,
        /// so assigning here swaps what is displayed. Reads null when the DataContext is not an
        /// IImageViewModel.
        /// </summary>
        internal IImageViewModel ImageViewModel
        {
            get { return this.ContentRoot.DataContext as IImageViewModel; }
            set { this.ContentRoot.DataContext = value; }
        }

        /// <summary>
        /// Gets or sets the item to view, this should be of type Valvobex.Atlas.Image.ImageBase or System.Drawing.Image.
        /// </summary>
        public object Item
        {
            get { return this.GetValue(ItemProperty); }
            set { this.SetValue(ItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the measurement tool. If <see cref="Valvobex.Atlas.Wpf.UI.Tools.DisabledTool"/> is used,
        /// no mouse events will be processed anymore by the viewer, but the viewer will continue to display measurements.
        /// </summary>
        public Tools.IDrawingTool Tool
        {
            get { return (Tools.IDrawingTool)this.GetValue(ToolProperty); }
            set { this.SetValue(ToolProperty, value); }
        }

        /// <summary>
        /// Gets or sets what type of thermal source the item represents. For IR images us SourceType.Auto. For visual images use None.
        /// </summary>
        public SourceType SourceType
        {
            get { return (SourceType)this.GetValue(SourceTypeProperty); }
            set { this.SetValue(SourceTypeProperty, value); }
        }

        /// <summary>
        /// Optional field to show the Name or the Value of a shape
        /// </summary>
        public ShapeLabelVisibility ShapeLabelVisibility
        {
            get { return (ShapeLabelVisibility)this.GetValue(ShapeLabelVisibilityProperty); }
            set { this.SetValue(ShapeLabelVisibilityProperty, value); }
        }

        /// <summary>
        /// This is an optional feature to display text in the image, that will be on top of all other layers.
        /// </summary>
        public OverlayOptions OverlayOptions
        {
            get { return (OverlayOptions)this.GetValue(OverlayOptionsProperty); }
            set { this.SetValue(OverlayOptionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the viewer mode.
        /// </summary>
        public ViewerMode ViewerMode
        {
            get { return (ViewerMode)this.GetValue(ViewerModeProperty); }
            set { this.SetValue(ViewerModeProperty, value); }
        }

        /// <summary>
        /// Unique Id to this viewer, this is needed if several viewers share one image
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Sets the content of the viewer.
        /// </summary>
        /// <param name="item"></param>
        public void SetItem(object item)
        {
            // A null item leaves the current view model and its display unchanged.
            if (item == null)
            {
                return;
            }
            // A ready-made thermal view model is adopted as it is and then given this viewer's
            // Guid, source type, overlay options and handlers.
            ThermalImageViewModel irViewModel = item as ThermalImageViewModel;
            if (irViewModel != null)
            {
                InitThermalImageViewModel(irViewModel);
                return;
            }
            // A visual view model is shown directly; none of the viewer's settings are pushed into
            // it.
            if (item is VisualImageViewModel)
            {
                VisualImageViewModel visualImageViewModel = item as VisualImageViewModel;
                ImageViewModel = visualImageViewModel;
                return;
            }
            // Any other type is rejected. When set through Item, the exception comes out of the
            // property-changed callback.
            if (!(item is ImageBase) && !(item is System.Drawing.Image))
                throw new ArgumentException($"image must be of type Valvobex.Atlas.Image.ImageBase or System.Drawing.Image");

            // The previous view model is disposed only on this path, where a new view model is
            // built from a raw image.
            if (ImageViewModel != null)
            {
                ((IDisposable)ImageViewModel).Dispose();
                ImageViewModel = null;
            }

            ImageBase iImage = item as ImageBase;
            if (iImage != null)
            {
                // Every ImageBase that is not a VisualImage takes the thermal path.
                if (iImage is VisualImage)
                    ImageViewModel = new VisualImageViewModel(iImage as VisualImage);
                else
                {
                    irViewModel = new ThermalImageViewModel(iImage as ThermalImage);
                    InitThermalImageViewModel(irViewModel);
                }
            }
            var bmpImage = item as System.Drawing.Image;
            if (bmpImage != null)
            {
                PhotoViewModel photoViewModel = new PhotoViewModel(bmpImage);
                // Photos get the overlay options but no source type, tool or Guid.
                photoViewModel.OverlayOptions = OverlayOptions;
                ImageViewModel = photoViewModel;
            }
        }

        private void OnFusionModeChanged(object sender, EventArgs e)
        {
            var fusionImageViewModel = ImageViewModel as FusionImageViewModel;
            if (fusionImageViewModel == null) return;

            // Entering picture-in-picture mode installs the PiP rectangle tool. Any other mode
            // removes existing PiP control rectangles.
            if (fusionImageViewModel.SelectedFusionMode is PipFusionModeViewModel)
            {
                SetTool(new PipRectangleTool());
            }
            else
            {
                fusionImageViewModel.RemoveAllMeasurements<PipControlRectangle>();
            }
        }

        /// <summary>
        /// Pushes the viewer's current settings into a thermal view model and makes it the
        /// displayed one. It may run again on the same instance; handlers are detached before being
        /// attached, so each fires once per event.
        /// </summary>
        private void InitThermalImageViewModel(ThermalImageViewModel thermalImageViewModel)
        {
            thermalImageViewModel.Guid = Guid;
            thermalImageViewModel.SourceType = this.SourceType;
            thermalImageViewModel.OverlayOptions = this.OverlayOptions;
            // The view model takes the drawing tool that Tool holds, or no active drawing tool when
            // Tool holds none.
            thermalImageViewModel.Tool = GetValue(ToolProperty) as IDrawingTool ?? new DisabledTool();
            thermalImageViewModel.CroppingModeViewModel.CroppingChanged -= CroppingModeViewModelOnCroppingChanged;
            thermalImageViewModel.CroppingModeViewModel.CroppingChanged += CroppingModeViewModelOnCroppingChanged;
            // Assigned after configuration, so the displayed view model is already set up. The
            // fusion check below reads it back through ImageViewModel.
            ImageViewModel = thermalImageViewModel;

            var fusionImageViewModel = ImageViewModel as FusionImageViewModel;
            if (fusionImageViewModel != null)
            {
                fusionImageViewModel.FusionModeChanged -= OnFusionModeChanged;
                fusionImageViewModel.FusionModeChanged += OnFusionModeChanged;

                // FusionModeChanged reports only later changes, so a view model already in PiP
                // mode needs the tool applied here.
                if (fusionImageViewModel.SelectedFusionMode is PipFusionModeViewModel)
                {
                    SetTool(new PipRectangleTool());
                }
            }
        }

        /// <summary>
        /// Sets the external zoom factor of the control. This factor is used to scale the image.
        /// </summary>
        /// <param name="externalZoom">The new external zoom factor.</param>
        public void SetExternalZoomFactor(double externalZoom)
        {
            ContentRoot.LayoutTransform = new System.Windows.Media.ScaleTransform(externalZoom, externalZoom);
        }

        private void CroppingModeViewModelOnCroppingChanged(object sender, CroppingEventArgs croppingEventArgs)
        {
            var croppingModeViewModel = sender as CroppingModeViewModel;
            if (croppingModeViewModel == null) return;
            if (!croppingEventArgs.IsEnabled)
            {
                // SetCurrentValue leaves any binding on ViewerMode in place. The change runs
                // ViewerModeChanged, which deactivates the cropping tool unless the mode was
                // already Analyze.
                SetCurrentValue(ViewerModeProperty, ViewerMode.Analyze);
            }
        }

        /// <summary>
        /// A drawing tool becomes the active tool of the thermal view model. Any other non-null
        /// ITool is added as a measurement shape. A null tool or a non-thermal view model is
        /// ignored.
        /// </summary>
        private void SetTool(ITool tool)
        {
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel == null) return;

            switch (tool)
            {
                case IDrawingTool drawingTool:
                    thermalImageViewModel.Tool = drawingTool;
                    break;

                default:
                    if (tool != null)
                    {
                        thermalImageViewModel.AddMeasurementShape(tool);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the overlay options. This is an optional feature to display text in the image, that is visible over other layers such as fusion, overlay and measurements.
        /// </summary>
        /// <param name="overlayOptions"></param>
        public void SetOverlayOptions(OverlayOptions overlayOptions)
        {
            // Non-thermal view models ignore this. Photos get overlay options only when SetItem
            // creates them.
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel != null)
                thermalImageViewModel.OverlayOptions = overlayOptions;
        }

        private void SetShapeLabelVisibility(ShapeLabelVisibility shapeLabelVisibility)
        {
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel != null)
            {
                thermalImageViewModel.ShapeLabelVisibility = shapeLabelVisibility;
            }
        }

        private void SetSourceType(SourceType sourceType)
        {
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel != null)
            {
                thermalImageViewModel.SourceType = sourceType;
            }
        }

        private void SetViewerMode(ViewerMode viewerMode)
        {
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel == null) return;

            // Viewer modes apply only when the view model holds a ThermalImage. Otherwise the
            // request is dropped, while the ViewerMode property still holds the new value.
            var thermalImage = thermalImageViewModel.Image as ThermalImage;
            if (thermalImage == null) return;

            var croppingModeViewModel = thermalImageViewModel.CroppingModeViewModel;
            switch (viewerMode)
            {
                case ViewerMode.Cropping:
                    if (croppingModeViewModel == null) return;
                    croppingModeViewModel.ActivateCroppingTool();
                    break;
                case ViewerMode.Analyze:
                    if (croppingModeViewModel == null) return;
                    croppingModeViewModel.DeactivateCroppingTool();
                    break;
            }
        }

        private static void ItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnItemChanged(e);
        }

        private static void ToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnToolChanged(e);
        }

        private static void SourceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

#pragma warning restore CS1591
            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnSourceTypeChanged(e);
        }

        private static void OverlayOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnOverlayOptionsChanged(e);
        }

        private static void ShapeLabelVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnShapeLabelVisibilityChanged(e);
        }

        private static void ViewerModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
#pragma warning restore CS1591

            var viewer = d as Viewer;
            if (viewer == null) return;
            viewer.OnViewerModeChanged(e);
        }

        private void OnItemChanged(DependencyPropertyChangedEventArgs e)
        {
            SetItem(e.NewValue);
        }

        private void OnToolChanged(DependencyPropertyChangedEventArgs e)
        {
            SetTool(e.NewValue as ITool);
        }

        private void OnSourceTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            SetSourceType((SourceType)e.NewValue);
        }

        private void OnOverlayOptionsChanged(DependencyPropertyChangedEventArgs e)
        {
            SetOverlayOptions(e.NewValue as OverlayOptions);
        }

        private void OnShapeLabelVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
            // Checks the type before unboxing, so a value of any other type is ignored.
            if (!(e.NewValue is ShapeLabelVisibility)) return;
            SetShapeLabelVisibility((ShapeLabelVisibility)e.NewValue);
        }

        private void OnViewerModeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is ViewerMode)) return;
            ViewerMode newValue = (ViewerMode)e.NewValue;
            ViewerMode oldValue = (ViewerMode)e.OldValue;
            // Choosing the current mode again does not re-run activation or deactivation of the
            // cropping tool.
            if (newValue == oldValue) return;
            SetViewerMode(newValue);
        }

        /// <summary>
        /// The shared messenger calls this on every viewer. The Guid check limits it to the viewer
        /// whose thermal view model got that Guid in InitThermalImageViewModel.
        /// </summary>
        private void AddMeasurementShape(AddedMeasurementShapeEvent ev)
        {
            ThermalImageViewModel thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            if (thermalImageViewModel == null) return;

            Guid viewModelGuid = thermalImageViewModel.Guid;
            Guid shapeGuid = ev.Guid;
            if (viewModelGuid != shapeGuid) return;

            var sender = ev.Sender;
            if (sender == null) return;

            var tool = sender as Tools.ITool;
            if (tool == null) return;

            thermalImageViewModel.AddMeasurementShape(tool);
        }

        /// <summary>
        /// What a key does depends on which child raised it. Delete removes the selected shape of a
        /// ShapesControl, and Return saves the crop of a CroppingControl. Keys from other senders
        /// do nothing.
        /// </summary>
        private void m_Viewer_KeyUp(object sender, KeyEventArgs e)
        {
            var thermalImageViewModel = ImageViewModel as ThermalImageViewModel;
            switch (e.Key)
            {
                case Key.Delete:
                    {
                        var shapesControl = sender as ShapesControl;
                        if (thermalImageViewModel == null || shapesControl == null) break;
                        var selectedViewModel = shapesControl.SelectedItem as MeasurementViewModel;
                        if (selectedViewModel == null) break;
                        thermalImageViewModel.RemoveMeasurement(selectedViewModel);
                        break;
                    }

                case Key.Return:
                    {
                        var croppingControl = sender as CroppingControl;
                        if (thermalImageViewModel == null || croppingControl == null) break;
                        thermalImageViewModel.CroppingModeViewModel.SaveCroppingCommand.Execute(null);
                        break;
                    }
            }
        }

        private void ViewerRoot_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
        }

        /// <summary>
        /// Release unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // Calls after the first do nothing.
            if (_disposed)
                return;

            Viewer_Unloaded(this, null);
            Messenger.Instance.Unsubscribe<ViewerFocusRequestMessage>(_focusToken);

            var disposable = ImageViewModel as IDisposable;
            disposable?.Dispose();

            DataContextChanged -= ViewerRoot_DataContextChanged;

            _disposed = true;
        }
    }
}
