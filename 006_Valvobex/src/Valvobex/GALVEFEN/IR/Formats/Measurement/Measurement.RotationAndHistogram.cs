/*
 * Holds a measurement's rotation and mirror state and a histogram of bin counts. Both constructors
 * store the rotation, mirror mode and image rectangle. The position helpers pass these to
 * RotateFlipMapping to convert between origin and rotated coordinates. One constructor draws a new
 * Guid, and the other keeps the caller's. Resize allocates bins, Frequency reports percentages of
 * the summed counts, and Underflow and Overflow are always 0.
 */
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

        /// <summary>
        /// Maps origin coordinates to rotated ones; GetOriginRotatePosition does the reverse for
        /// points, and GetOriginPosition for rectangles.
        /// </summary>
        protected Point GetRotatePosition(Point ptOrigin)
        {
            return RotateFlipMapping.GetRotatePosition(_rotateType, _flipType, _imageRect, ptOrigin);
        }

        protected Point GetOriginRotatePosition(Point ptPos)
        {
            return RotateFlipMapping.GetOriginRotatePosition(_rotateType, _flipType, _imageRect, ptPos);
        }

        protected Rectangle GetRotatePosition(Rectangle rectOrigin)
        {
            return RotateFlipMapping.GetRotatePosition(_rotateType, _flipType, _imageRect, rectOrigin);
        }

        protected Rectangle GetOriginPosition(Rectangle rectPos)
        {
            return RotateFlipMapping.GetOriginPosition(_rotateType, _flipType, _imageRect, rectPos);
        }

        int IHistogram.Count
        {
            // Count is 0 until Resize has allocated bins.
            get => _histogram?.Length ?? 0;
            set => Count = value;
        }

        /// <summary>
        /// Plain sum of all bin counts, used as the 100 percent base by Frequency.
        /// </summary>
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

        /// <summary>
        /// No out-of-range counts are kept, so both always report 0.
        /// </summary>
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
            // Replaces any existing bins with zeroed ones, discarding their counts.
            _histogram = new int[size];
        }

        public virtual void Clear()
        {
            // Counts are zeroed, but the bin count is kept.
            if (_histogram != null)
                Array.Clear(_histogram, 0, _histogram.Length);
        }

        /// <summary>The share of the samples in a bin, in percent.</summary>
        public virtual double Frequency(int index)
        {
            double samples = SampleCount;
            // When SampleCount is 0, including when no bins exist, 0 is returned before _histogram
            // is indexed; otherwise a bin of 25 out of 200 gives 12.5.
            return samples == 0 ? 0 : _histogram[index] * 100.0 / samples;
        }

        public IEnumerator GetEnumerator()
        {
            // Null bins enumerate as an empty array, and the sample sum is truncated to int.
            return new HistogramEnumerator(_histogram ?? new int[0], (int)SampleCount);
        }
    }
}
