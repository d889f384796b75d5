using System.Windows;
using System.ComponentModel;

namespace Valvobex.Atlas.Wpf.Themes
{
  /// <summary>
  /// Internal class used to cause notification of property changes to dependants
  /// </summary>
  class BindableTheme : ThemeBase, INotifyPropertyChanged
  {
    /// <summary>
    /// Notification handler
    /// </summary>
    /// <param name="propertyName">name of the property</param>
    protected override void OnNewPropertyValue(string propertyName)
    {
      // Forwards the key text from the ThemeBase indexer as the property name, so bindings to this
      // theme's typed properties refresh.
      this.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Internal method to broadcast notifications
    /// </summary>
    /// <param name="propertyName">name of the property</param>
    void OnPropertyChanged(string propertyName)
    {
      // With no subscribers the event field is null and nothing is raised.
      if (null != PropertyChanged)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Event raised when a property changes for binding consumers.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }
}
