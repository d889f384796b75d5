using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.UI.Tools;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Canvas class on which drawings can be made.
    /// </summary>
    internal class DrawingCanvas : Canvas
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingCanvas"/> class.
        /// </summary>
        public DrawingCanvas()
        {
            MouseLeftButtonDown += HandleMouseLeftButtonDown;
            MouseLeftButtonUp += HandleMouseLeftButtonUp;
            MouseMove += HandleMouseMove;
            KeyUp += HandleKeyUp;

            // Canvas is not focusable by default; without this the Focus call on mouse down fails
            // and key presses never reach the tool.
            Focusable = true;
        }

        /// <summary>
        /// Gets or sets the drawing tool.
        /// </summary>
        public IDrawingTool Tool
        {
            get { return (IDrawingTool)GetValue(ToolProperty); }
            set { SetValue(ToolProperty, value); }
        }

        /// <summary>
        /// Gets or sets the GUID of the tool.
        /// </summary>
        public Guid Guid
        {
            get { return (Guid)GetValue(GuidProperty); }
            set { SetValue(GuidProperty, value); }
        }

        #region Dependency Properties

        /// <summary>
        /// Definition of the <see cref="ToolProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ToolProperty = DependencyProperty.Register("Tool", typeof(IDrawingTool), typeof(DrawingCanvas), new PropertyMetadata(null, ToolChangedCallback));

        /// <summary>
        /// Definition of the <see cref="GuidProperty"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GuidProperty = DependencyProperty.Register("Guid", typeof(Guid), typeof(DrawingCanvas), new PropertyMetadata(Guid.Empty, GuidChangedCallback));

        #endregion

        /// <summary>
        /// Runs whenever Tool is replaced, including when it is set to null.
        /// </summary>
        private static void ToolChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var drawingSurface = (DrawingCanvas)sender;
            var tool = drawingSurface.Tool;

            // Copies the canvas Guid onto the new tool; GuidChangedCallback also calls
            // SetGuid.
            drawingSurface.SetGuid();

            // If this is a disabled tool then turn-off hit testing.
            if (tool is DisabledTool)
            {
                drawingSurface.IsHitTestVisible = false;
            }
            else
            {
                drawingSurface.IsHitTestVisible = true;
            }
        }

        private void SetGuid()
        {
            // Tool is null until one is set or after it is cleared; there is then nothing to copy
            // to.
            if (Tool == null)
            {
                return;
            }

            Tool.Guid = Guid;
        }

        private static void GuidChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var drawingSurface = (DrawingCanvas)sender;
            drawingSurface.SetGuid();
        }

        /// <summary>
        /// Cancels the current tool.
        /// </summary>
        public void CancelCurrentTool()
        {
            if (Tool != null)
            {
                Tool.Cancel(this);
            }
        }

        protected virtual void HandleKeyUp(object sender, KeyEventArgs e)
        {
            if (Tool != null)
            {
                Tool.HandleKeyUp(e.Key, this);
            }
        }

        protected virtual void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (Tool != null)
            {
                // Positions are relative to this canvas, and the size is its current rendered
                // size, so the tool can scale or clamp.
                Tool.HandleMouseMove(e.GetPosition(this), new Size(ActualWidth, ActualHeight));
            }
        }

        protected virtual void HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Tool != null)
            {
                Tool.HandleLeftMouseUp(e.GetPosition(this), this, new Size(ActualWidth, ActualHeight));
            }
        }

        protected virtual void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Taking focus on click lets the following KeyUp events route here and on to the tool.
            Focus();

            if (Tool != null)
            {
                Tool.HandleLeftMouseDown(e.GetPosition(this), this, new Size(ActualWidth, ActualHeight));
            }
        }
    }
}
