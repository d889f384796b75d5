using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// Represents a control indicating the progress of an operation.
    /// </summary>
    public class AtlasProgressBar : ProgressBar
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasProgressBar()
        {
            // Points the default style key at this type so the theme style for AtlasProgressBar
            // replaces the ProgressBar one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasProgressBar),
                new FrameworkPropertyMetadata(typeof(AtlasProgressBar)));
        }
    }
}
