/*
 * Exposes a histogram from the IR library under this library's types, either for the image frame
 * or for one measurement area. With the IrsdkWrapper constructor, every member goes through the
 * wrapper's current Frame, cast to IHistogram on each access, so a changed frame is picked up.
 * With the IHistogram constructor, the same object is used throughout. Apart from Scale, which
 * translates between two enums, each member forwards directly to that histogram.
 */
using System;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.Measurements
{
    public class Histogram
    {
        private readonly IrsdkWrapper _image;
        private readonly IHistogram _histogram;

        private IHistogram CronosHistogram
        {
            get
            {
                // Only one constructor runs per instance, so one of the two fields is set. A null
                // _image means the instance wraps a fixed histogram.
                if (_image == null)
                {
                    return _histogram;
                }
                return _image.Frame as IHistogram;
            }
        }

        internal Histogram(IrsdkWrapper image)
        {
            _image = image;
        }

        internal Histogram(IHistogram histogram)
        {
            _histogram = histogram;
        }

        public HistogramScaleType Scale
        {
            get
            {
                // Maps the library's scale enum to this one. Any value other than Fixed or Auto
                // throws instead of being passed on.
                switch (CronosHistogram.Scale)
                {
                    case HistogramScale.Fixed:
                        return HistogramScaleType.Fixed;
                    case HistogramScale.Auto:
                        return HistogramScaleType.Auto;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // The reverse mapping, with the same rule for unknown values.
                switch (value)
                {
                    case HistogramScaleType.Fixed:
                        CronosHistogram.Scale = HistogramScale.Fixed;
                        break;
                    case HistogramScaleType.Auto:
                        CronosHistogram.Scale = HistogramScale.Auto;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }
        public double SampleCount => CronosHistogram.SampleCount;
        public double ScaleMin { get => CronosHistogram.ScaleMin; set => CronosHistogram.ScaleMin = value; }
        public double ScaleMax { get => CronosHistogram.ScaleMax; set => CronosHistogram.ScaleMax = value; }

        public int Count { get => CronosHistogram.Count; set => CronosHistogram.Count = value; }
        public double Underflow => CronosHistogram.Underflow;

        public double Overflow => CronosHistogram.Overflow;

        public double this[int index] => CronosHistogram[index];

        public void Calculate()
        {
            CronosHistogram.Calculate();
        }

        public void SetScale(double min, double max)
        {
            CronosHistogram.SetScale(min, max);
        }

        public void Resize(int size)
        {
            CronosHistogram.Resize(size);
        }

        public void Clear()
        {
            CronosHistogram.Clear();
        }

        public double Frequency(int index)
        {
            return CronosHistogram.Frequency(index);
        }
    }
}
