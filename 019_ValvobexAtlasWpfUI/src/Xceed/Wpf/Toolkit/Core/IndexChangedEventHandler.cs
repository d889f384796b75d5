/*
 * Declares the handler signature for events carrying IndexChangedEventArgs.
 */
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Core
{
    public delegate void IndexChangedEventHandler(object sender, IndexChangedEventArgs e);
}
