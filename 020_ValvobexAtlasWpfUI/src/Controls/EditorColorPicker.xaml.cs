/*
 * Color picker control backed by one palette shared by every instance: the first read of Colors
 * builds a list of the supported contrast colors followed by fixed solid colors, and
 * ContrastColors and SolidColors split that list by runtime type. ColorPickMode and SelectedColor
 * are bindable properties the class itself only stores, defaulting to Simple and null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for EditorColorPicker.xaml
    /// </summary>
    public partial class EditorColorPicker
    {
        #region fields

        /// <summary>
        /// Static cache behind Colors; it stays null until the first read, then holds the same list
        /// for the rest of the process.
        /// </summary>
        private static IEnumerable<IsothermColor> _colors;

        #endregion

        #region "properties"

        public static readonly DependencyProperty ColorPickModeProperty =
            DependencyProperty.Register("ColorPickMode", typeof(ColorPickMode), typeof(EditorColorPicker), new PropertyMetadata(ColorPickMode.Simple));
        
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(IsothermColor), typeof(EditorColorPicker), new PropertyMetadata(null));


        public ColorPickMode ColorPickMode
        {
            get { return (ColorPickMode)GetValue(ColorPickModeProperty); }
            set { SetValue(ColorPickModeProperty, value); }
        }

        /// <summary>
        /// Typed as the IsothermColor base, so either a contrast entry or a solid entry can be held
        /// here.
        /// </summary>
        public IsothermColor SelectedColor
        {
            get { return (IsothermColor)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// OfType keeps the palette order, skips entries of other types, and re-runs the filter on
        /// every enumeration.
        /// </summary>
        public IEnumerable<IsothermContrastColor> ContrastColors
        {
            get { return Colors.OfType<IsothermContrastColor>(); }
        }

        public IEnumerable<IsothermSolidColor> SolidColors
        {
            get { return Colors.OfType<IsothermSolidColor>(); }
        }

        public static IEnumerable<IsothermColor> Colors
        {
            get
            {
                // Built once on first access; every later read returns the cached list.
                if (_colors == null)
                {
                    // The list constructor copies SupportedContrastColors, then the initializer
                    // appends 21 solid colors with Add, so contrast entries come first; later
                    // changes to SupportedContrastColors do not show up in the cached list.
                    _colors = new List<IsothermColor>(IsothermViewModel2.SupportedContrastColors)
                    {
                        new IsothermSolidColor(Color.FromRgb(255, 0, 0)),
                        new IsothermSolidColor(Color.FromRgb(0, 0, 255)),
                        new IsothermSolidColor(Color.FromRgb(0, 128, 0)),
                        new IsothermSolidColor(Color.FromRgb(255, 255, 0)),
                        new IsothermSolidColor(Color.FromRgb(0, 255, 255)),
                        new IsothermSolidColor(Color.FromRgb(255, 0, 255)),
                        new IsothermSolidColor(Color.FromRgb(128, 128, 128)),
                        new IsothermSolidColor(Color.FromRgb(196, 2, 2)),
                        new IsothermSolidColor(Color.FromRgb(232, 114, 178)),
                        new IsothermSolidColor(Color.FromRgb(35, 165, 213)),
                        new IsothermSolidColor(Color.FromRgb(143, 223, 255)),
                        new IsothermSolidColor(Color.FromRgb(153, 204, 0)),
                        new IsothermSolidColor(Color.FromRgb(255, 136, 0)),
                        new IsothermSolidColor(Color.FromRgb(255, 255, 255)),
                        new IsothermSolidColor(Color.FromRgb(121, 0, 0)),
                        new IsothermSolidColor(Color.FromRgb(223, 0, 111)),
                        new IsothermSolidColor(Color.FromRgb(0, 74, 128)),
                        new IsothermSolidColor(Color.FromRgb(0, 255, 100)),
                        new IsothermSolidColor(Color.FromRgb(0, 255, 0)),
                        new IsothermSolidColor(Color.FromRgb(242, 108, 0)),
                        new IsothermSolidColor(Color.FromRgb(34, 34, 34))
                    };
                }
                return _colors;
            }
        }

        #endregion 


        public EditorColorPicker()
        {
            InitializeComponent();
        }
    }
}
