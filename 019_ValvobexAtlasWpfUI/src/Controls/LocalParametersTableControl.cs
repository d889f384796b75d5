/*
 * An empty Control subclass that adds no members or behavior of its own.
 */
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class LocalParametersTableControl : Control
    {
    }
}
