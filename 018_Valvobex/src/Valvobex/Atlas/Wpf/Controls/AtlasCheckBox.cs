using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a control that users can select.
    /// </summary>
    public class AtlasCheckBox : CheckBox
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasCheckBox()
        {
            // Points the default style key at this type so the theme's AtlasCheckBox style
            // applies, not the CheckBox one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasCheckBox),
                new FrameworkPropertyMetadata(typeof(AtlasCheckBox)));
        }
    }
}
