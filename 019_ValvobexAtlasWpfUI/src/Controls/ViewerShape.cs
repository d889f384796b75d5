/*
 * Shapes drawn over the image are controls whose Left and Top become their margin, and whose
 * visual states follow IsSelected, mouse capture and mouse-over. A left press on the shape itself
 * captures the mouse and starts a drag. OnMouseMove then shifts the shape by whole-pixel steps
 * through MoveHorizontal and MoveVertical, which refuse any step that would leave 0 to
 * LocationLimits. Subclasses with resize parts call HandleMouseDown and HandleMouseUp themselves;
 * these capture without dragging. The m_ fields hold the press and drag state shared by these
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// These names must match the visual state groups of the control template.
    /// </summary>
    internal static class StateGroups
    {
        internal const string SelectionStates = "SelectionStates";
        internal const string MouseStates = "MouseStates";
    }

    /// <summary>
    /// UpdateStates passes these to GoToState; it chooses one from each of the selection and mouse
    /// groups.
    /// </summary>
    internal static class States
    {
        internal const string Normal = "Normal";
        internal const string MouseOver = "MouseOver";
        internal const string Selected = "Selected";
        internal const string UnSelected = "UnSelected";
        internal const string MouseCaptured = "MouseCaptured";
    }

    /// <summary>
    /// Base of the shapes drawn over the image (lines, rectangles, ellipses, handles, poly-lines): a control
    /// placed on its parent canvas at Left/Top, kept within LocationLimits, selectable, dragged with the
    /// mouse and moved with the arrow keys.
    /// </summary>
    public class ViewerShape : Control
    {
        /// <summary>
        /// Any change of IsSelected refreshes the visual states.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ViewerShape), new PropertyMetadata(false, OnStateChanged));

        /// <summary>
        /// True while a press on the shape or one of its resize parts holds the mouse capture.
        /// </summary>
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(ViewerShape), new PropertyMetadata(false));

        /// <summary>
        /// Two-way by default, so a drag or key move writes back into the bound source; each change
        /// rewrites the margin.
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(ViewerShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLocationChanged));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(ViewerShape), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLocationChanged));

        /// <summary>
        /// The default is double.MaxValue on both axes, so an unbound shape is held back only at 0.
        /// </summary>
        public static readonly DependencyProperty LocationLimitsProperty =
            DependencyProperty.Register("LocationLimits", typeof(Size), typeof(ViewerShape), new PropertyMetadata(new Size(double.MaxValue, double.MaxValue)));

        /// <summary>
        /// True only when the drag started on the shape itself; HandleMouseDown leaves it false, so
        /// a resize part's capture does not move the whole shape.
        /// </summary>
        protected bool m_IsDragging;
        protected bool m_IsMouseCaptured;
        /// <summary>
        /// The last canvas point a move was applied from, rounded after the first step.
        /// </summary>
        protected double m_MouseHorizontalPosition;
        protected double m_MouseVerticalPosition;

        /// <summary>Holding this modifier makes the arrow keys resize rather than move.</summary>
        protected ModifierKeys ResizeModifier = ModifierKeys.Control;

        public ViewerShape()
        {
            // Needed for the Focus call when the shape is pressed.
            Focusable = true;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        public Size LocationLimits
        {
            get { return (Size)GetValue(LocationLimitsProperty); }
            set { SetValue(LocationLimitsProperty, value); }
        }

        /// <summary>The nearest canvas above this shape; mouse positions are taken relative to it.</summary>
        protected Canvas ParentCanvas
        {
            get
            {
                // Walks up the visual parents; if no canvas is found the result is null and the
                // mouse handlers do nothing.
                DependencyObject parent = VisualTreeHelper.GetParent(this);
                while (parent != null && !(parent is Canvas))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                return parent as Canvas;
            }
        }

        internal virtual void SetPosition(double left, double top)
        {
            Left = left;
            Top = top;
        }

        public virtual bool IntersectsWith(Rect rect)
        {
            // Tests the rendered bounds at Left/Top, so a shape with no size yet only counts when
            // its top-left corner lies in the rectangle.
            return rect.IntersectsWith(new Rect(Left, Top, ActualWidth, ActualHeight));
        }

        /// <summary>Moves the shape if it stays within 0 to LocationLimits; true when it moved.</summary>
        protected virtual bool MoveHorizontal(double delta)
        {
            // All or nothing: with Left 5, width 20 and limit 100, a delta of −10 (to −5) or +80
            // (right edge 105) is refused whole, not clamped to the edge.
            double newLeft = Left + delta;
            if (newLeft >= 0 && newLeft + ActualWidth <= LocationLimits.Width)
            {
                Left = newLeft;
                return true;
            }
            return false;
        }

        protected virtual bool MoveVertical(double delta)
        {
            double newTop = Top + delta;
            if (newTop >= 0 && newTop + ActualHeight <= LocationLimits.Height)
            {
                Top = newTop;
                return true;
            }
            return false;
        }

        /// <summary>One pixel a key press; ten with Shift held.</summary>
        protected double GetKeyDelta()
        {
            return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? 10 : 1;
        }

        /// <summary>The arrow keys move the shape (unless the resize modifier is held); true when the key was used.</summary>
        internal virtual bool HandleKeyPress(Key key)
        {
            // With the resize modifier held the key is left unused here, so the caller can use it
            // to resize instead.
            if ((Keyboard.Modifiers & ResizeModifier) == ResizeModifier)
            {
                return false;
            }

            // An arrow key counts as handled even when the move is refused at a limit.
            double delta = GetKeyDelta();
            switch (key)
            {
                case Key.Left:
                    MoveHorizontal(-delta);
                    return true;
                case Key.Right:
                    MoveHorizontal(delta);
                    return true;
                case Key.Up:
                    MoveVertical(-delta);
                    return true;
                case Key.Down:
                    MoveVertical(delta);
                    return true;
            }
            return false;
        }

        /// <summary>A resize part was pressed: capture the mouse to it and remember where.</summary>
        protected void HandleMouseDown(Point position, UIElement element)
        {
            // Nothing changes if the capture fails. m_IsDragging stays false, so OnMouseMove
            // leaves the shape where it is and OnMouseLeftButtonUp does not end this capture; the
            // subclass calls HandleMouseUp.
            if (element != null && element.CaptureMouse())
            {
                m_IsMouseCaptured = true;
                m_IsDragging = false;
                m_MouseHorizontalPosition = position.X;
                m_MouseVerticalPosition = position.Y;
                IsEditMode = true;
                UpdateStates();
            }
        }

        protected void HandleMouseUp(UIElement element)
        {
            if (element != null)
            {
                element.ReleaseMouseCapture();
            }
            // The flags are cleared even when element is null.
            m_IsMouseCaptured = false;
            m_IsDragging = false;
            IsEditMode = false;
            UpdateStates();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Canvas canvas = ParentCanvas;
            // Without a canvas, or if capture fails, no drag begins.
            if (canvas == null || !CaptureMouse())
            {
                return;
            }
            Point position = e.GetPosition(canvas);
            m_IsMouseCaptured = true;
            m_IsDragging = true;
            m_MouseHorizontalPosition = position.X;
            m_MouseVerticalPosition = position.Y;
            IsEditMode = true;
            // Gives the shape keyboard focus so that arrow keys can follow the drag.
            Focus();
            UpdateStates();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Canvas canvas = ParentCanvas;
            if (!m_IsDragging || canvas == null)
            {
                return;
            }
            Point position = e.GetPosition(canvas);
            // The anchor moves only when the step is accepted. For example, with the anchor at
            // 100, the pointer at 103.4 gives a step of 3 and the new anchor is 103. A refused
            // step keeps the old anchor, so the offset past the limit is carried until the pointer
            // comes back.
            if (MoveHorizontal(Math.Round(position.X - m_MouseHorizontalPosition)))
            {
                m_MouseHorizontalPosition = Math.Round(position.X);
            }
            if (MoveVertical(Math.Round(position.Y - m_MouseVerticalPosition)))
            {
                m_MouseVerticalPosition = Math.Round(position.Y);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Only a drag started on the shape ends here; a resize part's capture is ended by the
            // subclass.
            if (m_IsDragging)
            {
                HandleMouseUp(this);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateStates();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateStates();
        }

        /// <summary>
        /// The states are applied again once the template exists, because GoToState needs the
        /// template's groups.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateStates();
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ViewerShape)d).UpdateStates();
        }

        private static void OnLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The shape sits in an items container on the shapes canvas, so it is placed by its margin.
            var shape = (ViewerShape)d;
            shape.Margin = new Thickness(shape.Left, shape.Top, 0, 0);
        }

        private void UpdateStates()
        {
            // Each group is set on its own, with no transitions. Capture wins over mouse-over in
            // the mouse group.
            VisualStateManager.GoToState(this, IsSelected ? States.Selected : States.UnSelected, false);
            string mouseState = m_IsMouseCaptured ? States.MouseCaptured : (IsMouseOver ? States.MouseOver : States.Normal);
            VisualStateManager.GoToState(this, mouseState, false);
        }
    }
}
