using System;
using System.Collections;
using System.Drawing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    public abstract partial class Measurement
    {
        private double _histogramScaleMin;
        private double _histogramScaleMax;

        protected Measurement(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
        {
            _UniqueIdentifier = Guid.NewGuid();
            _rotateType = rotationType;
            _flipType = flipType;
            _imageRect = imageRect;
        }

        protected Measurement(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect)
        {
            _UniqueIdentifier = guid;
            _rotateType = rotationType;
            _flipType = flipType;
            _imageRect = imageRect;
        }

        protected Point GetRotatePosition(Point ptOrigin)
        {
            
            if (_rotateType == null)
            {
                return ptOrigin;
            }

            switch (_rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        // Maps an original point into the view rotated 90 degrees: new X is the
                        // mirrored row, new Y is the old column. Example: height 240 (Bottom 240),
                        // point (10,5) becomes (234,10). Assumes _imageRect starts at 0,0, since
                        // Bottom and Right are used as sizes.
                        ptOrigin = new Point(Math.Abs(_imageRect.Bottom - 1 - ptY), ptX);
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        // 180 degrees is its own inverse, so the same formula appears in
                        // GetOriginRotatePosition.
                        ptOrigin = new Point(Math.Abs(_imageRect.Right - 1 - ptOrigin.X), Math.Abs(_imageRect.Bottom - 1 - ptOrigin.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptOrigin.X;
                        int ptY = ptOrigin.Y;
                        // Inverse orientation of the 90 case: with width 320, point (10,5) becomes
                        // (5,309).
                        ptOrigin = new Point(ptY, Math.Abs(_imageRect.Right - 1 - ptX));
                    }
                    break;
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptOrigin;
        }

        protected Point GetOriginRotatePosition(Point ptPos)
        {
            if (_rotateType == null)
            {
                return ptPos;
            }

            switch (_rotateType.Value)
            {
                case RotateFlipType.Rotate90:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        // Exact inverse of the forward 90 mapping: (234,10) goes back to
                        // (10,240-1-234)=(10,5).
                        ptPos = new Point(ptY, Math.Abs(_imageRect.Bottom - 1 - ptX));
                    }
                    break;
                case RotateFlipType.Rotate180:
                    {
                        ptPos = new Point(Math.Abs(_imageRect.Right - 1 - ptPos.X), Math.Abs(_imageRect.Bottom - 1 - ptPos.Y));
                    }

                    break;
                case RotateFlipType.Rotate270:
                    {
                        int ptX = ptPos.X;
                        int ptY = ptPos.Y;
                        // Inverse of the forward 270 mapping: (5,309) returns to
                        // (320-1-309,5)=(10,5).
                        ptPos = new Point(Math.Abs(_imageRect.Right - 1 - ptY), ptX);
                    }
                    break;
                default:
                    throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
            }
            return ptPos;
        }

        protected Rectangle GetRotatePosition(Rectangle rectOrigin)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return rectOrigin;
            }

            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = rectOrigin.Location;
            Rectangle rectNew = rectOrigin;

            if (_rotateType.HasValue)
            {
                switch (_rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            // The corner chosen is the one that lands at the new top-left after
                            // rotation; its image becomes the new Location and width and height
                            // swap.
                            newPos = GetRotatePosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            newPos = GetRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            newPos = GetRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
                rectNew = new Rectangle(newPos, newSize);
            }

            if ((_flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                // Mirroring moves the bottom edge to the top, so the last inclusive row is mapped
                // to become the new Top.
                newPos = GetMirrorPosition(new Point(rectNew.Left, rectNew.Bottom - 1), MirrorMode.Horizontal);
                rectNew = new Rectangle(newPos, newSize);
            }

            if ((_flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                // Likewise the last inclusive column becomes the new Left after a vertical mirror.
                newPos = GetMirrorPosition(new Point(rectNew.Right - 1, rectNew.Top), MirrorMode.Vertical);
                rectNew = new Rectangle(newPos, newSize);
            }

            return rectNew;
        }

        /// <summary>
        /// Inverse of GetRotatePosition(Rectangle): mirrors are undone first, then rotation, each
        /// time picking the corner that becomes the original top-left.
        /// </summary>
        protected Rectangle GetOriginPosition(Rectangle rectPos)
        {
            if (!_rotateType.HasValue && (_flipType == MirrorMode.None))
            {
                return rectPos;
            }

            Rectangle rectOrigin = rectPos;
            Size newSize = new Size(rectOrigin.Width, rectOrigin.Height);
            Point newPos = new Point();

            if ((_flipType & MirrorMode.Horizontal) == MirrorMode.Horizontal)
            {
                newPos = GetOriginMirrorPosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1), MirrorMode.Horizontal);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }

            if ((_flipType & MirrorMode.Vertical) == MirrorMode.Vertical)
            {
                newPos = GetOriginMirrorPosition(new Point(rectOrigin.Right - 1, rectOrigin.Top), MirrorMode.Vertical);
                rectOrigin = new Rectangle(newPos, rectOrigin.Size);
            }
            
            if (_rotateType.HasValue)
            {
                switch (_rotateType.Value)
                {
                    case RotateFlipType.Rotate90:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Top));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    case RotateFlipType.Rotate180:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Right - 1, rectOrigin.Bottom - 1));
                        }
                        break;
                    case RotateFlipType.Rotate270:
                        {
                            newPos = GetOriginRotatePosition(new Point(rectOrigin.Left, rectOrigin.Bottom - 1));
                            newSize.Height = rectOrigin.Width; newSize.Width = rectOrigin.Height;
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Valvobex::ATS::IR::Formats::Line::Line_Points");
                }
            }

            // When only mirroring is set, newPos holds the last mirror result and the size is
            // unchanged.
            rectOrigin.Location = newPos;
            rectOrigin.Size = newSize;

            return rectOrigin;
        }

        int IHistogram.Count
        {
            get => _histogram?.Length ?? 0;
            set => Count = value;
        }

        public virtual double SampleCount
        {
            get
            {
                double sum = 0;
                if (_histogram != null)
                    foreach (int n in _histogram)
                        sum += n;
                return sum;
            }
        }

        public virtual double ScaleMin { get => _histogramScaleMin; set => _histogramScaleMin = value; }

        public virtual double ScaleMax { get => _histogramScaleMax; set => _histogramScaleMax = value; }

        public virtual double Underflow => 0;

        public virtual double Overflow => 0;

        public virtual double this[int index] => Frequency(index);

        public virtual void SetScale(double min, double max)
        {
            _histogramScaleMin = min;
            _histogramScaleMax = max;
        }

        public virtual void Resize(int size)
        {
            _histogram = new int[size];
        }

        public virtual void Clear()
        {
            if (_histogram != null)
                Array.Clear(_histogram, 0, _histogram.Length);
        }

        /// <summary>The share of the samples in a bin, in percent.</summary>
        public virtual double Frequency(int index)
        {
            double samples = SampleCount;
            return samples == 0 ? 0 : _histogram[index] * 100.0 / samples;
        }

        public IEnumerator GetEnumerator()
        {
            return new HistogramEnumerator(_histogram ?? new int[0], (int)SampleCount);
        }
    }
}
