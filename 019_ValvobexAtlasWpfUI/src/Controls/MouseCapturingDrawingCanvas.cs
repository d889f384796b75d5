/*
 * Extends DrawingCanvas so it captures the mouse on left-button press and releases capture on
 * release, letting the canvas keep receiving mouse events when a drag leaves its bounds.
 */
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class MouseCapturingDrawingCanvas : DrawingCanvas
    {
        protected override void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(this);
            base.HandleMouseLeftButtonDown(sender, e);
        }

        protected override void HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            base.HandleMouseLeftButtonUp(sender, e);
        }
    }
}
