using Valvobex.Atlas.Image.Fusion;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Base of the fusion mode view models: one fusion mode of a fusion image and the view model it edits.
    /// </summary>
    public abstract class FusionModeViewModelBase : Observable, IRelease
    {
        internal FusionModeViewModelBase(FusionMode fusionMode, FusionImageViewModel fusionImageViewModel)
        {
            FusionMode = fusionMode;
            FusionImageViewModel = fusionImageViewModel;
        }

        public FusionMode FusionMode { get; private set; }

        internal FusionImageViewModel FusionImageViewModel { get; private set; }

        /// <summary>Marks the image as changed.</summary>
        protected void RaiseHasPendingChanges()
        {
            if (FusionImageViewModel != null)
            {
                FusionImageViewModel.HasPendingChanges = true;
            }
        }

        public virtual void Release()
        {
            FusionMode = null;
            FusionImageViewModel = null;
        }
    }
}
