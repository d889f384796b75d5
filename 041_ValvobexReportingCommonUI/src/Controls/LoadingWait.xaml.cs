/*
 * Shows a spinning busy indicator. When the control loads, nine ellipses are placed around a
 * circle. While the control is visible, a 75 ms dispatcher timer turns a rotation transform by 36
 * degrees per tick and can force the application-wide wait cursor. Visibility changes call Start
 * and Stop, and Unloaded also calls Stop, so the timer and the cursor override are released when
 * the control leaves the tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valvobex.Reporting.Common.UI.Controls
{
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for LoadingWait.xaml
    /// </summary>
    public partial class LoadingWait
    {
        /// <summary>
        /// The timer is bound to this control's Dispatcher, so Tick runs on the UI thread and can
        /// set SpinnerRotate directly.
        /// </summary>
        private readonly DispatcherTimer animationTimer;

        /// <summary>
        /// When true, Start and Stop set and clear Mouse.OverrideCursor, which affects the whole
        /// application, not just this control.
        /// </summary>
        private bool _forceWaitCursor = true;
        public bool ForceWaitCursor
        {
            get { return _forceWaitCursor; }
            set { _forceWaitCursor = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary> 
        public LoadingWait()
        {
            this.InitializeComponent();
            this.animationTimer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            this.animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 75);
        }

        private void Start()
        {
            if (this._forceWaitCursor) { Mouse.OverrideCursor = Cursors.Wait; }

            // Tick is attached here and detached in Stop, so a stopped spinner holds no handler on
            // the timer.
            this.animationTimer.Tick += this.HandleAnimationTick;
            this.animationTimer.Start();
        }

        private void Stop()
        {
            this.animationTimer.Stop();
            if (this._forceWaitCursor) { Mouse.OverrideCursor = null; }
            this.animationTimer.Tick -= this.HandleAnimationTick;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // Ten ticks of 36 degrees make one turn, about 0.75 s at 75 ms per tick. The modulo
            // keeps Angle within 0 to 324.
            this.SpinnerRotate.Angle = (this.SpinnerRotate.Angle + 36) % 360;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            const double Offset = Math.PI;
            // Step is a tenth of a circle (36 degrees), matching the per-tick rotation. Only
            // positions 1 to 9 are filled, so one slot stays empty. Position 0 would give angle π,
            // which is Left 50 and Top 0, the top centre. Position 5 gives angle 2π, which is Left
            // 50 and Top 100.
            const double Step = Math.PI * 2 / 10.0;

            this.SetPosition(this.C0, Offset, 1.0, Step);
            this.SetPosition(this.C1, Offset, 2.0, Step);
            this.SetPosition(this.C2, Offset, 3.0, Step);
            this.SetPosition(this.C3, Offset, 4.0, Step);
            this.SetPosition(this.C4, Offset, 5.0, Step);
            this.SetPosition(this.C5, Offset, 6.0, Step);
            this.SetPosition(this.C6, Offset, 7.0, Step);
            this.SetPosition(this.C7, Offset, 8.0, Step);
            this.SetPosition(this.C8, Offset, 9.0, Step);
        }

        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double offset, double posOffSet, double step)
        {
            // Places the ellipse's left and top edges on a circle of radius 50 centred at (50,
            // 50). Sin drives the horizontal position and cos drives the vertical one.
            ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(offset + (posOffSet * step)) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(offset + (posOffSet * (step)) * 1) * 50);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            this.Stop();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue carries the new IsVisible value, so showing the control starts the
            // animation and hiding it stops it.
            var isVisible = (bool)e.NewValue;

            if (isVisible)
                this.Start();
            else
                this.Stop();
        }
    }
}
