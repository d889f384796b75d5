/*
 * Defines a drawing tool driven by mouse and key input. The mouse handlers take a point and a size
 * that bounds locations, and all of them except HandleMouseMove also get the canvas. A ShapeAdded
 * event reports new shapes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Tools
{
    public interface IDrawingTool : ITool
    {
        Brush Stroke
        {
            get;
            set;
        }

        void HandleLeftMouseDown(Point position, Canvas canvas, Size locationLimits);
        event EventHandler<EventArgs> ShapeAdded;
        void HandleLeftMouseUp(Point position, Canvas canvas, Size locationLimits);
        void HandleMouseMove(Point position, Size locationLimits);
        void HandleKeyUp(Key key, Canvas canvas);
        void Cancel(Canvas canvas);        

        Guid Guid { get; set; }
    }
}
