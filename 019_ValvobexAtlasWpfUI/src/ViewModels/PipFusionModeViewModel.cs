using Valvobex.Atlas.Image.Fusion;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// The picture-in-picture fusion mode; the viewer edits its area with a PipControlRectangle.
    /// </summary>
    public class PipFusionModeViewModel : FusionModeViewModelBase
    {
        internal PipFusionModeViewModel(PictureInPicture pictureInPicture, FusionImageViewModel fusionImageViewModel)
            : base(pictureInPicture, fusionImageViewModel)
        {
        }
    }
}
