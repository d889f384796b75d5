using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a control that has many different areas of content user can scroll through.
    /// </summary>
    public class AtlasScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasScrollViewer()
        {
            // Points the default style key at this type so the theme style for AtlasScrollViewer
            // replaces the inherited ScrollViewer look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasScrollViewer), 
                new FrameworkPropertyMetadata(typeof(AtlasScrollViewer)));
        }
    }
}
