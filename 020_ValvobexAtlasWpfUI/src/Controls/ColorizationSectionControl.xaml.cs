/*
 * Code-behind for a XAML-defined control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for ColorizationSectionControl.xaml
    /// </summary>
    public partial class ColorizationSectionControl 
    {
        public ColorizationSectionControl()
        {
            InitializeComponent();
        }
    }
}
