using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class PPMFrame
    {
        private ImageSync _sync;
        private IPixels _externalPixels;
        private int _width;
        private int _height;
        private int _stride;
        private long _pixels;

        /// <summary>
        /// Sizes the frame's own 32-bit buffer; an unchanged size keeps the buffer.
        /// </summary>
        private void Allocate(int width, int height)
        {
            if (_pixels != 0L && width == _width && height == _height)
                return;
            Cleanup();
            _width = width;
            _height = height;
            _stride = width * 4;
            _pixels = Marshal.AllocHGlobal(_stride * height).ToInt64();
            GC.AddMemoryPressure((long)(_stride * _height));
        }
    }
}
