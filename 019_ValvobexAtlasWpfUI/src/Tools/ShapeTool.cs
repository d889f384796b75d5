using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valvobex.Atlas.Wpf.UI.Tools
{
    /// <summary>
    /// Base of the tools that draw a measurement shape by dragging on the viewer's canvas: a preview is shown
    /// while the left button is held; on release the tool keeps the geometry, raises ShapeAdded and publishes
    /// <see cref="AddedMeasurementShapeEvent"/> with its Guid, which the viewer turns into a measurement.
    /// Escape cancels the shape being drawn.
    /// </summary>
    public abstract class ShapeTool : IDrawingTool
    {
        private Shape preview;
        private Point start;

        public Brush Stroke { get; set; }

        public Guid Guid { get; set; }

        public event EventHandler<EventArgs> ShapeAdded;

        protected bool IsDrawing
        {
            get { return preview != null; }
        }

        public void HandleLeftMouseDown(Point position, Canvas canvas, Size locationLimits)
        {
            Cancel(canvas);
            start = Clamp(position, locationLimits);
            preview = CreatePreview();
            preview.Stroke = Stroke ?? Brushes.White;
            preview.StrokeThickness = 1;
            preview.IsHitTestVisible = false;
            canvas.Children.Add(preview);
            UpdatePreview(preview, start, start);
            canvas.CaptureMouse();
        }

        public void HandleMouseMove(Point position, Size locationLimits)
        {
            if (preview != null)
            {
                UpdatePreview(preview, start, Clamp(position, locationLimits));
            }
        }

        public void HandleLeftMouseUp(Point position, Canvas canvas, Size locationLimits)
        {
            if (preview == null)
            {
                return;
            }

            Point end = Clamp(position, locationLimits);
            Cancel(canvas);
            if (!Finish(start, end))
            {
                return;
            }

            var handler = ShapeAdded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            Messenger.Instance.Publish(new AddedMeasurementShapeEvent { Guid = Guid, Sender = this });
        }

        public void HandleKeyUp(Key key, Canvas canvas)
        {
            if (key == Key.Escape)
            {
                Cancel(canvas);
            }
        }

        public void Cancel(Canvas canvas)
        {
            if (preview != null)
            {
                canvas.Children.Remove(preview);
                preview = null;
                if (canvas.IsMouseCaptured)
                {
                    canvas.ReleaseMouseCapture();
                }
            }
        }

        protected abstract Shape CreatePreview();

        protected abstract void UpdatePreview(Shape shape, Point from, Point to);

        /// <summary>Keeps the geometry from the drag; false where it gives no shape.</summary>
        protected abstract bool Finish(Point from, Point to);

        private static Point Clamp(Point p, Size limits)
        {
            return new Point(Math.Max(0, Math.Min(limits.Width, p.X)), Math.Max(0, Math.Min(limits.Height, p.Y)));
        }
    }

    /// <summary>
    /// Draws a spot where the button is released.
    /// </summary>
    public class SpotTool : ShapeTool
    {
        public Point Position { get; set; }

        protected override Shape CreatePreview()
        {
            return new Ellipse { Width = 10, Height = 10 };
        }

        protected override void UpdatePreview(Shape shape, Point from, Point to)
        {
            Canvas.SetLeft(shape, to.X - shape.Width / 2);
            Canvas.SetTop(shape, to.Y - shape.Height / 2);
        }

        protected override bool Finish(Point from, Point to)
        {
            Position = to;
            return true;
        }
    }

    /// <summary>
    /// Base of the tools that draw an area from the press to the release corner.
    /// </summary>
    public abstract class AreaTool : ShapeTool
    {
        public Point Position { get; set; }

        public Size Size { get; set; }

        protected override void UpdatePreview(Shape shape, Point from, Point to)
        {
            var rect = new Rect(from, to);
            Canvas.SetLeft(shape, rect.X);
            Canvas.SetTop(shape, rect.Y);
            shape.Width = rect.Width;
            shape.Height = rect.Height;
        }

        protected override bool Finish(Point from, Point to)
        {
            var rect = new Rect(from, to);
            if (rect.Width < 1 || rect.Height < 1)
            {
                return false;
            }
            Position = rect.Location;
            Size = rect.Size;
            return true;
        }
    }

    /// <summary>
    /// Draws a rectangle.
    /// </summary>
    public class RectangleTool : AreaTool
    {
        protected override Shape CreatePreview()
        {
            return new Rectangle();
        }
    }

    /// <summary>
    /// Draws an ellipse inside the dragged rectangle.
    /// </summary>
    public class EllipseTool : AreaTool
    {
        protected override Shape CreatePreview()
        {
            return new Ellipse();
        }
    }

    /// <summary>
    /// Draws the region the automatic gain control is computed over.
    /// </summary>
    public class AgcRectangleTool : RectangleTool
    {
    }

    /// <summary>
    /// Draws a line from the press to the release point.
    /// </summary>
    public class LineTool : ShapeTool
    {
        public Point P1 { get; set; }

        public Point P2 { get; set; }

        protected override Shape CreatePreview()
        {
            return new Line();
        }

        protected override void UpdatePreview(Shape shape, Point from, Point to)
        {
            var line = (Line)shape;
            line.X1 = from.X;
            line.Y1 = from.Y;
            line.X2 = to.X;
            line.Y2 = to.Y;
        }

        protected override bool Finish(Point from, Point to)
        {
            if (from == to)
            {
                return false;
            }
            P1 = from;
            P2 = to;
            return true;
        }
    }

    /// <summary>
    /// Adds the picture-in-picture area as an editable rectangle (not a drawing tool: it is added at once).
    /// </summary>
    public class PipRectangleTool : ITool
    {
    }
}
