using Valvobex.Atlas.Image.Fusion;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Represents a Msx fusion mode capable of controlling its fusion setting.
    /// </summary>
    public class MsxFusionModeViewModel : FusionModeViewModelBase
    {
        private Msx _msx;
        private double _alpha;

        /// <summary>
        /// The alpha is copied once here, so later changes made directly on msx are not seen by
        /// this view model.
        /// </summary>
        internal MsxFusionModeViewModel(Valvobex.Atlas.Image.Fusion.Msx msx, FusionImageViewModel fusionImageViewModel)
            : base(msx, fusionImageViewModel)
        {
            _msx = msx;
            _alpha = _msx.Alpha;
        }

        /// <summary>
        /// Get the default alpha in the context of the MSX fusion mode.
        /// </summary>
        public double Default
        {
            get { return 2; }
        }

        /// <summary>
        /// Get the minimum alpha in the context of the MSX fusion mode.
        /// </summary>
        public double Minimum
        {
            get { return 0; }
        }

        /// <summary>
        /// Get the maximum alpha in the context of the MSX fusion mode.
        /// </summary>
        public double Maximum
        {
            get { return 6; }
        }

        /// <summary>
        /// Get or set the alpha of the MSX fusion mode.
        /// </summary>
        public double Alpha
        {
            get { return _alpha; }
            set
            {
                // Changes smaller than 0.1 are ignored as jitter; for example a move from 2.0 to
                // 2.05 is dropped.
                if (!Helpers.Utilities.ApproximatelyEqual(_alpha, value, 0.1))
                {
                    _alpha = value;
                    // Writes through to the fusion setting immediately and then flags pending
                    // changes.
                    _msx.Alpha = value;
                    RaiseHasPendingChanges();
                    OnPropertyChanged(() => Alpha);
                }
            }
        }


        /// <summary>
        /// After Release, setting Alpha throws, because _msx is null.
        /// </summary>
        public override void Release()
        {
            _msx = null;
            base.Release();
        }
    }
}
