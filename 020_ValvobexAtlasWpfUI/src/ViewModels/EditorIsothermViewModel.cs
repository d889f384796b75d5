/*
 * Abstract base for isotherm colourization editors. It holds a palette and an optional bound
 * isotherm, and routes the selected colour either to that isotherm or to a local field. Validate
 * checks whether a palette, isotherm list and alarm list fit this editor. Release frees the
 * palette and isotherm.
 */
using System.Linq;

using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public abstract class EditorIsothermViewModel : EditorColorizationViewModel
    {
        /// <summary>
        /// When non-null, SelectedColor reads and writes the colour on this isotherm instead of
        /// _selectedColor.
        /// </summary>
        protected IsothermViewModel2 _isotherm;
        PaletteViewModel _palette;
        IsothermColor _selectedColor;

        public abstract override System.Windows.Media.Brush IconBrush { get; }
        public abstract override string Name { get; }

        public override void Release()
        {
            // The base is released first, then each owned object is released and nulled, so a
            // repeated call skips them.
            base.Release();

            if (_palette != null)
            {
                _palette.Release();
                _palette = null;
            }
            if (_isotherm != null)
            {
                _isotherm.Release();
                _isotherm = null;
            }
        }

        protected EditorIsothermViewModel(ColorPickMode colorPickMode = ColorPickMode.Simple)
        {
            ColorPickMode = colorPickMode;
        }

        public ColorPickMode ColorPickMode { get; private set; }
        public PaletteViewModel Palette
        {
            get { return _palette; }
            set
            {
                // Assigning the same instance again raises no change notification.
                if (ReferenceEquals(value, _palette)) return;
                _palette = value;
                OnPropertyChanged("Palette");
            }
        }

        public abstract override void ApplyTo(object image);
        public abstract void InitializeFromIsotherm(IsothermViewModel2 isotherm);

        public virtual IsothermColor SelectedColor
        {
            get
            {
                // A bound isotherm takes precedence, so _selectedColor is ignored while one is
                // set.
                if (_isotherm != null) return _isotherm.Color;
                return _selectedColor;
            }
            set
            {
                if (_isotherm != null) _isotherm.Color = value;
                else _selectedColor = value;

                OnPropertyChanged(() => SelectedColor);
            }
        }
        public IsothermContrastColor SelectedContrastColor
        {
            // Yields null when the selected colour is not a contrast colour.
            get { return SelectedColor as IsothermContrastColor; }
            set
            {
                // An equal value returns early, so neither SelectedColor nor this property raises
                // a notification.
                if (SelectedColor == value) return;
                SelectedColor = value;
                OnPropertyChanged(() => SelectedContrastColor);
            }
        }

        public override bool Validate(PaletteViewModel palette, System.Collections.Generic.IList<IsothermViewModel2> isotherms, System.Collections.Generic.IList<AlarmViewModel> alarms, bool enforcePresets = true)
        {
            // Accepts one or two isotherms and no alarms. For example, three isotherms or a single
            // alarm returns false.
            if (palette == null ||
                isotherms == null ||
                !isotherms.Any() ||
                isotherms.Count() > 2 ||
                alarms.Any())
                return false;
            // With presets enforced, only a palette named "Gray" passes.
            if (enforcePresets && palette.Name != "Gray")
                return false;
            // With presets enforced, every isotherm must have a solid or contrast colour.
            if (enforcePresets &&
                isotherms.Select(i => i.GetIsotherm()).Any(i => i.Appearance != Appearance.Solid && i.Appearance != Appearance.Contrast))
                return false;
            return true;
        }
    }
}
