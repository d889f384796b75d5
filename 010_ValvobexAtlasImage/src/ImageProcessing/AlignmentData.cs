/*
 * Holds the pan, rotation, zoom and size values that describe an image alignment.
 */
namespace Valvobex.Atlas.Image.ImageProcessing
{
    internal class AlignmentData
    {
        public int PanX;
        public int PanY;
        public float Rotation;
        public float Zoom;
        public int Width;
        public int Height;
    }
}
