/*
 * Hosts ViewerShape items and keeps their selection in sync in both directions: the attached
 * IsSelected property on each shape updates SelectedItems, SelectedItem and a private list of
 * selected shapes, while setting SelectedItem finds the matching shape by DataContext and selects
 * it. A left click first deselects everything. When the template supplies PART_SelectionCanvas,
 * the mode is not Single and the held modifiers match SelectionModifierKeys, the click also
 * captures the mouse and starts a rubber-band rectangle. Mouse moves resize that rectangle and
 * select the item shapes it intersects; button release removes it. Arrow keys put selected shapes
 * into edit mode on key down, and key up passes the key to each shape.
 */
#region Usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
#endregion Usings

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class ShapesControl : ItemsControl
    {
        #region Fields
        public static readonly DependencyProperty SelectionRectangleStyleProperty = DependencyProperty.Register("SelectionRectangleStyle", typeof(Style), typeof(ShapesControl), new PropertyMetadata(null));
        /// <summary>
        /// Attached to each shape; its change callback is the single place where SelectedItems,
        /// SelectedItem and the internal shape list are updated.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(ShapesControl), new PropertyMetadata(false, IsSelectedChanged));
        /// <summary>
        /// The metadata default is one collection object shared by every instance, so the
        /// constructor replaces it with a per-instance collection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(ShapesControl), new PropertyMetadata(new ObservableCollection<object>()));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ShapesControl), new PropertyMetadata(null, SelectedItemChanged));
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ShapesControl), new PropertyMetadata(SelectionMode.Single));
        public static readonly DependencyProperty SelectionModifierKeysProperty = DependencyProperty.Register("SelectionModifierKeys", typeof(ModifierKeys), typeof(ShapesControl), new PropertyMetadata(ModifierKeys.None));
        public static readonly DependencyProperty SelectionRectangleStrokeThicknessProperty = DependencyProperty.Register("SelectionRectangleStrokeThickness", typeof(double), typeof(ShapesControl), new PropertyMetadata(1.0));
       
        
        /// <summary>
        /// Mouse-down position in this control's coordinates; the fixed corner of the selection
        /// rectangle.
        /// </summary>
        private Point _selectionRectStartPoint;
        private readonly SelectionRectangle _selectionRectangle;
        private Canvas _canvas;
        private bool _isDrawingSelectionRectangle;
        /// <summary>
        /// Holds the selected ViewerShape objects themselves, alongside SelectedItems, which holds
        /// their DataContexts; the keyboard handlers and UnSelectAll work from this list.
        /// </summary>
        private readonly IList<ViewerShape> _internalSelectionList = new List<ViewerShape>();

        #endregion Fields


        /// <summary>
        /// Initializes a new instance of the <see cref="ShapesControl"/> class.
        /// </summary>
        public ShapesControl()
        {
            _selectionRectangle = new SelectionRectangle();
            // Gives this instance its own collection so selections in one control do not show up
            // in another.
            SetValue(SelectedItemsProperty, new ObservableCollection<object>());

            MouseLeftButtonDown += ShapesControl_MouseLeftButtonDown;
            MouseMove += ShapesControl_MouseMove;
            MouseLeftButtonUp += ShapesControl_MouseLeftButtonUp;
            PreviewKeyDown += ShapeControl_KeyDown;
            KeyUp += ShapeControl_KeyUp;
        }


        #region Constructors
        /// <summary>
        /// Initializes the <see cref="ShapesControl"/> class.
        /// </summary>
        static ShapesControl()
        {
            // Makes the control look up its default template from a theme style keyed by the
            // ShapesControl type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapesControl), new FrameworkPropertyMetadata(typeof(ShapesControl)));
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the selection rectangle style.
        /// </summary>
        /// <value>The selection rectangle style.</value>
        public Style SelectionRectangleStyle
        {
            get { return (Style)GetValue(SelectionRectangleStyleProperty); }
            set { SetValue(SelectionRectangleStyleProperty, value); }
        }

        /// <summary>
        /// Sets the is selected.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetIsSelected(UIElement element, bool value)
        {
            element.SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Gets the is selected.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool GetIsSelected(UIElement element)
        {
            return (bool)element.GetValue(IsSelectedProperty);
        }


        /// <summary>
        /// Gets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public object SelectedItem
        {
            get { return (object)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Selects the first shape in the visual tree whose DataContext is the same reference as
        /// the new value; if there is no match, nothing changes. When IsSelectedChanged sets
        /// SelectedItem for a shape that is already selected, this finds that same shape, and
        /// setting IsSelected to true again causes no further change.
        /// </summary>
        private static void SelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var shape = FindChildViewerShape(sender, args.NewValue);
            if (null != shape)
            {
                shape.IsSelected = true;
            }
        }

        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        /// <value>The selection mode.</value>
        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }
        /// <summary>
        /// Gets or sets the selection modifier keys.
        /// </summary>
        /// <value>The selection modifier keys.</value>
        public ModifierKeys SelectionModifierKeys
        {
            get { return (ModifierKeys)GetValue(SelectionModifierKeysProperty); }
            set { SetValue(SelectionModifierKeysProperty, value); }
        }

        /// <summary>
        /// Gets or sets the selection rectangle stroke thickness.
        /// </summary>
        /// <value>The selection rectangle stroke thickness.</value>
        public double SelectionRectangleStrokeThickness
        {
            get { return (double)GetValue(SelectionRectangleStrokeThicknessProperty); }
            set { SetValue(SelectionRectangleStrokeThicknessProperty, value); }
        }


        #endregion Properties

        #region Methods


        #region static methods
        /// <summary>
        /// Runs only for shapes inside a ShapesControl; for a shape with no such ancestor, the flag
        /// changes but no list is touched.
        /// </summary>
        private static void IsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var shape = sender as ViewerShape;
            var container = FindParentDrawingControl(sender);
            if (null != container)
            {
                if (shape.IsSelected)
                {
                    // Checking the DataContext avoids duplicate entries when a shape already in
                    // the selection is selected again.
                    if (!container.SelectedItems.Contains(shape.DataContext))
                    {
                        container._internalSelectionList.Add(shape);
                        container.SelectedItems.Add(shape.DataContext);
                    }
                    // The most recently selected shape becomes SelectedItem, even in multi-select
                    // modes.
                    container.SelectedItem = shape.DataContext;
                }
                else
                {
                    // Deselecting any shape clears SelectedItem, even when other shapes stay
                    // selected.
                    container.SelectedItem = null;
                    container.SelectedItems.Remove(shape.DataContext);
                    container._internalSelectionList.Remove(shape);
                }
            }
        }

        
        /// <summary>
        /// Finds the parent drawing control.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <returns>The closest <see cref="ShapesControl"/> in the visual tree, or null if there is none.</returns>
        public static ShapesControl FindParentDrawingControl(DependencyObject dependencyObject)
        {
            // The starting object counts too, so passing the control itself returns it.
            if (dependencyObject is ShapesControl)
            {
                return dependencyObject as ShapesControl;
            }
            var parent = VisualTreeHelper.GetParent(dependencyObject);
            if (null != parent)
            {
                return FindParentDrawingControl(parent);
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first in child order and returns the first ViewerShape whose DataContext
        /// is the same reference as dataContext. It does not search inside a ViewerShape, only
        /// inside other elements. Returns null when nothing matches.
        /// </summary>
        private static ViewerShape FindChildViewerShape(DependencyObject dependencyObject, object dataContext)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                if (child is ViewerShape)
                {
                    if (((ViewerShape)child).DataContext == dataContext)
                    {
                        return child as ViewerShape;
                    }
                }
                else
                {
                    var childViewerShape = FindChildViewerShape(child, dataContext);
                    if (null != childViewerShape)
                    {
                        return childViewerShape;
                    }
                }
            }
            return null;
        }
        #endregion static methods

        /// <summary>
        /// Called when [apply template].
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Left null if the template has no part with this name, which turns off rectangle
            // selection. A part with this name that is not a Canvas makes the cast throw.
            _canvas = (Canvas)GetTemplateChild("PART_SelectionCanvas");
        }

        #region Event handlers
        private void ShapesControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The selection is copied first because setting IsSelected to false runs
            // IsSelectedChanged, which removes entries from SelectedItems while it is being read.
            var list = new List<object>();
            foreach (var item in SelectedItems)
            {
                list.Add(item);
            }
            foreach (var dataContext in list)
            {
                var shape = FindChildViewerShape(this, dataContext);
                if (null != shape)
                {
                    shape.IsSelected = false;
                }
            }
            // Keyboard.Modifiers must equal SelectionModifierKeys exactly. With the default of
            // None, holding any modifier prevents rectangle selection, and with Control set,
            // Control plus Shift also prevents it.
            if (null != _canvas &&
                SelectionMode != SelectionMode.Single && Keyboard.Modifiers == SelectionModifierKeys)
            {

                // Capturing keeps MouseMove and MouseLeftButtonUp arriving at this control while
                // the pointer is outside it, so the rectangle can be finished.
                CaptureMouse();

                // The style is assigned only when one is set and differs from the current one, so
                // a repeated drag does not reapply the same style.
                if (null != SelectionRectangleStyle && _selectionRectangle.Style != SelectionRectangleStyle)
                {
                    _selectionRectangle.Style = SelectionRectangleStyle;
                }
                _selectionRectStartPoint = e.GetPosition(this);

                // The check keeps the rectangle from being added to the canvas twice if it is
                // already there.
                if (!_canvas.Children.Contains(_selectionRectangle))
                {
                    _canvas.Children.Add(_selectionRectangle);
                }

                // With the start point as the position, the rectangle starts at zero width and
                // height.
                UpdateRectangle(_selectionRectStartPoint);
                _isDrawingSelectionRectangle = true;
            }
        }

        private void ShapesControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDrawingSelectionRectangle)
            {
                
                var position = e.GetPosition(this);
                UpdateRectangle(e.GetPosition(this));
                // The hit-test rectangle is built from the raw pointer position, not the
                // canvas-clipped visual, so a drag past the canvas edge can still reach shapes
                // there. For example, a start of (100,50) and a position of (40,80) give x 40, y
                // 50, width 60 and height 30.
                double x = Math.Min(_selectionRectStartPoint.X, position.X), y = Math.Min(_selectionRectStartPoint.Y, position.Y);
                double width = Math.Abs(_selectionRectStartPoint.X - position.X), height = Math.Abs(_selectionRectStartPoint.Y - position.Y);
                var rect = new Rect(x, y, width, height);
                ViewerShape el;
                ViewerShape tempShape = null;
                // Each item is either a ViewerShape or a data object whose shape is found by
                // DataContext. Items that do not intersect are deselected, so the selection
                // follows the rectangle as it grows or shrinks.
                foreach (var item in Items)
                {
                    if (item is ViewerShape)
                    {
                        el = (ViewerShape)item;
                    }
                    else
                    {
                        el = FindChildViewerShape(this, item);
                    }
                    if (null != el)
                    {
                        if (el.IntersectsWith(rect))
                        {
                            el.IsSelected = true;
                            tempShape = el;
                        }
                        else
                        {
                            el.IsSelected = false;
                        }
                    }
                }
                if (null != tempShape)
                {
                    // Focus goes to the last intersecting item in Items order, so keyboard input
                    // reaches a selected shape.
                    tempShape.Focus();
                }
            }
        }

        private void ShapesControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (null != _canvas)
            {
                // The capture is released only when a rectangle was shown; a plain click that
                // started no rectangle leaves nothing to undo.
                if (_canvas.Children.Contains(_selectionRectangle))
                {
                    _canvas.Children.Remove(_selectionRectangle);
                    _isDrawingSelectionRectangle = false;
                    ReleaseMouseCapture();
                }
            }
        }
        #endregion Event handlers

        #region Private methods

        /// <summary>
        /// Places the rectangle at the smaller corner, clamped at 0, and limits its size to the
        /// canvas. For example, with a start X of 100 and a canvas 500 wide, a pointer at X 600
        /// gives Left 100 and Width min(500, 400) = 400. A pointer at X −30 gives Left 0 and Width
        /// min(130, 100) = 100, so the rectangle stops at the left edge.
        /// </summary>
        private void UpdateRectangle(Point position)
        {
            Canvas.SetLeft(_selectionRectangle, Math.Max(0, Math.Min(_selectionRectStartPoint.X, position.X)));
            Canvas.SetTop(_selectionRectangle, Math.Max(0, Math.Min(_selectionRectStartPoint.Y, position.Y)));

            var anchorRight = position.X > _selectionRectStartPoint.X ? Math.Abs(_canvas.ActualWidth - _selectionRectStartPoint.X) : _selectionRectStartPoint.X;
            var anchorBottom = position.Y > _selectionRectStartPoint.Y ? Math.Abs(_canvas.ActualHeight - _selectionRectStartPoint.Y) : _selectionRectStartPoint.Y;
            _selectionRectangle.StrokeThickness = SelectionRectangleStrokeThickness;
            _selectionRectangle.Width = Math.Min(Math.Abs(_selectionRectStartPoint.X - position.X), anchorRight);
            _selectionRectangle.Height = Math.Min(Math.Abs(_selectionRectStartPoint.Y - position.Y), anchorBottom);
        }

        /// <summary>
        /// Called when [items changed].
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Only SelectedItem is cleared when the last item goes; SelectedItems and the internal
            // list are left as they are.
            if (0 == Items.Count)
            {
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Unselects  all.
        /// </summary>
        public void UnSelectAll()
        {
            
            // The list is copied because each deselection removes that shape from
            // _internalSelectionList through IsSelectedChanged.
            var shapes = new List<ViewerShape>(_internalSelectionList);
            foreach (var shape in shapes)
            {
                shape.IsSelected = false;
            }
        }
        private void ShapeControl_KeyDown(object sender, KeyEventArgs e)
        {
            HandleKeyDown(e);
        }

        /// <summary>
        /// Runs on PreviewKeyDown, so it sees arrow keys before child elements do. It marks them
        /// handled and puts every selected shape into edit mode. If nothing is selected, the key
        /// passes on unhandled.
        /// </summary>
        protected virtual void HandleKeyDown(KeyEventArgs e)
        {
            foreach (ViewerShape shape in _internalSelectionList)
            {
                switch (e.Key)
                {
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        e.Handled = true;
                        shape.IsEditMode = true;
                        break;
                }
            }
            

        }
        private void ShapeControl_KeyUp(object sender, KeyEventArgs e)
        {
            foreach (ViewerShape shape in _internalSelectionList)
            {
                // Each selected shape gets the key before its edit mode is turned off, so it
                // handles the key while still in edit mode. If any shape returns true, the event
                // is marked handled.
                bool handled = shape.HandleKeyPress(e.Key);

                if (handled)
                {
                    e.Handled = true;
                }
                switch (e.Key)
                {
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // Ends the edit mode that HandleKeyDown started for arrow keys; other keys
                        // leave edit mode unchanged.
                        shape.IsEditMode = false;
                        break;
                }
            }
            
        }

        #endregion Private methods
        #endregion Methods
    }
}
