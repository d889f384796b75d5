/*
 * Exposes a gray-scale toggle for a visual-only fusion, starting from the fusion's current color
 * mode.
 */
using Valvobex.Atlas.Image.Fusion;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class VisualOnlyFusionModeViewModel : FusionModeViewModelBase
    {
        private readonly VisualOnly _visualOnly;
        private bool _isGrayScale;

        internal VisualOnlyFusionModeViewModel(VisualOnly visualOnly, FusionImageViewModel fusionImageViewModel) : base(visualOnly, fusionImageViewModel)
        {
            _visualOnly = visualOnly;
            _isGrayScale = _visualOnly.Color == VisualColorMode.GrayScale;
        }

        public bool IsGrayScale
        {
            get { return _isGrayScale; }
            set
            {
                // A new value switches the fusion view model's ColorMode between GrayScale and
                // Color, then raises pending changes and PropertyChanged. Assigning the same value
                // does nothing.
                if (_isGrayScale == value)
                    return;

                _isGrayScale = value;

                FusionImageViewModel.ColorMode = _isGrayScale ? VisualColorMode.GrayScale : VisualColorMode.Color;
                RaiseHasPendingChanges();
                OnPropertyChanged(() => IsGrayScale);

            }
        }
    }
}
