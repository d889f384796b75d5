using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls.InfoSections
{
    /// <summary>
    /// Base of the info-panel section views; InfoPanelSectionViewConverter finds the view of a section view
    /// model among this assembly's exported subclasses by name.
    /// </summary>
    public class InfoSectionControl : UserControl
    {
    }

    /// <summary>
    /// The grid an info section lays its items out in.
    /// </summary>
    public class InfoItemGrid : Grid
    {
        /// <summary>A column width proportional to the given weight.</summary>
        public static GridLength GetLength(double weight)
        {
            return new GridLength(weight, GridUnitType.Star);
        }
    }

    /// <summary>
    /// Dialog content that edits the text annotations of an image (its DataContext is the
    /// TextAnnotationsViewModel).
    /// </summary>
    public class ExternalTextAnnotationEditorControl : UserControl
    {
    }
}
