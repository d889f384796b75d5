using System;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Frame
    {
        /// <summary>
        /// A frame over a decoded image. The image stays owned by the format that decoded it; the
        /// last argument (a frame time the engine would give) is not held by the stand-in image.
        /// </summary>
        public unsafe Frame(Valvobex.IRSdk.IImage* image, ICommonFrameSettings commonFrameSettings, ImageSync sync, int frameIndex, long frameTime)
        {
            _image = image;
            _commonFrameSettings = commonFrameSettings;
            _sync = sync;
            _frameIndex = frameIndex;
            _histogramDirty = true;
        }

        internal unsafe void SetHistogramData(Valvobex.Utilities.HistogramTable* histogramData)
        {
            _histogramData = histogramData;
            _histogramDirty = true;
        }

        /// <summary>
        /// Sizes the histogram to count bins; the bins are filled when the histogram is next read.
        /// </summary>
        public virtual void Resize(int count)
        {
            if (_histogram != null && _histogram.Length == count)
                return;
            _histogram = new int[count];
            _levels = new int[count];
            _histogramDirty = true;
        }

        private double ScaleLimit(bool max)
        {
            if (m_ScaleType == global::Valvobex.Cronos.IR.ScaleType.Manual)
                return max ? m_ManualMax : m_ManualMin;
            if (m_ScaleType != global::Valvobex.Cronos.IR.ScaleType.AutoAdjust)
                throw ImagingEngine.NotAvailable("Original scale");
            double min, maxValue;
            GetAutoAdjustMinMax(out min, out maxValue);
            return max ? maxValue : min;
        }

        /// <summary>
        /// Min, max, average, sum and standard deviation of the raw signal at the given points, with
        /// the hot and cold spot; in signal units only (other units need the calibration).
        /// </summary>
        private unsafe StatisticsValues SignalStatistics(System.Collections.Generic.IEnumerable<System.Drawing.Point> points)
        {
            if (OutputUnit != OutputUnit.Signal || _image == null || _image->Signal == null)
                throw ImagingEngine.NotAvailable("GetStatistics");
            var inImage = new System.Collections.Generic.List<System.Drawing.Point>();
            var values = new System.Collections.Generic.List<global::Valvobex.Cronos.IR.IRValue>();
            foreach (System.Drawing.Point p in points)
            {
                if (p.X < 0 || p.Y < 0 || p.X >= _image->Width || p.Y >= _image->Height)
                    continue;
                inImage.Add(p);
                values.Add(new global::Valvobex.Cronos.IR.IRValue(_image->Signal[p.Y * _image->Width + p.X]));
            }
            return StatisticsValues.Of(inImage, values);
        }

        /// <summary>The raw signal at a point, in signal units only; Invalid outside the image.</summary>
        private unsafe global::Valvobex.Cronos.IR.IRValue SignalAt(System.Drawing.Point p)
        {
            if (OutputUnit != OutputUnit.Signal || _image == null || _image->Signal == null)
                throw ImagingEngine.NotAvailable("GetValue");
            if (p.X < 0 || p.Y < 0 || p.X >= _image->Width || p.Y >= _image->Height)
                return new global::Valvobex.Cronos.IR.IRValue(0, global::Valvobex.Cronos.IR.IRValueState.Invalid);
            return new global::Valvobex.Cronos.IR.IRValue(_image->Signal[p.Y * _image->Width + p.X]);
        }

        private void SignalsAt(System.Collections.Generic.IEnumerable<System.Drawing.Point> points, global::Valvobex.Cronos.IR.IRValue[] values)
        {
            int i = 0;
            foreach (System.Drawing.Point p in points)
                if (i < values.Length)
                    values[i++] = SignalAt(p);
        }

        private static System.Collections.Generic.IEnumerable<System.Drawing.Point> Points(System.Drawing.Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    yield return new System.Drawing.Point(x, y);
        }

        private static System.Collections.Generic.IEnumerable<System.Drawing.Point> Points(ScanLine[] scanLines)
        {
            foreach (ScanLine line in scanLines)
                for (int i = 0; i < line.Items; i++)
                    yield return new System.Drawing.Point(line.Start.X + i, line.Start.Y);
        }

        /// <summary>The points of roi whose mask byte (mask row 0 at maskRoi's top) is set.</summary>
        private static unsafe System.Collections.Generic.List<System.Drawing.Point> Points(System.Drawing.Rectangle roi, System.IntPtr mask, System.Drawing.Rectangle maskRoi, int maskStride)
        {
            System.Collections.Generic.List<System.Drawing.Point> points = new System.Collections.Generic.List<System.Drawing.Point>();
            byte* m = (byte*)mask;
            foreach (System.Drawing.Point p in Points(System.Drawing.Rectangle.Intersect(roi, maskRoi)))
                if (m[(p.Y - maskRoi.Y) * maskStride + p.X - maskRoi.X] != 0)
                    points.Add(p);
            return points;
        }

        private unsafe int SignalRange(bool max)
        {
            if (_image == null || _image->Signal == null)
                throw ImagingEngine.NotAvailable(max ? "Max" : "Min");
            int n = _image->Width * _image->Height;
            int result = max ? 0 : ushort.MaxValue;
            for (int i = 0; i < n; i++)
                result = max ? System.Math.Max(result, _image->Signal[i]) : System.Math.Min(result, _image->Signal[i]);
            return result;
        }
    }
}
