/*
 * Exposes whether the owning view model's image has a sketch and lets bindings show or hide it.
 * Whether a sketch exists is read once from the image returned by GetImage and cached for this
 * instance. Visibility is read live, and changes are reported through OnSettingChanged.
 */
#region


using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;

#endregion

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class SketchViewModel : RaiseHasChangesViewModel<ImageViewModel, ImageBase>
    {
        #region constructor

        public SketchViewModel(ImageViewModel image) : base(image)
        {
        }

        #endregion

        #region Properties

        private bool? _hasSketch;

        public bool HasSketch
        {
            get
            {
                if (_hasSketch.HasValue)
                {
                    return _hasSketch.Value;
                }

                _hasSketch = GetImage().HasSketch();
                return _hasSketch.Value;
            }
        }

        public bool IsSketchVisible
        {
            get => HasSketch && GetImage().IsSketchEnabled();
            set
            {
                // Without a sketch, assignments are ignored and the getter keeps returning false.
                if (!HasSketch)
                {
                    return;
                }

                GetImage().SetSketchVisibility(value);
                OnSettingChanged(() => IsSketchVisible);
            }
        }

        #endregion
    }
}
