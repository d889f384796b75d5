namespace Valvobex.Atlas.Wpf.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// PolyLine class used in the Composite viewer.
    /// </summary>
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "MouseCaptured", GroupName = "MouseStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "MouseStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "MouseStates")]
    [TemplateVisualState(Name = "UnSelected", GroupName = "SelectionStates")]
    internal class ViewerPolyLine : ViewerShape, INotifyPropertyChanged
    {
        #region public dependency properties

        /// <summary>
        /// Identified for the Handels dependency properties.
        /// </summary>
        public static readonly DependencyProperty HandelsProperty = DependencyProperty.Register(
            "Handels",
            typeof(ObservableCollection<ViewerHandle>),
            typeof(ViewerPolyLine),
            new PropertyMetadata(new ObservableCollection<ViewerHandle>()));

        /// <summary>
        /// Identified for the Points dependency property.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points",
            typeof(List<Point>),
            typeof(ViewerPolyLine),
            new UIPropertyMetadata(null, PointsChangedCallback));

        #endregion

        /// <summary>
        /// Initializes static members of the ViewerPolyLine class.
        /// </summary>
        static ViewerPolyLine()
        {
            // Makes the control use the theme style keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewerPolyLine), new FrameworkPropertyMetadata(typeof(ViewerPolyLine)));
        }

        /// <summary>
        /// Set correct move delta off the handle object after a left mouse button down.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event parameters.</param>
        private void Resize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.HandleMouseDown(e.GetPosition(this.ParentCanvas), sender as UIElement);
            // Marking the press as handled keeps it from bubbling on to the line or canvas
            // underneath.
            e.Handled = true;
        }

        /// <summary>
        /// Gets or sets handles.
        /// </summary>
        public ObservableCollection<ViewerHandle> Handels
        {
            get
            {
                return (ObservableCollection<ViewerHandle>)this.GetValue(HandelsProperty);
            }

            set
            {
                this.SetValue(HandelsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets points.
        /// </summary>
        public List<Point> Points
        {
            get
            {
                return (List<Point>)this.GetValue(PointsProperty);
            }

            set
            {
                this.SetValue(PointsProperty, value);
            }
        }

        /// <summary>
        /// Points changed callback.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="args">Event arguments.</param>
        private static void PointsChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // One handle per point, Handels[i] on Points[i], so dragging or deleting a handle edits
            // its point.
            var polyLine = (ViewerPolyLine)sender;
            foreach (ViewerHandle old in polyLine.Handels)
            {
                old.HandleChanged -= polyLine.handle_HandleChanged;
                old.Deleted -= polyLine.handle_Deleted;
            }

            var handles = new ObservableCollection<ViewerHandle>();
            var points = args.NewValue as List<Point>;
            if (points != null)
            {
                foreach (Point point in points)
                {
                    var handle = new ViewerHandle { X = point.X, Y = point.Y };
                    handle.HandleChanged += polyLine.handle_HandleChanged;
                    handle.Deleted += polyLine.handle_Deleted;
                    handles.Add(handle);
                }
            }

            polyLine.Handels = handles;
        }

        /// <summary>
        /// Handle deleted event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void handle_Deleted(object sender, EventArgs e)
        {
            ViewerHandle handle = (ViewerHandle)sender;
            int index = this.Handels.IndexOf(handle);
            // A line must keep at least two points, so deleting a handle on a two-point line is
            // ignored. Points and Handels are removed at the same index so that they stay aligned
            // by position.
            if (this.Points.Count > 2)
            {
                this.Points.RemoveAt(index);
                this.Handels.RemoveAt(index);
                // Points was changed in place and the dependency property still holds the same
                // list, so this call is the only notice listeners get.
                this.InvokePropertyChanged("Points");
            }
        }

        /// <summary>
        /// Handle changed event.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void handle_HandleChanged(object sender, EventArgs e)
        {
            ViewerHandle handle = (ViewerHandle)sender;
            int index = this.Handels.IndexOf(handle);
            // Relies on Handels[i] belonging to Points[i]. The list is edited in place, so
            // listeners learn of it only through the call below.
            this.Points[index] = new Point(handle.X, handle.Y);

            this.InvokePropertyChanged("Points");
        }

        /// <summary>
        /// Move polyline horizontal.
        /// </summary>
        /// <param name="delta">Move delta.</param>
        /// <returns>Ok/Not Ok.</returns>
        protected override bool MoveHorizontal(double delta)
        {
            // Checks the extremes after the shift, so the whole line moves or none of it does. For
            // example, X values from 10 to 50 with delta -15 give xMin -5, so the move is refused.
            double xMax = this.Points.Select(p => p.X).Max() + delta;
            double xMin = this.Points.Select(p => p.X).Min() + delta;

            if (xMin >= 0 && xMax <= LocationLimits.Width)
            {
                // A new list is assigned rather than editing the old one, so the dependency
                // property receives a different value.
                List<Point> newPoints = this.Points.Select(t => new Point(t.X + delta, t.Y)).ToList();
                this.UpdatePoints(newPoints);

                return true;
            }

            // False means nothing moved and Points is unchanged.
            return false;
        }

        private void UpdatePoints(List<Point> newPoints)
        {
            this.Points = newPoints;
            this.InvokePropertyChanged("Points");
        }

        private void UpdateHandels()
        {
            // Copies each point onto the handle at the same index. Handels must have at least as
            // many entries as Points.
            for (int i = 0; i < Points.Count; i++)
            {
                Handels[i].X = Points[i].X;
                Handels[i].Y = Points[i].Y;
            }
        }

        /// <summary>
        /// Move polyline vertical.
        /// </summary>
        /// <param name="delta">Move delta.</param>
        /// <returns>Ok/Not Ok.</returns>
        protected override bool MoveVertical(double delta)
        {
            // Same rule as MoveHorizontal, checked against LocationLimits.Height.
            double yMax = this.Points.Select(p => p.Y).Max() + delta;
            double yMin = this.Points.Select(p => p.Y).Min() + delta;

            if (yMin >= 0 && yMax <= LocationLimits.Height)
            {
                List<Point> newPoints = this.Points.Select(t => new Point(t.X, t.Y + delta)).ToList();
                this.UpdatePoints(newPoints);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Implements INotifyPropertyChanged interface.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends IPC event.
        /// </summary>
        /// <param name="propertyname">Name of the changed property.</param>
        private void InvokePropertyChanged(String propertyname)
        {
            // The local copy keeps a listener that unsubscribes after the null check from causing
            // a null call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyname));
            }
        }
    }
}
