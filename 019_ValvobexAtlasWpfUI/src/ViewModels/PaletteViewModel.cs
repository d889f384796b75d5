using System.Windows.Media;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Atlas.Wpf.UI.Common.Extensions;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Represents a palette capable of controlling its display properties.
    /// </summary>
    public class PaletteViewModel : ColorizationViewModel
    {
        /// <summary>
        /// Wraps a palette for selection and display; the colour getters and Brush need _palette to
        /// be non-null, so they fail after Release.
        /// </summary>
        private Palette _palette;
        private Brush _brush;
        private bool _inverted;

        public PaletteViewModel(Palette palette)
        {
            _palette = palette;
            Group = ColorizationGroup.Palette;
            Name = palette.Name;
        }

        public override void Release()
        {
            base.Release();

            if (_palette != null)
                _palette = null;
        }

        internal Palette GetPalette()
        {
            return _palette;
        }

        public System.Windows.Media.Color ColdestColor 
        {
            get { return _palette.GetColdestColor(); }
        }

        public System.Windows.Media.Color WarmestColor 
        {
            get { return _palette.GetWarmestColor(); }
        }

        /// <summary>
        /// Get a brush representing the visual appearance of the pallette.
        /// Typically consumed by the user interface elements to present the pallette effectively.
        /// </summary>
        public Brush Brush
        {
            get
            {
                // Built lazily on first read and then cached; the cached brush does not change
                // when Inverted changes.
                return _brush ?? (_brush = _palette.GetBrush());
            }
        }

        public bool Inverted
        {
            get { return _inverted; }
            set
            {
                if (value == _inverted)
                    return;

                _inverted = value;
                OnPropertyChanged("Inverted");
            }
        }
    }
}
