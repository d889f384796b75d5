/*
 * Lets the user move and resize a rectangular region over an image whose size is ImageSize, and
 * publishes the result in RoiX, RoiY, RoiWidth and RoiHeight. OnApplyTemplate finds the canvas,
 * the rectangle and four corner handle parts by their PART_ names. It routes all their MouseDown
 * events to Rectangle_MouseDown, which snapshots the press point, the rectangle's Canvas position
 * and size, and the pressed element. While the left button is held, Canvas_MouseMove derives a new
 * position and size from the offset since that press. It keeps corner resizes at the image's
 * aspect ratio through XRatio and YRatio, shrinks the result to fit the image and clamps it
 * inside. A press must come before any move, since moves work only from the snapshot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    public class CroppingControl : Control
    {
        /// <summary>
        /// Size of the image being cropped; its change callback recomputes XRatio and YRatio, so
        /// until it is first changed both ratios stay 0.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize",
                                        typeof (Size),
                                        typeof (CroppingControl),
                                        new PropertyMetadata(new Size(0, 0), ImageSizeChanged));

        /// <summary>
        /// Defaults to 1.0; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale",
                                        typeof (double),
                                        typeof (CroppingControl),
                                        new UIPropertyMetadata(1.0));

        /// <summary>
        /// Left edge of the region in the same units as ImageSize, against which Canvas_MouseMove
        /// clamps it; defaults to 5.
        /// </summary>
        public static readonly DependencyProperty RoiXProperty =
            DependencyProperty.Register("RoiX",
                                        typeof (double),
                                        typeof (CroppingControl),
                                        new UIPropertyMetadata(5.0));

        public static readonly DependencyProperty RoiYProperty =
            DependencyProperty.Register("RoiY",
                                        typeof (double),
                                        typeof (CroppingControl),
                                        new UIPropertyMetadata(5.0));

        /// <summary>
        /// Region size, written together with the position only when both sides reach MinWidth and
        /// MinHeight; defaults to 50 by 50.
        /// </summary>
        public static readonly DependencyProperty RoiWidthProperty =
            DependencyProperty.Register("RoiWidth",
                                        typeof (double),
                                        typeof (CroppingControl),
                                        new UIPropertyMetadata(50.0));

        public static readonly DependencyProperty RoiHeightProperty =
            DependencyProperty.Register("RoiHeight",
                                        typeof (double),
                                        typeof (CroppingControl),
                                        new UIPropertyMetadata(50.0));

        /// <summary>
        /// Element that received the last press; Canvas_MouseMove compares it by reference with
        /// each part field to choose the drag mode, and the canvas itself matches none of them.
        /// </summary>
        private UIElement _activePart;
        private UIElement _bottomLeftResize;
        private UIElement _bottomRightResize;
        private Canvas _canvas;
        /// <summary>
        /// _oldPosition and _oldSize hold the rectangle's Canvas.Left/Top and Width/Height at the
        /// press, and each move is computed from this snapshot plus the offset from _startPosition
        /// rather than step by step.
        /// </summary>
        private Point _oldPosition;
        private Size _oldSize;
        private FrameworkElement _rectangle;
        private Point _startPosition;
        private UIElement _topLeftResize;
        private UIElement _topRightResize;

        static CroppingControl()
        {
            // Makes the control take its template from the style keyed by its own type, which is
            // where the PART_ elements looked up in OnApplyTemplate come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (CroppingControl),
                                                     new FrameworkPropertyMetadata(typeof (CroppingControl)));
        }

        public CroppingControl()
        {
            IsVisibleChanged += OnIsVisibileChanged;
        }

        public Size ImageSize
        {
            get { return (Size) GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        /// <summary>
        /// Image width/height and height/width, e.g. 800x600 gives 1.333 and 0.75; corner drags
        /// multiply the driven side by these to get the other side.
        /// </summary>
        private double XRatio { get; set; }
        private double YRatio { get; set; }

        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public double RoiX
        {
            get { return (double) GetValue(RoiXProperty); }
            set { SetValue(RoiXProperty, value); }
        }

        public double RoiY
        {
            get { return (double) GetValue(RoiYProperty); }
            set { SetValue(RoiYProperty, value); }
        }

        public double RoiWidth
        {
            get { return (double) GetValue(RoiWidthProperty); }
            set { SetValue(RoiWidthProperty, value); }
        }

        public double RoiHeight
        {
            get { return (double) GetValue(RoiHeightProperty); }
            set { SetValue(RoiHeightProperty, value); }
        }

        /// <summary>
        /// On becoming visible the control makes itself focusable and takes keyboard focus; hiding
        /// leaves focus alone.
        /// </summary>
        private void OnIsVisibileChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool) e.NewValue)
            {
                return;
            }
            Focusable = true;
            Keyboard.Focus(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each part is optional, and a missing one stays null and is never the sender of a
            // press; all parts, canvas included, share one MouseDown handler, so the sender alone
            // tells moves which part is being dragged.
            _canvas = GetTemplateChild("PART_Canvas") as Canvas;
            if (_canvas != null)
            {
                _canvas.MouseDown += Rectangle_MouseDown;
                _canvas.MouseMove += Canvas_MouseMove;
            }

            _rectangle = GetTemplateChild("PART_Rectangle") as FrameworkElement;
            if (_rectangle != null)
            {
                _rectangle.MouseDown += Rectangle_MouseDown;
            }

            _topLeftResize = GetTemplateChild("PART_TopLeftResize") as UIElement;
            if (_topLeftResize != null)
            {
                _topLeftResize.MouseDown += Rectangle_MouseDown;
            }

            _bottomRightResize = GetTemplateChild("PART_BottomRightResize") as UIElement;
            if (_bottomRightResize != null)
            {
                _bottomRightResize.MouseDown += Rectangle_MouseDown;
            }

            _topRightResize = GetTemplateChild("PART_TopRightResize") as UIElement;
            if (_topRightResize != null)
            {
                _topRightResize.MouseDown += Rectangle_MouseDown;
            }

            _bottomLeftResize = GetTemplateChild("PART_BottomLeftResize") as UIElement;
            if (_bottomLeftResize != null)
            {
                _bottomLeftResize.MouseDown += Rectangle_MouseDown;
            }

            // These also serve as the smallest region size that Canvas_MouseMove will accept.
            MinWidth = 40;
            MinHeight = 40;
        }

        private static void ImageSizeChanged(DependencyObject dependencyObject,
                                             DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var croppingControl = dependencyObject as CroppingControl;
            if (croppingControl == null)
            {
                return;
            }
            croppingControl.OnImageSizeChanged();
        }

        private void OnImageSizeChanged()
        {
            // A zero height or width gives infinite or NaN ratios here.
            XRatio = ImageSize.Width/ImageSize.Height;
            YRatio = ImageSize.Height/ImageSize.Width;
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Without the left button held, moves do nothing, so hovering never changes the
            // region.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point mousePosition = e.GetPosition(_canvas);
                double xChange = mousePosition.X - _startPosition.X;
                double yChange = mousePosition.Y - _startPosition.Y;
                // The defaults are the snapshot, so a press on the bare canvas, which matches no
                // branch below, re-applies the old position and size.
                Point newPosition = _oldPosition;
                Size newSize = _oldSize;
                // A drag that takes a width or height below zero makes the Size constructor throw
                // ArgumentException, and the catch ignores that move, leaving the region
                // unchanged.
                try
                {
                    double newHeight = 0.0;
                    double newWidth = 0.0;
                    double newXDiff = 0.0;
                    double newYDiff = 0.0;
                    double xDiff = xChange;
                    double yDiff = yChange;
                    // Top-left handle: by default the vertical drag drives the height and the
                    // width follows at the aspect ratio, while a mostly horizontal drag drives the
                    // width instead; the origin shifts by matching amounts, so the bottom-right
                    // corner holds when the old rectangle already had the image's ratio. E.g.
                    // 800x600 image, old 400x300 at (100,100), drag (-10,-30): height 330, width
                    // 440, origin (60,70), right edge still 500.
                    if (_activePart == _topLeftResize)
                    {
                        newHeight = (_oldSize.Height - yChange);
                        newWidth = (newHeight*XRatio);
                        xDiff = yChange*XRatio;
                        yDiff = yChange;
                        if (Math.Abs(xChange) > Math.Abs(yChange))
                        {
                            newWidth = (_oldSize.Width - xChange);
                            newHeight = newWidth*YRatio;
                            yDiff = xChange*YRatio;
                            xDiff = xChange;
                        }
                        newXDiff = (_oldPosition.X + xDiff);
                        newYDiff = (_oldPosition.Y + yDiff);

                        newSize = new Size(newWidth, newHeight);
                        newPosition = new Point(newXDiff, newYDiff);
                    }
                    // Bottom-right handle: the origin stays put and only the size changes, driven
                    // by whichever axis moved more; e.g. drag (+60,+10) on 400x300 with an 800x600
                    // image gives width 460 and height 345.
                    if (_activePart == _bottomRightResize)
                    {
                        newHeight = (_oldSize.Height + yChange);
                        newWidth = (newHeight*XRatio);

                        if (Math.Abs(xChange) > Math.Abs(yChange))
                        {
                            newWidth = (_oldSize.Width + xChange);
                            newHeight = newWidth*YRatio;
                        }

                        newSize = new Size(newWidth, newHeight);
                    }

                    // Top-right handle: the left edge stays fixed; a vertical drag moves the top
                    // with the mouse, while a mostly horizontal drag widens the rectangle and
                    // raises the top by xChange*YRatio so the bottom edge holds.
                    if (_activePart == _topRightResize)
                    {
                        newHeight = (_oldSize.Height - yChange);
                        newWidth = (newHeight*XRatio);
                        xDiff = yChange*XRatio;
                        yDiff = -yChange;
                        if (Math.Abs(xChange) > Math.Abs(yChange))
                        {
                            newWidth = (_oldSize.Width + xChange);
                            newHeight = newWidth*YRatio;
                            yDiff = xChange*YRatio;
                            xDiff = xChange;
                        }
                        newXDiff = _oldPosition.X;
                        newYDiff = (_oldPosition.Y - yDiff);

                        newSize = new Size(newWidth, newHeight);
                        newPosition = new Point(newXDiff, newYDiff);
                    }

                    // Bottom-left handle: the top edge stays fixed; a vertical drag grows the
                    // height and moves the left edge out by yChange*XRatio so the right edge
                    // holds, while a mostly horizontal drag moves the left edge with the mouse.
                    if (_activePart == _bottomLeftResize)
                    {
                        newHeight = (_oldSize.Height + yChange);
                        newWidth = (newHeight*XRatio);

                        xDiff = yChange*XRatio;
                        yDiff = yChange;
                        if (Math.Abs(xChange) > Math.Abs(yChange))
                        {
                            newWidth = (_oldSize.Width - xChange);
                            newHeight = newWidth*YRatio;
                            yDiff = xChange*YRatio;
                            xDiff = -xChange;
                        }
                        newXDiff = (_oldPosition.X - xDiff);
                        newYDiff = (_oldPosition.Y);

                        newSize = new Size(newWidth, newHeight);
                        newPosition = new Point(newXDiff, newYDiff);
                    }

                    // Rectangle body: a plain move with the size unchanged.
                    if (_activePart == _rectangle)
                    {
                        newXDiff = (_oldPosition.X + xChange);
                        newYDiff = (_oldPosition.Y + yChange);

                        newPosition = new Point(newXDiff, newYDiff);
                    }

                    // Shrinks the size uniformly, never enlarges it, so it fits the image at the
                    // same ratio: a 1000x750 result on an 800x600 image gives fit 0.8 and 800x600.
                    // The position is not rescaled here; the clamping below handles overflow.
                    double fit = Math.Min(1.0, Math.Min(ImageSize.Width/newSize.Width,
                                                        ImageSize.Height/newSize.Height));
                    newSize = new Size(newSize.Width*fit, newSize.Height*fit);

                    // A result below the minimum is dropped rather than clamped, so the region
                    // keeps its last accepted value.
                    if (newSize.Width >= MinWidth && newSize.Height >= MinHeight)
                    {
                        // If the rectangle would pass the right edge, it is pinned flush to that
                        // edge. Otherwise its left edge is clamped at 0. The size has already been
                        // fitted to the image, so RoiX does not become negative.
                        if (newSize.Width + newPosition.X <= ImageSize.Width)
                        {
                            RoiX = Math.Max(newPosition.X, 0);
                        }
                        else
                        {
                            RoiX = ImageSize.Width - newSize.Width;
                        }

                        // Same rule vertically: with a 600-high image, a 300-high rectangle at Y
                        // 350 would end at 650, so RoiY becomes 300.
                        if (newSize.Height + newPosition.Y <= ImageSize.Height)
                        {
                            RoiY = Math.Max(newPosition.Y, 0);
                        }
                        else
                        {
                            RoiY = ImageSize.Height - newSize.Height;
                        }

                        RoiWidth = newSize.Width;
                        RoiHeight = newSize.Height;
                    }
                }
                catch (System.ArgumentException)
                {
                    // do nothing...
                }
            }
        }

        /// <summary>
        /// Snapshots the state that later moves are measured from, reading the rectangle's attached
        /// Canvas.Left/Top and its Width/Height, and records the pressed element as the active
        /// part.
        /// </summary>
        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _startPosition = e.GetPosition(_canvas);
            _oldPosition = new Point(Canvas.GetLeft(_rectangle), Canvas.GetTop(_rectangle));
            _oldSize = new Size(_rectangle.Width, _rectangle.Height);
            _activePart = sender as UIElement;
            // A press on a handle or on the rectangle is marked handled, so that if these sit
            // inside the canvas the bubbling event does not also reach the canvas handler and
            // reset the active part to the canvas.
            if (!(_activePart is Canvas))
            {
                e.Handled = true;
            }
        }
    }
}
