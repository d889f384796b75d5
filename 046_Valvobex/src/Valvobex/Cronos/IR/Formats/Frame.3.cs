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
