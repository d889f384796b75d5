/*
 * Keeps an ellipse centred while it is resized. Each edge setter inherited from the rectangle is
 * replaced by one that moves the opposite edge the same distance the other way, so the size
 * changes by twice the delta. Every setter checks the new size against the minimum, the origin
 * against zero and the far edge against LocationLimits, and changes nothing unless all of these
 * checks pass.
 */
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class ViewerEllipse : ViewerRectangle
    {
        public ViewerEllipse()
        {
            DefaultStyleKey = typeof( ViewerEllipse );
        }


        /// <summary>
        /// Example: Left 50, Width 100 and deltaH 10 give Left 60 and Width 80, so the right edge
        /// goes from 150 to 140 and the centre stays at 100.
        /// </summary>
        protected override bool SetLeft( double deltaH )
        {
            var nwidth = Width - 2 * deltaH;
            var nleft = Left + deltaH;
            bool inbound = ( nleft + nwidth <= LocationLimits.Width );

            if ( nwidth >= MinWidth && nleft>=0 &&inbound )
            {
                Width = nwidth;
                Left = nleft;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: deltaH 10 on Left 50, Width 100 gives Left 40 and Width 120, so the centre
        /// stays at 100.
        /// </summary>
        protected override bool SetRight( double deltaH )
        {
            var nwidth = Width + 2 * deltaH;
            var nright = Left + nwidth;
            var nleft = Left - deltaH;

            if ( nwidth >= MinWidth && nright <= LocationLimits.Width && nleft >= 0 )
            {
                Width = nwidth;
                Left = nleft;
                return true;
            }

            return false;
        }

        protected override bool SetTop( double deltaV )
        {
            var nheight = Height - 2 * deltaV;
            var ntop = Top + deltaV;
            bool inbound = ( ntop + nheight <= LocationLimits.Height );
            if ( nheight >= MinHeight && nheight <= this.MaxHeight && ntop >= 0 && inbound )
            {
                Top = ntop;
                Height = nheight;
                return true;
            }

            return false;
        }

        protected override bool SetBottom( double deltaV )
        {
            var nheight = Height + 2 * deltaV;
            var nbottom = Top + nheight;
            var ntop = Top - deltaV;
            if ( nheight >= MinHeight && nheight <= this.MaxHeight && nbottom <= LocationLimits.Height && ntop >= 0 )
            {

                Height = nheight;
                Top = ntop;
                return true;
            }

            return false;
        }
    }
}
