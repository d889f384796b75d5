using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Themes
{
  /// <summary>
  /// Interaction logic for LightPrecision.xaml
  /// </summary>
  public partial class LightPrecision : ThemeBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public LightPrecision()
    {
      // Loads the resources in LightPrecision.xaml; before this, every property reads null.
      InitializeComponent();
    }
  }
}
