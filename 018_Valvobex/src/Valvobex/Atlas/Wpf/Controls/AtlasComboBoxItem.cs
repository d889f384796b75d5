using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a selectable item in an <see cref="AtlasComboBox" /> control, 
    /// and is the default type for combo box items.
    /// </summary>
    public class AtlasComboBoxItem : ComboBoxItem
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasComboBoxItem()
        {
            // Points the default style key at this type so the theme style for AtlasComboBoxItem
            // replaces the inherited ComboBoxItem look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasComboBoxItem),
                new FrameworkPropertyMetadata(typeof(AtlasComboBoxItem)));
        }
    }
}
