using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a selection control, with a drop-down list, that users can view and select from.
    /// </summary>
    public class AtlasComboBox : ComboBox
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasComboBox()
        {
            // Points the default style key at this type so the theme style for AtlasComboBox
            // replaces the inherited ComboBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasComboBox),
                new FrameworkPropertyMetadata(typeof(AtlasComboBox)));
        }
    }
}
