using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.Tools
{
    /// <summary>
    /// A drawing tool that draws nothing (the editor's zoom and pan tools); mouse input reaches the canvas.
    /// </summary>
    public class DummyTool : IDrawingTool
    {
        public Brush Stroke { get; set; }

        public Guid Guid { get; set; }

        public event EventHandler<EventArgs> ShapeAdded
        {
            add { }
            remove { }
        }

        public void HandleLeftMouseDown(Point position, Canvas canvas, Size locationLimits)
        {
        }

        public void HandleLeftMouseUp(Point position, Canvas canvas, Size locationLimits)
        {
        }

        public void HandleMouseMove(Point position, Size locationLimits)
        {
        }

        public void HandleKeyUp(Key key, Canvas canvas)
        {
        }

        public void Cancel(Canvas canvas)
        {
        }
    }

    /// <summary>
    /// No tool: the drawing canvas turns hit testing off.
    /// </summary>
    public class DisabledTool : DummyTool
    {
    }
}
