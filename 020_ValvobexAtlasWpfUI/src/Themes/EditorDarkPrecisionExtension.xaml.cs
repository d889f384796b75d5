/*
 * Code-behind for a XAML resource dictionary whose constructor loads the dictionary's
 * markup-defined resources through InitializeComponent.
 */
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.Themes
{
    /// <summary>
    /// Interaction logic for EditorDarkPrecisionExtension.xaml
    /// </summary>
    partial class EditorDarkPrecisionExtension : ResourceDictionary
    {
        public EditorDarkPrecisionExtension()
        {
            InitializeComponent();
        }
    }
}
