/*
 * Wraps a Blending fusion mode for its fusion image view model; the base class holds both and
 * releases them.
 */
using Valvobex.Atlas.Image.Fusion;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// The blending fusion mode.
    /// </summary>
    public class BlendingFusionModeViewModel : FusionModeViewModelBase
    {
        internal BlendingFusionModeViewModel(Blending blending, FusionImageViewModel fusionImageViewModel)
            : base(blending, fusionImageViewModel)
        {
        }
    }
}
