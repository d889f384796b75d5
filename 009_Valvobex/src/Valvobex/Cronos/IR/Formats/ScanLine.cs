using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>A run of Items pixels on one row, starting at Start.</summary>
    public struct ScanLine
    {
        public Point Start { get; set; }

        public int Items { get; set; }
    }

    /// <summary>A run of pixels on one row, starting at Start, with one value per pixel.</summary>
    public struct ScanLineFloat
    {
        public Point Start { get; set; }

        public float[] Items { get; set; }
    }
}
