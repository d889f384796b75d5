using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// An animated indicator that informs your users that an ongoing task is in progress, without offering specific information on how much time it will take to complete.
    /// </summary>
    public class AtlasCircleProgressIndicator : Control
    {
        /// <summary>
        /// The storyboard that is used to animate the progress circle.
        /// </summary>
        private Storyboard _rotationAnimation;

        /// <summary>
        /// A timer that is used to delay the activation of the progress indicator.
        /// </summary>
        private readonly DispatcherTimer _delayTimer = new DispatcherTimer();

        /// <summary>
        /// Gets or sets the length of the progress indicator.
        /// </summary>
        public static readonly DependencyProperty LineLengthProperty = DependencyProperty.Register("LineLength", typeof(int),
                                    typeof(AtlasCircleProgressIndicator), new UIPropertyMetadata(15));

        /// <summary>
        /// Gets or sets the thickness of each lines that make up the progress
        /// indicator circle.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(int),
                                    typeof(AtlasCircleProgressIndicator), new PropertyMetadata(2));

        /// <summary>
        /// Sets or gets the amount of time, in milliseconds, that the
        /// indicator should wait before showing itself after it
        /// becomes visible.
        /// </summary>
        public static readonly DependencyProperty DelayProperty = DependencyProperty.Register("Delay", typeof(int),
                                    typeof(AtlasCircleProgressIndicator), new UIPropertyMetadata(200, DelayChanged));

        /// <summary>
        /// Static constructor.
        /// </summary>
        static AtlasCircleProgressIndicator()
        {
            // Points the default style key at this type so the theme supplies the template holding
            // RootBorder and its storyboard.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasCircleProgressIndicator),
                new FrameworkPropertyMetadata(typeof(AtlasCircleProgressIndicator)));
        }

        /// <summary>
        /// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate.
        /// </summary>
        /// <remarks>This function sets up the circle indicator.</remarks>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // The template must provide a Border named RootBorder whose resources hold a
            // Storyboard keyed RotationAnimation; the tick and disable paths start and stop it.
            var rootBorder = GetTemplateChild("RootBorder") as Border;
            _rotationAnimation = rootBorder.Resources["RotationAnimation"] as Storyboard;
            // Delay is read as milliseconds, so the default 200 gives a 0.2 second interval.
            _delayTimer.Interval = new TimeSpan(0, 0, 0, 0, this.Delay);
            _delayTimer.Tick += _delayTimer_Tick;

            // From here on, enabling arms the delay timer and disabling hides the control at once.
            this.IsEnabledChanged += this.CircleProgressIndicator_IsEnabledChanged;

            // Set the current visibility and rotation animation.
            if (this.IsEnabled)
            {
                // Enabled at template time, the control shows and spins at once, skipping the
                // delay.
                this.Visibility = Visibility.Visible;
                _rotationAnimation.Begin();
            }
            else
            {
                // Collapsed takes no layout space; a later disable uses Hidden, which keeps the
                // space.
                this.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets the length of the progress indicator.
        /// </summary>
        public int LineLength
        {
            get
            {
                // Don't need to convert since we know there is a value.
                return (int)GetValue(LineLengthProperty);
            }
            set
            {
                SetValue(LineLengthProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the thickness of each lines that make up the progress
        /// indicator circle.
        /// </summary>
        public int StrokeThickness
        {
            get
            {
                return (int)GetValue(StrokeThicknessProperty);
            }
            set
            {
                SetValue(StrokeThicknessProperty, value);
            }
        }

        /// <summary>
        /// Sets or gets the amount of time, in milliseconds, that the
        /// indicator should wait before showing itself after it
        /// becomes visible.
        /// </summary>
        public int Delay
        {
            get
            {
                return (int)GetValue(DelayProperty);
            }
            set
            {
                SetValue(DelayProperty, value);
            }
        }

        /// <summary>
        /// Callback for when controls delay property is changed.
        /// </summary>
        /// <param name="d">The control dependecy object.</param>
        /// <param name="e">Event args.</param>
        private static void DelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (AtlasCircleProgressIndicator)d;
            // Keeps the timer interval in step with Delay when the value changes after the
            // template is applied.
            control._delayTimer.Interval = new TimeSpan(0, 0, 0, 0, control.Delay);
        }

        /// <summary>
        /// Shows the control and starts the spin once the delay has passed after enabling.
        /// </summary>
        private void _delayTimer_Tick(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Visible;
            _rotationAnimation.Begin();
            // Stopping the timer makes the delay one-shot; otherwise it would tick every Delay
            // milliseconds and restart the storyboard.
            _delayTimer.Stop();
        }

        /// <summary>
        /// Updates the animation and visibility of the control when whenever "IsEnabled"
        /// has a new value.
        /// </summary>
        private void CircleProgressIndicator_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Enabling only arms the timer; the control stays as it is until the first tick, Delay
            // milliseconds later.
            if (this.IsEnabled)
            {
                // Do a one time check to see if the timer has started,
                // running the storyboard many times doesn't have
                // an effect on performance, but it's just better to
                // start and stop it when it really needs to.
                if (!_delayTimer.IsEnabled)
                {
                    _delayTimer.Start();
                }
            }
            else
            {
                // Stopping the timer first means a disable inside the delay window keeps the
                // control from ever appearing.
                _delayTimer.Stop();
                this.Visibility = Visibility.Hidden;
                _rotationAnimation.Stop();
            }
        }
    }
}
