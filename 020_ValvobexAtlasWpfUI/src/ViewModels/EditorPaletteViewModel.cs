/*
 * Wraps one PaletteViewModel as an editor entry. Its icon and name come from the palette. ApplyTo
 * sets the palette on a thermal image, resetting colorization first unless that was turned off in
 * the constructor. Validate accepts an image state that holds only a palette with this one's name
 * and no isotherms or alarms. Release releases the wrapped palette.
 */
using System.Linq;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// ViewModel for selecting and applying a color palette
    /// </summary>
    public class EditorPaletteViewModel : EditorColorizationViewModel
    {
        /// <summary>
        /// Set at construction. When false, ApplyTo skips ResetColorization and only swaps the
        /// palette.
        /// </summary>
        private readonly bool _resetBeforeApply;
        private PaletteViewModel _palette;

        /// <summary>
        /// ctor
        /// </summary>
        public EditorPaletteViewModel(PaletteViewModel palette, bool resetColorizationBeforeApply = true)
        {
            _palette = palette;
            _resetBeforeApply = resetColorizationBeforeApply;
        }

        /// <summary>
        /// Represents the icon
        /// </summary>
        public override Brush IconBrush
        {
            get
            {
                return _palette.Brush;
            }
        }

        public override string Name
        {
            get { return _palette.Name; }
        }

        internal PaletteViewModel GetPalette()
        {
            return _palette;
        }

        public override void ApplyTo(object image)
        {
            var thermalImage = image as ThermalImageViewModel;

            if (thermalImage == null)
                return;

            // Any image that is not a ThermalImageViewModel was already ignored above.
            if (_resetBeforeApply)
                thermalImage.ResetColorization(false);

            thermalImage.Palette = _palette;
        }

        public override bool Validate(PaletteViewModel palette,
            System.Collections.Generic.IList<IsothermViewModel2> isotherms,
            System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            // Any isotherm or alarm means the state is more than a plain palette, so it is
            // rejected.
            if (isotherms.Any() || alarms.Any())
            {
                return false;
            }

            // Palettes are matched by Name, not by reference. A null palette fails.
            return palette != null && palette.Name == _palette.Name;
        }

        public override void Release()
        {
            // IconBrush, Name, GetPalette, ApplyTo and Validate all rely on _palette, so they are
            // not to be used after this.
            base.Release();
            if (_palette != null)
            {
                _palette.Release();
                _palette = null;
            }
        }
    }
}
