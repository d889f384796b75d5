using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a control that allows users to select one or more items from a list of available choices.
    /// </summary>
    public class AtlasListBox : ListBox
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasListBox()
        {
            // Points the default style key at this type so the theme style for AtlasListBox
            // replaces the inherited ListBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasListBox), 
                new FrameworkPropertyMetadata(typeof(AtlasListBox)));
        }
    }
}
