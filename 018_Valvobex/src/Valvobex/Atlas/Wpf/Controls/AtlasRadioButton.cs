using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a control that allows users to select one thing from multiple options.
    /// </summary>
    public class AtlasRadioButton : RadioButton
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasRadioButton()
        {
            // Points the default style key at this type so the theme style for AtlasRadioButton
            // replaces the inherited RadioButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasRadioButton),
                new FrameworkPropertyMetadata(typeof(AtlasRadioButton)));
        }
    }
}
