using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class YUY2_Format
    {
        public virtual IFrame Frame { get { throw ImagingEngine.NotAvailable("Frame"); } }
        public virtual void LoadWithCropping(byte[] @buffer, int @offset, int @length, int @width, int @height, float @rotation, float @zoom, int @panX, int @panY) { throw ImagingEngine.NotAvailable("LoadWithCropping"); }
        public virtual void SetAlignmentData(int @width, int @height, float @rotation, float @zoom, int @panX, int @panY) { throw ImagingEngine.NotAvailable("SetAlignmentData"); }
    }
}
