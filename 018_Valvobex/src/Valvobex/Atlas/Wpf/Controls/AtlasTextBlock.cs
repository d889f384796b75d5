using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a modified <see cref="TextBlock"/> control that has customizations for our Atlas Software.
    /// </summary>
    public class AtlasTextBlock : TextBlock
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasTextBlock()
        {
            // Points the default style key at this type so the theme style for AtlasTextBlock
            // replaces the inherited TextBlock look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasTextBlock),
                new FrameworkPropertyMetadata(typeof(AtlasTextBlock)));
        }
    }
}
