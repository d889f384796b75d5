/*
 * Wraps a thermal image that carries fusion data and exposes its fusion modes for selection. The
 * lazily built FusionModes list holds six mode view models. Its first build, triggered from the
 * constructor, also copies the visual-only color to the other color-capable modes.
 * InitializeFusion then picks the entry that matches the image's current mode. Selecting a mode
 * writes it to ThermalImage.Fusion.Mode and marks pending changes. IsVisualPreview temporarily
 * switches the image to visual-only and later restores the earlier mode.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Image.Fusion;
    using Valvobex.Atlas.Wpf.UI.Messaging;

    internal class FusionImageViewModel : ThermalImageViewModel
    {
        private FusionModeViewModelBase _selectedFusionMode;
        private List<FusionModeViewModelBase> _fusionModes;

        private bool isVisualPreview;
        /// <summary>
        /// Holds the mode that was active when visual preview was turned on; it is read back only
        /// when the preview is turned off.
        /// </summary>
        private FusionMode previousFusionMode;

        internal FusionImageViewModel(ThermalImage image) : base(image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            if (image.Fusion == null)
            {
                throw new ArgumentException("Image does not have Fusion", "image");
            }
            InitializeFusion();
        }

        public VisualColorMode ColorMode
        {
            get
            {
                if (ThermalImage == null || ThermalImage.Fusion == null)
                {
                    throw new InvalidOperationException("invalid fusion image");
                }
                // VisualOnly serves as the source of the shared color, since the setter writes one
                // value into every color-capable mode; the cast throws InvalidCastException if
                // VisualOnly is not a FusionWithColorMode.
                return ((FusionWithColorMode)ThermalImage.Fusion.VisualOnly).Color;
            }
            set
            {
                if (ThermalImage == null || ThermalImage.Fusion == null)
                {
                    throw new InvalidOperationException("invalid fusion image");
                }
                Messenger.Instance.Publish(new ColorModeMessage(this));
                var fusion = ThermalImage.Fusion;
                // Msx and ThermalOnly are not in this array, so they keep their own color; null
                // entries are skipped, so the rest still receive the value.
                foreach (FusionWithColorMode mode in new FusionWithColorMode[] { fusion.VisualOnly, fusion.Blending, fusion.PictureInPicture, fusion.ThermalFusionAbove, fusion.ThermalFusionBelow, fusion.ThermalFusionInterval })
                {
                    if (mode != null)
                    {
                        mode.Color = value;
                    }
                }
            }
        }

        public FusionModeViewModelBase SelectedFusionMode
        {
            get
            {
                return _selectedFusionMode;
            }
            set
            {
                // The reference check stops a write-back of the current selection from re-applying
                // the mode, marking pending changes and requesting focus again.
                if (_selectedFusionMode == value)
                {
                    return;
                }
                _selectedFusionMode = value;
                // The image mode is updated before any notification, so PropertyChanged and
                // FusionModeChanged handlers already see the new ThermalImage.Fusion.Mode; a null
                // value throws NullReferenceException inside SetFusionMode.
                SetFusionMode(_selectedFusionMode);
                HasPendingChanges = true;
                OnPropertyChanged(() => SelectedFusionMode);
                OnFusionModeChanged();
                Messenger.Instance.Publish(new ViewerFocusRequestMessage { Sender = this });
            }
        }

        public event EventHandler<EventArgs> FusionModeChanged;

        protected virtual void OnFusionModeChanged()
        {
            var handler = FusionModeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public IEnumerable<FusionModeViewModelBase> FusionModes
        {
            get
            {
                // Built once and cached; without fusion data an empty array is returned uncached,
                // so a later call can still build the list.
                if (_fusionModes == null)
                {
                    if (ThermalImage == null || ThermalImage.Fusion == null)
                    {
                        return new FusionModeViewModelBase[0];
                    }
                    var thermalImageFusion = ThermalImage.Fusion;
                    // Assigning through the ColorMode setter publishes a ColorModeMessage and
                    // aligns all color-capable modes with the visual-only color before their view
                    // models are created.
                    ColorMode = ((FusionWithColorMode)thermalImageFusion.VisualOnly).Color;
                    _fusionModes = new List<FusionModeViewModelBase>()
                                       {
                                           new MsxFusionModeViewModel(thermalImageFusion.Msx, this),
                                           new ThermalOnlyFusionModeViewModel(thermalImageFusion.ThermalOnly, this),
                                           new ThermalFusionModeViewModel(thermalImageFusion.ThermalFusionInterval, this),
                                           new BlendingFusionModeViewModel(thermalImageFusion.Blending, this),
                                           new PipFusionModeViewModel(thermalImageFusion.PictureInPicture, this),
                                           new VisualOnlyFusionModeViewModel(thermalImageFusion.VisualOnly, this),
                                       };
                }
                return _fusionModes;
            }
        }

        private void SetFusionMode(FusionModeViewModelBase modeViewModel)
        {
            ThermalImage.Fusion.Mode = modeViewModel.FusionMode;
        }

        private void InitializeFusion()
        {
            // SingleOrDefault gives null when no view model matches and throws
            // InvalidOperationException if two do; assigning the field directly keeps construction
            // from marking pending changes or raising events.
            _selectedFusionMode = FusionModes.SingleOrDefault(m => m.FusionMode == ThermalImage.Fusion.Mode);
        }

        public bool IsVisualPreview
        {
            get
            {
                return isVisualPreview;
            }
            set
            {
                if (isVisualPreview == value)
                {
                    return;
                }

                // Example: with Msx active, turning preview on saves Msx and sets VisualOnly, and
                // turning it off writes Msx back; SelectedFusionMode is never changed by either
                // step.
                if (!value && ThermalImage != null && ThermalImage.Fusion != null)
                {
                    ThermalImage.Fusion.Mode = previousFusionMode;
                }

                isVisualPreview = value;

                if (value && ThermalImage != null && ThermalImage.Fusion != null)
                {
                    previousFusionMode = ThermalImage.Fusion.Mode;
                    ThermalImage.Fusion.Mode = ThermalImage.Fusion.VisualOnly;
                }

                OnPropertyChanged(() => IsVisualPreview);
            }
        }

        public override void Dispose()
        {
            if (_fusionModes != null)
            {
                foreach (var fusionModeViewModelBase in _fusionModes)
                {
                    fusionModeViewModelBase.Release();
                }
                _fusionModes.Clear();
                _fusionModes = null;
            }
            if (_selectedFusionMode != null)
            {
                _selectedFusionMode.Release();
                _selectedFusionMode = null;
            }
            base.Dispose();
        }
    }
}
