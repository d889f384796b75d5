using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a <see cref="Menu"/> control that is customized for Atlas.
    /// </summary>
    public class AtlasMenu : Menu
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasMenu()
        {
            // Points the default style key at this type so the theme's AtlasMenu style replaces
            // the Menu one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasMenu),
                new FrameworkPropertyMetadata(typeof(AtlasMenu)));
        }

        /// <summary>
        /// Returns a new <see cref="AtlasMenuItem" />.
        /// </summary>
        /// <returns>A new instance of <see cref="AtlasMenuItem" />.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Items that are not already containers get wrapped in an AtlasMenuItem, so generated
            // entries take the Atlas style.
            return new AtlasMenuItem();
        }
    }
}
