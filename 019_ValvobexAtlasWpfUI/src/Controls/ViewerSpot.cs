/*
 * A viewer shape that is placed by its centre point but hit-tested at its Left/Top point. It moves
 * one axis at a time, and a move succeeds only while the new coordinate stays within zero and
 * LocationLimits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class ViewerSpot : ViewerShape
    {
        public ViewerSpot()
        {
            DefaultStyleKey = typeof(ViewerSpot);
        }

        /// <summary>
        /// position so that the spot is centered on given coordinates because width and height are not yet known
        /// </summary>
        internal override void SetPosition(double left, double top)
        {
            // Width and Height are NaN until set explicitly, so MinWidth and MinHeight stand in
            // for them. For example, with Width 9 and left 100, Floor(4.5) is 4 and the spot's
            // Left becomes 96.
            double Width  = double.IsNaN(base.Width)?MinWidth:base.Width;
            double Height = double.IsNaN(base.Height)?MinHeight:base.Height;

            double centeredLeft = left - Math.Floor(Width * 0.5);
            double centeredTop = top - Math.Floor(Height * 0.5);
            base.SetPosition(centeredLeft, centeredTop);
        }

        #region HitTest
        public override bool IntersectsWith(Rect rectangle)
        {
            // Only the single point at Left/Top is tested, so a rectangle that overlaps the spot's
            // body but not that point does not count.
            return rectangle.Contains(new Point(this.Left, Top));
        }
        #endregion

        #region Move
        protected override bool MoveHorizontal(double delta)
        {
            double newLeft = this.Left + delta;
            // The new Left must lie in 0..LocationLimits.Width, both ends included; otherwise Left
            // is left unchanged and false reports the rejected move.
            if (newLeft >= 0)
                if (newLeft <= LocationLimits.Width)
                {
                    this.Left = newLeft;
                    return true;
                }
            return false;
        }

        protected override bool MoveVertical(double delta)
        {
            double newTop = this.Top + delta;
            // The vertical move follows the same rule against 0..LocationLimits.Height.
            if (newTop >= 0)
                if (newTop <= LocationLimits.Height)
                {
                    this.Top = newTop;
                    return true;
                }
            return false;
        }
        #endregion
    }
}
