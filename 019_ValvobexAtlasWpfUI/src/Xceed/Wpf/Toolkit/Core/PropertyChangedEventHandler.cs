/*
 * Generic handler signature for events carrying PropertyChangedEventArgs of T.
 */
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Core
{
    public delegate void PropertyChangedEventHandler<T>(object sender, PropertyChangedEventArgs<T> e);
}
