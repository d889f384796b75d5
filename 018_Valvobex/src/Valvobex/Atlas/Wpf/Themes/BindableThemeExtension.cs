using System.Windows;
using System.ComponentModel;

namespace Valvobex.Atlas.Wpf.Themes
{
/// <summary>
/// Helper class to notify property changes for easier binding to theme properties
/// </summary>
public class BindableThemeExtension : ResourceDictionary, INotifyPropertyChanged
  {
    /// <summary>
    /// Overridng the ResourceDictionary this[] property to provide indexed access and property change notification
    /// </summary>
    /// <param name="key">the object key (property name in our case)</param>
    /// <returns>the object value (property value in our case)</returns>
    public new object this[ object key ]
    {
      // This dictionary has no typed theme properties, so values are reached only by key. Calls
      // made through a plain ResourceDictionary reference bypass this indexer and its
      // notification.
      get { return base[key]; }
      set 
      { 
        // This compares references. A new but equal object, or any boxed value type, always counts
        // as a change. Assigning the same instance again raises nothing.
        if( value == base[key] )
        {
          return;
        }

        // Stored before notifying so that handlers read the new value.
        base[key] = value;

        // "Item[]" is the name WPF bindings listen for on indexers. Every binding of the form
        // [Key] on this dictionary refreshes, not only the one whose key changed.
        OnPropertyChanged( "Item[]" );
      }
    }
    
    /// <summary>
    /// Notify subscribers of a property change
    /// </summary>
    /// <param name="propertyName">Property that changed</param>
    private void OnPropertyChanged( string propertyName )
    {
      // With no subscribers the event field is null and nothing is raised.
      if( PropertyChanged != null )
      {
        PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Event handler for property changes
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion    
  }
}
