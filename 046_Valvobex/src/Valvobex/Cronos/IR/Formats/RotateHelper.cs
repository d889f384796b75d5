namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos.IR;
    using System.Drawing;
    using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

    public class RotateHelper
    {
        public RotateHelper() { }

        /// <summary>
        /// Maps a rectangle back through mirroring and then rotation. For each step a corner is
        /// chosen so that the mapped corner becomes the new top-left. Width and height swap for 90
        /// and 270 degree turns.
        /// </summary>
        public static Rectangle RotateBack(Rectangle rect, Size imageSize, RotateFlipType? rotate, MirrorMode flip)
        {            
            Rectangle rectangle = rect;            

            if (flip != MirrorMode.NoMirror)
            {
                if ((flip & MirrorMode.VerticalMirror) != MirrorMode.NoMirror)
                {                    
                    // After a vertical flip the bottom-left corner is mapped back, then used as
                    // the new top-left.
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
        /// Maps a pixel back through mirroring and then rotation, using inclusive indices
        /// 0..size-1. For example, with width 100 a horizontal mirror turns x=0 into x=99.
        /// </summary>
        public static Point RotateBack(Point pt, Size imageSize, RotateFlipType? rotate, MirrorMode flip)
        {            
            Point point = pt;

            if (flip != MirrorMode.NoMirror)
            {
                if ((flip & MirrorMode.VerticalMirror) != MirrorMode.NoMirror)
                {
                    int num = -1 - point.Y;
                    point.Y = imageSize.Height + num;
                }

                if ((flip & MirrorMode.HorizontalMirror) != MirrorMode.NoMirror)
                {
                    int num2 = -1 - point.X;
                    point.X = imageSize.Width + num2;
                }
            }

            if (rotate.HasValue)
            {
                // Undoes a 90 degree turn. x' = y and y' = Width-1-x, where imageSize is taken as
                // the size before rotation.
                if (rotate.Value == RotateFlipType.Rotate90FlipNone)
                {
                    Point point2 = point;
                    point.X = point2.Y;
                    int num3 = -1 - point2.X;                                        
                    point.Y = imageSize.Width + num3;
                }
                else if (rotate.Value == RotateFlipType.Rotate180FlipNone)
                {
                    int num5 = -1 - point.X;
                    point.X = imageSize.Width + num5;
                    int num6 = -1 - point.Y;
                    point.Y = imageSize.Height + num6;                    
                }
                else if (rotate.Value == RotateFlipType.Rotate270FlipNone)
                {
                    // Undoes a 270 degree turn. x' = Height-1-y and y' = x.
                    Point point3 = point;
                    int num7 = -1 - point3.Y;                    
                    point.X = imageSize.Height + num7;                    
                    point.Y = point3.X;
                }
            }
            return point;
        }
    }
}
