using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a selectable item in an <see cref="AtlasListBox" /> control.
    /// </summary>
    public class AtlasListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasListBoxItem()
        {
            // Points the default style key at this type so the theme style for AtlasListBoxItem
            // replaces the ListBoxItem look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasListBoxItem), 
                new FrameworkPropertyMetadata(typeof(AtlasListBoxItem)));
        }
    }
}
