using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a pop-up menu that appears, usually, in response to a user right-clicking within an application.
    /// </summary>
    public class AtlasContextMenu : ContextMenu
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasContextMenu()
        {
            // Points the default style key at this type so the theme's AtlasContextMenu style
            // replaces the ContextMenu one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasContextMenu),
                new FrameworkPropertyMetadata(typeof(AtlasContextMenu)));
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
