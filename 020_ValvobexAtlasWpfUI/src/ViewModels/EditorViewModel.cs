/*
 * Holds the editor's current image view model and rebuilds the objects tied to it (info panel,
 * previews panel, colorization manager) whenever the image is replaced. Those objects are created
 * lazily on first read, and the setter releases and recreates them in a fixed order. For thermal
 * images the editor also counts the image's measurements, and that count decides whether a delta
 * can be added. It owns the viewer drawing tools and the viewer mode; entering cropping mode
 * subscribes to the image's cropping events, and a finished crop is published as a file change
 * request. Release tears down every child and disposes the image view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.Messaging;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Common;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.Messaging;
using Valvobex.Atlas.Wpf.UI.Tools;
using Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections;
using Valvobex.Atlas.Image.Playback;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Image.Palettes;
using Microsoft.Win32;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Editor state object that implements IRelease, so its owner must call Release to free the
    /// child view models and the current image view model.
    /// </summary>
    public sealed class EditorViewModel : Observable, IRelease
    {
        /// <summary>
        /// Runs once, before the type is first used, so the colorization section view type and the
        /// editor theme extensions are registered before any info panel is built.
        /// </summary>
        static EditorViewModel()
        {
            InfoSectionFactory.RegisterViewType(typeof(ColorizationSectionControl));
            ThemeManager.RegisterThemeExtension<Valvobex.Atlas.Wpf.Themes.DarkPrecision>(new Themes.EditorDarkPrecisionExtension());
            ThemeManager.RegisterThemeExtension<Valvobex.Atlas.Wpf.Themes.LightPrecision>(new Themes.EditorLightPrecisionExtension());
        }

        #region Fields

        /// <summary>
        /// The editor's own pending-changes flag; the public getter ORs it with the image view
        /// model's flag.
        /// </summary>
        private bool hasPendingChanges;

        /// <summary>
        /// Used both to raise the notification and to recognise the same property name coming from
        /// the image view model.
        /// </summary>
        private static readonly string hasPendingChangesPropertyName = "HasPendingChanges";
        private EditorPreviewsViewModel previewsViewModel;
        private ImageViewModel _imageViewModel;
        private ImageInfoPanelViewModel infoPanelViewModel;
        private EditorColorizationManager _colorizationManager;
        private EditorZoomViewModel zoomViewModel;
        private EditorRotateViewModel rotateViewModel;
        private List<IDrawingTool> _viewerTools;
        private IDrawingTool _selectedViewerTool;
        private ViewerMode _viewerMode;
        private bool hasNonDeltaMeasurements;
        private ICommand addDeltaCommand;
        private ICommand _addAgcCommand;
        private ICommand _cropCommand;
        private ICommand _selectColorizationCommand;
        private ICommand _resetThermalImageToolbarCommand;
        private OverlayOptions overlayOptions;

        /// <summary>
        /// One shared brush is assigned as the Stroke of every viewer tool and every AGC tool, so
        /// all of them draw in white.
        /// </summary>
        private readonly SolidColorBrush _viewerToolStrokeBrush = new SolidColorBrush(Colors.White);

        #endregion

        #region HasPendingChanges Property

        /// <summary>
        /// True when either the editor or the current image view model has unsaved changes. The
        /// setter only tracks the editor's own flag, and image-side changes reach listeners through
        /// OnImageViewModelPropertyChanged.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                if (ImageViewModel != null)
                {
                    return ImageViewModel.HasPendingChanges || hasPendingChanges;
                }

                return hasPendingChanges;
            }
            set
            {
                // Skipping equal values keeps a notification from being raised when nothing
                // changed.
                if (hasPendingChanges == value)
                {
                    return;
                }

                hasPendingChanges = value;

                OnPropertyChanged(hasPendingChangesPropertyName);
            }
        }

        /// <summary>
        /// Subscribed in UpdateImageViewModel(true). It relays the image view model's
        /// HasPendingChanges notification, so bindings on the editor see changes made inside the
        /// image.
        /// </summary>
        private void OnImageViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == hasPendingChangesPropertyName)
            {
                OnPropertyChanged(hasPendingChangesPropertyName);
            }
        }

        #endregion

        #region PreviewsViewModel Property

        /// <summary>
        /// Created on first read without a notification, because the caller is already reading the
        /// value. Unlike the info panel, it is created even when no image is set.
        /// </summary>
        public EditorPreviewsViewModel PreviewsViewModel
        {
            get
            {
                if (previewsViewModel == null)
                {
                    UpdatePreviewsPanel(true, true, false);
                }

                return previewsViewModel;
            }
        }

        /// <summary>
        /// The three flags let callers release, create and notify in separate steps; the
        /// ImageViewModel setter releases before the swap and creates with notification after it.
        /// </summary>
        private void UpdatePreviewsPanel(Boolean release, Boolean create, Boolean raiseChanged)
        {
            if (release && previewsViewModel != null)
            {
                previewsViewModel.Release();

                previewsViewModel = null;
            }

            if (create)
            {
                previewsViewModel = new EditorPreviewsViewModel(this);
            }

            if (raiseChanged)
            {
                OnPropertyChanged(() => PreviewsViewModel);
            }
        }

        #endregion

        #region ImageViewModel Property

        /// <summary>
        /// Order matters: the children tied to the old image are released while it is still set,
        /// then UpdateImageViewModel(false) unsubscribes, disposes and nulls the old view model.
        /// After the new value is assigned, it is subscribed and the children are rebuilt with
        /// notifications. A view model passed out of this setter is disposed and should not be
        /// reused.
        /// </summary>
        public ImageViewModel ImageViewModel
        {
            get
            {
                return _imageViewModel;
            }
            set
            {
                if (_imageViewModel == value)
                {
                    return;
                }

                UpdateInfoPanel(true, false, false);
                UpdatePreviewsPanel(true, false, false);
                UpdateColorizationManager(true, false, false);
                UpdateImageViewModel(false);

                // The backing field is reset directly, without the setter; the notification on the
                // next line covers it.
                hasPendingChanges = false;
                _imageViewModel = value;

                OnPropertyChanged(() => HasPendingChanges);
                UpdateImageViewModel(true);
                UpdateInfoPanel(false, true, true);
                UpdatePreviewsPanel(false, true, true);
                // Release is true here, so a manager created by the getter during the
                // notifications above (for example through OnInfoPanelSectionsAdded) is released
                // before the final one is built.
                UpdateColorizationManager(true, true, true);

                OnPropertyChanged(() => ImageViewModel);
            }
        }

        #endregion

        #region InfoPanelViewModel Property

        /// <summary>
        /// Places the colorization section right after the first measurements section, or appends
        /// it when there is none. Example: sections [A, Measurements, B] give index 1, which
        /// becomes 2 after ++, so the new section lands between Measurements and B. Reading
        /// ColorizationManager here may create the manager lazily.
        /// </summary>
        private void AddColorizationSection(ImageInfoPanelViewModel panel)
        {
            var insertPoint = panel.Sections.FirstOrDefault(s => s is MeasurementsSectionViewModel);

            if (insertPoint != null)
            {
                var index = panel.Sections.IndexOf(insertPoint);

                panel.Sections.Insert(++index, new ColorizationSectionViewModel(panel, ColorizationManager));
            }
            else
            {
                panel.Sections.Add(new ColorizationSectionViewModel(panel, ColorizationManager));
            }
        }

        /// <summary>
        /// Handler for the panel's SectionsAdded event; senders that are not an
        /// ImageInfoPanelViewModel are ignored.
        /// </summary>
        private void OnInfoPanelSectionsAdded(object sender, EventArgs e)
        {
            var panel = sender as ImageInfoPanelViewModel;

            if (panel  == null)
                return;

            AddColorizationSection(panel);
        }

        /// <summary>
        /// Created lazily, but only when an image is set; otherwise it returns null.
        /// </summary>
        public ImageInfoPanelViewModel InfoPanelViewModel
        {
            get
            {
                if (infoPanelViewModel == null)
                {
                    UpdateInfoPanel(true, true, false);
                }

                return infoPanelViewModel;
            }
        }

        /// <summary>
        /// The handler is detached before Release, so a released panel can no longer add sections
        /// through this editor. A new panel is created only when an image is present.
        /// </summary>
        private void UpdateInfoPanel(bool release, bool create, bool raiseChanged)
        {
            if (release && infoPanelViewModel != null)
            {
                infoPanelViewModel.SectionsAdded -= OnInfoPanelSectionsAdded;

                infoPanelViewModel.Release();

                infoPanelViewModel = null;
            }

            if (create && ImageViewModel != null)
            {
                infoPanelViewModel = new ImageInfoPanelViewModel(ImageViewModel);

                infoPanelViewModel.SectionsAdded += OnInfoPanelSectionsAdded;
            }

            if (raiseChanged)
            {
                OnPropertyChanged(() => InfoPanelViewModel);
            }
        }

        #endregion

        #region Import / Save

        /// <summary>
        /// Returns false when no image is loaded; otherwise the result of the image view model's
        /// own save.
        /// </summary>
        public bool Save(Bitmap overlay)
        {
            return (ImageViewModel != null && ImageViewModel.Save(overlay));
        }

        /// <summary>
        /// Returns false at once for images that are not files. Otherwise it asks for a target
        /// path, with the dialog limited to the same extension. Example: "scan.jpg" gives extension
        /// ".jpg", description "JPG" and filter "JPG (.jpg)|*.jpg". The result is true only when
        /// the user confirms and the save succeeds.
        /// </summary>
        public bool SaveAs(string fileName, Bitmap overlay)
        {
            if (!ImageViewModel.Image.IsFile())
            {
                return false;
            }

            var extension = Path.GetExtension(fileName);

            var description = extension.ToUpperInvariant().Replace(".", "");

            SaveFileDialog outputFileDialog = new SaveFileDialog();

            outputFileDialog.DefaultExt = extension;
            outputFileDialog.FileName = Path.GetFileName(fileName);
            outputFileDialog.Filter = String.Format("{0} ({1})|*{1}", description, extension);

            // ShowDialog returns a nullable bool, so comparing with true treats both cancel and
            // null as false, and the save is then skipped.
            return outputFileDialog.ShowDialog(Application.Current.MainWindow) == true &&
                   ImageViewModel.SaveAs(outputFileDialog.FileName, overlay);
        }

        #endregion

        #region ColorizationManager Property

        /// <summary>
        /// Created lazily, and only when an image is set; otherwise it returns null.
        /// </summary>
        public EditorColorizationManager ColorizationManager
        {
            get
            {
                if (_colorizationManager == null)
                {
                    UpdateColorizationManager(false, true, false);
                }

                return _colorizationManager;
            }
        }

        /// <summary>
        /// Same release/create/notify pattern as the other panels; the manager is built for the
        /// current ImageViewModel.
        /// </summary>
        private void UpdateColorizationManager(bool release, bool create, bool raiseChanged)
        {
            if (release && _colorizationManager != null)
            {
                _colorizationManager.Release();

                _colorizationManager = null;
            }

            if (create && ImageViewModel != null)
            {
                _colorizationManager = new EditorColorizationManager(ImageViewModel);
            }

            if (raiseChanged)
            {
                OnPropertyChanged(() => ColorizationManager);
            }
        }

        #endregion

        #region ZoomViewModel Property

        /// <summary>
        /// Created once on first read and kept across image changes; it is freed only by Release.
        /// </summary>
        public EditorZoomViewModel ZoomViewModel
        {
            get
            {
                if (zoomViewModel == null)
                {
                    zoomViewModel = new EditorZoomViewModel(this);
                }

                return zoomViewModel;
            }
        }

        #endregion

        #region RotateViewModel Property

        /// <summary>
        /// Same lazy, image-independent lifetime as ZoomViewModel.
        /// </summary>
        public EditorRotateViewModel RotateViewModel
        {
            get
            {
                return (rotateViewModel ?? (rotateViewModel = new EditorRotateViewModel(this)));
            }
        }

        #endregion

        #region ViewerTools Property

        /// <summary>
        /// Built once on first read in this order: disabled, spot, rectangle, ellipse and line.
        /// Every tool except the disabled one is wired to tool_ShapeAdded, so the toolbar returns
        /// to the disabled tool after each shape is drawn. ResetThermalImageToolBarSelection relies
        /// on the disabled tool being in this list.
        /// </summary>
        public IEnumerable<IDrawingTool> ViewerTools
        {
            get
            {
                if (_viewerTools == null)
                {
                    _viewerTools = new List<IDrawingTool>
                    {
                        new DisabledTool()
                    };

                    var spotTool = new SpotTool { Stroke = _viewerToolStrokeBrush };

                    spotTool.ShapeAdded += tool_ShapeAdded;
                    
                    _viewerTools.Add(spotTool);

                    var rectangleTool = new RectangleTool { Stroke = _viewerToolStrokeBrush };

                    rectangleTool.ShapeAdded += tool_ShapeAdded;

                    _viewerTools.Add(rectangleTool);

                    var ellipseTool = new EllipseTool { Stroke = _viewerToolStrokeBrush };

                    ellipseTool.ShapeAdded += tool_ShapeAdded;

                    _viewerTools.Add(ellipseTool);

                    var lineTool = new LineTool { Stroke = _viewerToolStrokeBrush };

                    lineTool.ShapeAdded += tool_ShapeAdded;

                    _viewerTools.Add(lineTool);
                }

                return _viewerTools;
            }
        }

        /// <summary>
        /// Resets the toolbar after any shape is added. AGC tools are created anew for each AddAgc
        /// call, so the handler is detached from them after their one shape; the persistent tools
        /// keep it.
        /// </summary>
        private void tool_ShapeAdded(object sender, System.EventArgs e)
        {
            var tool = sender as AgcRectangleTool;

            if (tool != null)
            {
                tool.ShapeAdded -= tool_ShapeAdded;
            }

            ResetThermalImageToolBarSelection();
        }

        #endregion

        #region SelectedViewerTool Property

        /// <summary>
        /// The setter always raises a notification, even for the same value.
        /// </summary>
        public IDrawingTool SelectedViewerTool
        {
            get
            {
                return _selectedViewerTool;
            }
            set
            {
                _selectedViewerTool = value;

                // This will remove the Cropping Tool from view causing a recalculation of the image size
                if (_selectedViewerTool != null)
                {
                    // Choosing any tool leaves cropping mode through SetViewerMode, which also
                    // detaches the cropping listener.
                    SetViewerMode(ViewerMode.Normal);
                }

                // This will give keyboard focus back to the viewer on a drawing op.
                if (_selectedViewerTool == null || _selectedViewerTool is DisabledTool)
                {
                    // Published when no tool or the disabled tool is selected.
                    Messenger.Instance.Publish(new ViewerFocusRequestMessage { Sender = this });
                }
                OnPropertyChanged(() => SelectedViewerTool);
            }
        }

        #endregion

        /// <summary>
        /// The public setter only stores and notifies; attaching or detaching the cropping listener
        /// happens only through SetViewerMode.
        /// </summary>
        public ViewerMode ViewerMode
        {
            get { return _viewerMode; }
            set
            {
                if (value == _viewerMode) return;
                _viewerMode = value;
                OnPropertyChanged(() => ViewerMode);
            }
        }

        /// <summary>
        /// Replaces the edited image through the ImageViewModel setter, which disposes the previous
        /// view model, then resets the toolbar. With showVisualComponent on a fusion image, the
        /// visual preview is selected. Before that, the thermal preview, if present, is told to
        /// cache its fusion image. If there is no visual preview, nothing is selected.
        /// </summary>
        public void EditItem(ImageBase item, bool showVisualComponent = false)
        {
            ImageViewModel = ViewModelFactory.GetImageViewModel(item);

            ResetThermalImageToolBarSelection();

            if (showVisualComponent)
            {
                FusionImageViewModel fusionImageViewModel = ImageViewModel as FusionImageViewModel;

                if (fusionImageViewModel != null)
                {
                    var visualPreview = PreviewsViewModel.Previews.OfType<EditorVisualImagePreviewViewModel>()
                        .FirstOrDefault();

                    if (visualPreview != null)
                    {
                        var thermalPreview =
                            PreviewsViewModel.Previews
                                .OfType<EditorThermalImagePreviewViewModel>()
                                .FirstOrDefault();

                        if (thermalPreview != null)
                        {
                            thermalPreview.CacheFusionImage(true);
                        }

                        PreviewsViewModel.Selected = visualPreview;
                    }
                }
            }
        }

        /// <summary>
        /// No-op when no image view model is set. Registering subscribes to property changes and,
        /// for thermal images, recomputes the measurement flag before subscribing to measurement
        /// changes. Unregistering pauses a playing sequence player, detaches every handler
        /// including the cropping listener, then disposes and nulls the view model.
        /// </summary>
        private void UpdateImageViewModel(bool register)
        {
            if (_imageViewModel == null)
            {
                return;
            }

            if (register)
            {
                _imageViewModel.PropertyChanged += OnImageViewModelPropertyChanged;

                var thermalImage = _imageViewModel.Image as ThermalImage;

                if (thermalImage != null)
                {
                    UpdateNonDeltaMeasurements();

                    thermalImage.Measurements.Added += OnMeasurementsAdded;
                    thermalImage.Measurements.Removed += OnMeasurementsRemoved;
                }
            }
            else
            {
                var thermalImage = _imageViewModel.Image as ThermalImage;

                if (thermalImage != null)
                {
                    var fileThermalImage = thermalImage as ThermalImageFile;

                    if (fileThermalImage != null) // Only ThermalImageFile objects will have a media player
                    {
                        // Only a player that is currently playing is paused; a stopped or already
                        // paused player is left alone.
                        if (fileThermalImage.ThermalSequencePlayer != null && fileThermalImage.ThermalSequencePlayer.Status == ThermalSequencePlayer.PlayerStatus.Play)
                        {
                            fileThermalImage.ThermalSequencePlayer.Pause();
                        }
                    }

                    thermalImage.Measurements.Added -= OnMeasurementsAdded;
                    thermalImage.Measurements.Removed -= OnMeasurementsRemoved;
                }

                _imageViewModel.PropertyChanged -= OnImageViewModelPropertyChanged;

                RemoveCroppingEventListener();

                // Dispose comes after all unsubscriptions, so no handler refers to a disposed
                // object.
                _imageViewModel.Dispose();

                _imageViewModel = null;
            }
        }

        /// <summary>
        /// Both measurement events recompute the count from scratch rather than adjusting it.
        /// </summary>
        private void OnMeasurementsAdded(object sender, MeasurementEventArgs e)
        {
            UpdateNonDeltaMeasurements();
        }

        private void OnMeasurementsRemoved(object sender, MeasurementEventArgs e)
        {
            UpdateNonDeltaMeasurements();
        }

        /// <summary>
        /// Counts measurements that are not deltas and stores whether there is at least one. The
        /// count is zero when there is no image or it is not thermal. Example: [spot, rectangle,
        /// delta] gives 2, so the flag is true; [delta] alone gives 0, so it is false.
        /// </summary>
        private void UpdateNonDeltaMeasurements()
        {
            Int32 nonDeltaMeasurements = 0;

            if (_imageViewModel != null)
            {
                var thermalImage = _imageViewModel.Image as ThermalImage;

                if (thermalImage != null)
                {
                    nonDeltaMeasurements = thermalImage.Measurements.Where(x => !(x is MeasurementDelta)).Count();
                }
            }

            HasNonDeltaMeasurements = nonDeltaMeasurements > 0;
        }

        /// <summary>
        /// Returns the viewer to normal mode and selects the disabled tool. It is used after shape
        /// drawing, after adding a delta, after loading an image and by two toolbar commands.
        /// </summary>
        internal void ResetThermalImageToolBarSelection()
        {
            SetViewerMode(ViewerMode.Normal);
            // The OfType function should never be null
            SelectedViewerTool = ViewerTools.OfType<DisabledTool>().FirstOrDefault();
        }

        #region HasNonDeltaMeasurements Property

        /// <summary>
        /// Private setter; it only raises a change when the value flips, which AddDeltaCommand is
        /// chained to listen on.
        /// </summary>
        public bool HasNonDeltaMeasurements
        {
            get
            {
                return hasNonDeltaMeasurements;
            }
            private set
            {
                if (hasNonDeltaMeasurements == value)
                {
                    return;
                }

                hasNonDeltaMeasurements = value;

                OnPropertyChanged(() => HasNonDeltaMeasurements);
            }
        }

        #endregion

        #region AddDeltaCommand Property

        /// <summary>
        /// Created once and chained with ListenOn for ImageViewModel and HasNonDeltaMeasurements,
        /// the two values that CanAddDelta reads.
        /// </summary>
        public ICommand AddDeltaCommand
        {
            get
            {
                return addDeltaCommand
                    ?? (addDeltaCommand =
                        new DelegateCommand(AddDelta, CanAddDelta)
                        .ListenOn(this, x => ImageViewModel)
                        .ListenOn(this, x => HasNonDeltaMeasurements));
            }
        }

        /// <summary>
        /// Requires an image whose model is a ThermalImage and that has at least one non-delta
        /// measurement to compare against.
        /// </summary>
        private Boolean CanAddDelta()
        {
            if (ImageViewModel == null)
            {
                return false;
            }

            var thermalImage = ImageViewModel.Image as ThermalImage;

            if (thermalImage == null)
            {
                return false;
            }

            return HasNonDeltaMeasurements;
        }

        #endregion

        #region AddAgcCommand Property

        /// <summary>
        /// Returns early when the mode is unchanged, which keeps the cropping handler from being
        /// attached twice. Cropping attaches it and Normal detaches it; any other mode only stores
        /// the value.
        /// </summary>
        private void SetViewerMode(ViewerMode mode)
        {
            if (ViewerMode == mode) return;

            if (mode == ViewerMode.Cropping)
            {
                AddCroppingEventListener();

            }
            else if (mode == ViewerMode.Normal)
            {
                RemoveCroppingEventListener();
            }

            ViewerMode = mode;
        }

        /// <summary>
        /// Does nothing unless the image view model is a ThermalImageViewModel with a cropping mode
        /// view model.
        /// </summary>
        private void AddCroppingEventListener()
        {
            var thermalImage = this.ImageViewModel as ThermalImageViewModel;
            if (thermalImage == null)
                return;

            var cvm = thermalImage.CroppingModeViewModel;
            if (cvm == null)
                return;

            cvm.CroppingChanged += Cropping_Changed;
        }

        /// <summary>
        /// Mirror of AddCroppingEventListener; it is also called while the old image is
        /// unregistered, so that image's cropping view model stops calling this editor.
        /// </summary>
        private void RemoveCroppingEventListener()
        {
            var thermalImage = this.ImageViewModel as ThermalImageViewModel;
            if (thermalImage == null)
                return;

            var cvm = thermalImage.CroppingModeViewModel;
            if (cvm == null)
                return;

            cvm.CroppingChanged -= Cropping_Changed;
        }

        /// <summary>
        /// Reacts only to completed crops, publishing a file change request with the current image
        /// as sender (null when none) and the cropped file's path.
        /// </summary>
        void Cropping_Changed(object sender, CroppingEventArgs e)
        {
            if (e.IsCropped)
            {
                var imageViewModel = ImageViewModel;
                ImageBase ib = imageViewModel != null ? imageViewModel.Image : null;
                Messenger.Instance.Publish(new FileChangeRequestedMessage {Sender = ib, FilePath = e.CroppedFileName});
            }
        }

        /// <summary>
        /// Leaves cropping mode, then selects a new one-shot AGC rectangle tool that shares the
        /// white stroke.
        /// </summary>
        private void AddAgc()
        {
            SetViewerMode(ViewerMode.Normal);
            var tool = new AgcRectangleTool { Stroke = _viewerToolStrokeBrush };

            tool.ShapeAdded += tool_ShapeAdded;

            SelectedViewerTool = tool;
        }

        /// <summary>
        /// Allowed only for a thermal image view model that does not already have auto gain
        /// control. This checks the view model type, whereas CanAddDelta checks the image type.
        /// </summary>
        private Boolean CanAddAgc()
        {
            if (ImageViewModel == null)
            {
                return false;
            }

            var thermalImage = ImageViewModel as ThermalImageViewModel;

            if (thermalImage == null)
            {
                return false;
            }

            return !thermalImage.HasAutoGainControl;
        }

        /// <summary>
        /// Created once on first read, with no ListenOn chaining, unlike AddDeltaCommand.
        /// </summary>
        public ICommand AddAgcCommand
        {
            get { return _addAgcCommand ?? (_addAgcCommand = new DelegateCommand(AddAgc, CanAddAgc)); }
        }

        #endregion

        #region AddDeltaCommand

        /// <summary>
        /// Only thermal image view models can add a delta; the toolbar is reset afterwards so no
        /// drawing tool stays active.
        /// </summary>
        private void AddDelta()
        {
            var thermalImage = ImageViewModel as ThermalImageViewModel;

            if (thermalImage != null)
            {
                thermalImage.AddDelta();

                ResetThermalImageToolBarSelection();
            }
        }

        #endregion

        #region CropCommand Property

        /// <summary>
        /// Switches to cropping, which attaches the cropping listener, then asks every preview to
        /// update.
        /// </summary>
        private void Crop()
        {
            SetViewerMode(ViewerMode.Cropping);
            UpdatePreviews();
        }

        public ICommand CropCommand
        {
            // The can-execute check always returns true, so the command is never disabled.
            get { return _cropCommand ?? (_cropCommand = new DelegateCommand(Crop, () => true)); }
        }

        #endregion

        #region SelectColorizationCommand Property

        public ICommand SelectColorizationCommand
        {
            // Runs the same reset as ResetThermalImageToolBarCommand.
            get { return _selectColorizationCommand ?? (_selectColorizationCommand = new DelegateCommand(ResetThermalImageToolBarSelection)); }
        }

        #endregion

        #region ResetToolbarCommand Property

        public ICommand ResetThermalImageToolBarCommand
        {
            get { return _resetThermalImageToolbarCommand ?? (_resetThermalImageToolbarCommand = new DelegateCommand(ResetThermalImageToolBarSelection)); }
        }

        #endregion

        /// <summary>
        /// Reading PreviewsViewModel here creates the previews panel if it does not exist yet.
        /// </summary>
        private void UpdatePreviews()
        {
            foreach (EditorPreviewViewModel previewViewModel in PreviewsViewModel.Previews)
            {
                previewViewModel.Update();
            }
        }

        /// <summary>
        /// Falls back to the shared thermal editing options when none are set, so assigning null
        /// restores the default.
        /// </summary>
        public OverlayOptions OverlayOptions
        {
            get
            {
                return overlayOptions ?? EditorOverlayOptions.ThermalImageEditingOverlayOptions;
            }
            internal set
            {
                // Compares by identity, so a different options instance with equal contents still
                // raises a change.
                if (ReferenceEquals(overlayOptions, value))
                {
                    return;
                }

                overlayOptions = value;

                OnPropertyChanged(() => this.OverlayOptions);
            }
        }

        /// <summary>
		/// Raises the ImageViewModelChanged event. This is needed for editing a new thermal image.
		/// </summary>
		internal void RaiseImageViewModelChanged()
		{
			// Only raises the notification; unlike the ImageViewModel setter, no child view model
			// is released or rebuilt.
			OnPropertyChanged(() => ImageViewModel);
		}

        #region IRelease

        /// <summary>
        /// Releases the colorization manager, info panel and previews first, while the image view
        /// model is still set, then unregisters and disposes the image. Rotate and zoom are
        /// released last. Reading a lazy property afterwards creates its object again.
        /// </summary>
        public void Release()
        {
            UpdateColorizationManager(true, false, false);
            UpdateInfoPanel(true, false, false);
            UpdatePreviewsPanel(true, false, false);
            UpdateImageViewModel(false);

            if (rotateViewModel != null)
            {
                rotateViewModel.Release();
                rotateViewModel = null;
            }

            if (zoomViewModel != null)
            {
                zoomViewModel.Release();
                zoomViewModel = null;
            }
        }

        #endregion
    }
}
