using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a selectable item inside a menu.
    /// </summary>
    public class AtlasMenuItem : MenuItem
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasMenuItem()
        {
            // Points the default style key at this type so the theme's AtlasMenuItem style
            // replaces the MenuItem one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasMenuItem),
                new FrameworkPropertyMetadata(typeof(AtlasMenuItem)));
        }
    }
}
