/*
 * Maps points and rectangles through a mirror and then a quarter-turn rotation, using pixel-index
 * formulas of the form size − 1 − coordinate. The rectangle overload picks, for each step, the
 * corner that lands at the new top-left. It maps that corner with the point overload applying just
 * that one step, then rebuilds the rectangle, swapping width and height for 90 and 270 turns. A
 * null rotation or NoMirror skips that step, and rotation values other than the three listed leave
 * coordinates unrotated.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.IR;
    using System.Drawing;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    public class RotateHelper
    {
        public RotateHelper() { }

        /// <summary>
        /// Mirrors run before the rotation, and the same imageSize is used for every step. Example:
        /// width 640, height 480, rect (100,10,50,20) with Rotate90 and no mirror. The corner
        /// (150,10) maps to (10, 639−150 = 489), and the size becomes 20×50, giving (10,489,20,50).
        /// </summary>
        public static Rectangle RotateBack(Rectangle rect, Size imageSize, RotateFlipType? rotate, MirrorMode flip)
        {            
            Rectangle rectangle = rect;            

            if (flip != MirrorMode.NoMirror)
            {
                if ((flip & MirrorMode.VerticalMirror) != MirrorMode.NoMirror)
                {                    
                    // Bottom and Right are exclusive edges. With height 480, a rect at Y 10 with
                    // height 20 has Bottom 30, which maps to Y 479−30 = 449.
                    rectangle = new Rectangle(RotateBack(new Point(rectangle.Left, rectangle.Bottom), imageSize, null, MirrorMode.VerticalMirror), new Size(rectangle.Width, rectangle.Height));
                }

                if ((flip & MirrorMode.HorizontalMirror) != MirrorMode.NoMirror)
                {                    
                    rectangle = new Rectangle(RotateBack(new Point(rectangle.Right, rectangle.Top), imageSize, null, MirrorMode.HorizontalMirror), new Size(rectangle.Width, rectangle.Height));
                }
            }

            if (rotate.HasValue)
            {
                if (rotate.Value == RotateFlipType.Rotate90FlipNone)
                {                    
                    rectangle = new Rectangle(RotateBack(new Point(rectangle.Right, rectangle.Top), imageSize, rotate, MirrorMode.NoMirror), new Size(rectangle.Height, rectangle.Width));
                }
                else if (rotate.Value == RotateFlipType.Rotate180FlipNone)
                {                    
                    rectangle = new Rectangle(RotateBack(new Point(rectangle.Right, rectangle.Bottom), imageSize, rotate, MirrorMode.NoMirror), new Size(rectangle.Width, rectangle.Height));
                }
                else if (rotate.Value == RotateFlipType.Rotate270FlipNone)
                {
                    rectangle = new Rectangle(RotateBack(new Point(rectangle.Left, rectangle.Bottom), imageSize, rotate, MirrorMode.NoMirror), new Size(rectangle.Height, rectangle.Width));
                }
            }

            return rectangle;
        }

        /// <summary>
        /// Both mirror bits may be set; the vertical step then runs before the horizontal one.
        /// </summary>
        public static Point RotateBack(Point pt, Size imageSize, RotateFlipType? rotate, MirrorMode flip)
        {            
            Point point = pt;

            if (flip != MirrorMode.NoMirror)
            {
                if ((flip & MirrorMode.VerticalMirror) != MirrorMode.NoMirror)
                {
                    // Vertical mirror: y becomes H−1−y, so y 0 maps to 479 in a 480-high image.
                    int complementY = -1 - point.Y;
                    point.Y = imageSize.Height + complementY;
                }

                if ((flip & MirrorMode.HorizontalMirror) != MirrorMode.NoMirror)
                {
                    // Horizontal mirror: x becomes W−1−x.
                    int complementX = -1 - point.X;
                    point.X = imageSize.Width + complementX;
                }
            }

            if (rotate.HasValue)
            {
                if (rotate.Value == RotateFlipType.Rotate90FlipNone)
                {
                    // original keeps the pre-rotation values because point.X is overwritten before
                    // point.Y is computed. Rotate90 gives x = old y and y = W−1−old x, so (10,20)
                    // in a 640-wide image becomes (20,629). Results lie in a frame H wide and W
                    // tall.
                    Point original = point;
                    point.X = original.Y;
                    int complementX = -1 - original.X;                                        
                    point.Y = imageSize.Width + complementX;
                }
                else if (rotate.Value == RotateFlipType.Rotate180FlipNone)
                {
                    // Rotate180 reflects both axes, so (10,20) in 640×480 becomes (629,459).
                    int complementX = -1 - point.X;
                    point.X = imageSize.Width + complementX;
                    int complementY = -1 - point.Y;
                    point.Y = imageSize.Height + complementY;                    
                }
                else if (rotate.Value == RotateFlipType.Rotate270FlipNone)
                {
                    // Rotate270 gives x = H−1−old y and y = old x, so (10,20) in 640×480 becomes
                    // (459,10).
                    Point original = point;
                    int complementY = -1 - original.Y;                    
                    point.X = imageSize.Height + complementY;                    
                    point.Y = original.X;
                }
            }
            return point;
        }
    }
}
