/*
 * Converts positions between an image's original pixel grid and its displayed view, which is the
 * original turned by 90, 180 or 270 degrees and then mirrored. The forward methods rotate first
 * and mirror second, and the Origin methods undo these steps in reverse order. Each inverse point
 * formula exactly reverses its forward counterpart. Rotation formulas take the image's Right and
 * Bottom as its width and height. Mirroring works in the rotated view, whose size is swapped for
 * 90 and 270. The rectangle methods map one chosen corner and rebuild the rectangle from it and a
 * size that may be swapped.
 */
using System;
using System.Drawing;
using Valvobex.Cronos.IR;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    /// <summary>
    /// Maps measurement points and rectangles between an image and its rotated and mirrored view,
    /// for a measurement's rotation, mirror mode and image rectangle. 006's Measurement hands its
    /// positions to it.
    /// </summary>
    internal static class RotateFlipMapping
    {
        /// <summary>
        /// A null rotation leaves the point unchanged; the mirror mode is not read here.
        /// </summary>
        public static Point GetRotatePosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Point ptOrigin)
        {
            
            if (rotateType == null)
            {
                return ptOrigin;
            }

            switch (rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        // Maps an original point into the view rotated 90 degrees: new X is the
                        // mirrored row, new Y is the old column. Example: height 240 (Bottom 240),
                        // point (10,5) becomes (234,10). Assumes imageRect starts at 0,0, since
                        // Bottom and Right are used as sizes.
                        ptOrigin = new Point(Math.Abs(imageRect.Bottom - 1 - ptY), ptX);
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        // Rotate180 reflects both axes: in a 320x240 image, (10,5) becomes
                        // (309,234).
                        ptOrigin = new Point(Math.Abs(imageRect.Right - 1 - ptOrigin.X), Math.Abs(imageRect.Bottom - 1 - ptOrigin.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        // Rotate270 makes the new X the old row and the new Y the mirrored column:
                        // with width 320, (10,5) becomes (5,309).
                        ptOrigin = new Point(ptY, Math.Abs(imageRect.Right - 1 - ptX));
                    }
                    break;
                // Any value other than the three rotations throws, so a caller that wants no
                // rotation passes null.
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptOrigin;
        }

        /// <summary>
        /// Mirrors in the rotated view's frame, driven only by flipType; imageFlip is not read, and
        /// MirrorMode.None returns the point unchanged.
        /// </summary>
        public static Point GetMirrorPosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Point ptOrigin, MirrorMode flipType)
        {
            Size sizeOfOriginalImage = imageRect.Size; 
            // For 90 and 270 the view is the image on its side, so its width is the image height:
            // a 320x240 image gives a 240x320 view.
            if(rotateType != null && rotateType.Value != RotateFlipType.Rotate180)
            {
                sizeOfOriginalImage.Width = imageRect.Height; sizeOfOriginalImage.Height = imageRect.Width;
            }

            // Horizontal mirrors rows (Y) and Vertical mirrors columns (X); with both flags set
            // the two steps add up to a point reflection. In a 240x320 view, Horizontal turns
            // (5,10) into (5,309).
            if ((flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                ptOrigin = new Point(ptOrigin.X, Math.Abs(sizeOfOriginalImage.Height - 1 - ptOrigin.Y));
            }

            if ((flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                ptOrigin = new Point(Math.Abs(sizeOfOriginalImage.Width - 1 - ptOrigin.X), ptOrigin.Y);
            }

            return ptOrigin;
        }

        /// <summary>
        /// Undoes GetRotatePosition: for Rotate90 in a 240-high image, (234,10) goes back to
        /// (10,5); for Rotate270 in a 320-wide image, (5,309) goes back to (10,5).
        /// </summary>
        public static Point GetOriginRotatePosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Point ptPos)
        {
            if (rotateType == null)
            {
                return ptPos;
            }

            switch (rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        ptPos = new Point(ptY, Math.Abs(imageRect.Bottom - 1 - ptX));
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        ptPos = new Point(Math.Abs(imageRect.Right - 1 - ptPos.X), Math.Abs(imageRect.Bottom - 1 - ptPos.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        ptPos = new Point(Math.Abs(imageRect.Right - 1 - ptY), ptX);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptPos;
        }

        public static Point GetOriginMirrorPosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Point ptPos, MirrorMode flipType)
        {
            // Tests imageFlip rather than the flipType argument, so a call with an explicit mode
            // still does nothing when no mirroring is configured.
            if (imageFlip == MirrorMode.None)
            {
                return ptPos;
            }

            // Uses the same swapped view size as GetMirrorPosition; a mirror is its own inverse,
            // so the steps below match it.
            Size sizeOfOriginalImage = new Size(imageRect.Width, imageRect.Height);
            if (rotateType != null && rotateType.Value != RotateFlipType.Rotate180)
            {
                sizeOfOriginalImage = new Size(imageRect.Height, imageRect.Width);
            }

            if ((flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                ptPos = new Point(ptPos.X, Math.Abs(sizeOfOriginalImage.Height - 1 - ptPos.Y));
            }

            if ((flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                ptPos = new Point(Math.Abs(sizeOfOriginalImage.Width - 1 - ptPos.X), ptPos.Y);
            }
            return ptPos;
        }

        /// <summary>
        /// Rectangles are end-exclusive, so Right - 1 and Bottom - 1 name the last column and row
        /// of pixels.
        /// </summary>
        public static Rectangle GetRotatePosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Rectangle rectOrigin)
        {
            if (!rotateType.HasValue && (imageFlip == MirrorMode.None))
            {
                return rectOrigin;
            }

            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = rectOrigin.Location;
            Rectangle rectNew = rectOrigin;

            if (rotateType.HasValue)
            {
                switch (rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            // The original bottom-left pixel becomes the view's top-left, and
                            // width and height swap. For image 320x240 and rect (10,5,20,30),
                            // corner (10,34) maps to (205,10), which gives (205,10,30,20).
                            newPos = GetRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            // The bottom-right pixel becomes the top-left and the size stays; the
                            // same rect gives (290,205,20,30).
                            newPos = GetRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            // The top-right pixel becomes the top-left and the size swaps; the
                            // same rect gives (5,290,30,20).
                            newPos = GetRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
                rectNew = new Rectangle(newPos, newSize);
            }

            // Mirroring works on the already rotated rectangle: a horizontal flip turns its bottom
            // row into the top, and a vertical flip turns its right column into the left.
            if ((imageFlip & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                newPos = GetMirrorPosition(rotateType, imageFlip, imageRect, new Point(rectNew.Left, rectNew.Bottom - 1), MirrorMode.Horizontal);
                rectNew = new Rectangle(newPos, newSize);
            }

            if ((imageFlip & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                newPos = GetMirrorPosition(rotateType, imageFlip, imageRect, new Point(rectNew.Right - 1, rectNew.Top), MirrorMode.Vertical);
                rectNew = new Rectangle(newPos, newSize);
            }

            return rectNew;
        }

        /// <summary>
        /// Undoes the rectangle GetRotatePosition by removing the mirrors first and then the
        /// rotation.
        /// </summary>
        public static Rectangle GetOriginPosition(RotateFlipType? rotateType, MirrorMode imageFlip, Rectangle imageRect, Rectangle rectPos)
        {
            if (!rotateType.HasValue && (imageFlip == MirrorMode.None))
            {
                return rectPos;
            }

            Rectangle rectOrigin = rectPos;
            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = new Point();

            if ((imageFlip & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                newPos = GetOriginMirrorPosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Left, rectOrigin.Bottom - 1), MirrorMode.Horizontal);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }

            if ((imageFlip & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                newPos = GetOriginMirrorPosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Right - 1, rectOrigin.Top), MirrorMode.Vertical);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }
            
            if (rotateType.HasValue)
            {
                switch (rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            // Under Rotate90 the view's top-right pixel came from the original
                            // top-left: (205,10,30,20) picks (234,10), which maps back to (10,5),
                            // and the size swaps back to 20x30.
                            newPos = GetOriginRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            newPos = GetOriginRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            // Under Rotate270 the view's bottom-left pixel is the original
                            // top-left: (5,290,30,20) picks (5,309), which maps back to (10,5).
                            newPos = GetOriginRotatePosition(rotateType, imageFlip, imageRect, new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
            }

            // Without rotation, newPos holds the last mirror result and newSize is still the
            // unchanged size.
            rectOrigin.Location = newPos;
            rectOrigin.Size = newSize;

            return rectOrigin;
        }
    }
}
