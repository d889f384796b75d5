using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Themes
{
  /// <summary>
  /// Interaction logic for DarkPrecision.xaml
  /// </summary>
  public partial class DarkPrecision : ThemeBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DarkPrecision()
    {
      // Loads the resources in DarkPrecision.xaml; before this, every property reads null.
      InitializeComponent();
    }
  }
}
