/*
 * Plain holder for a rotation, zoom and pixel pan, as filled by DcAlignment.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    public class AlignmentParams
    {
        public float rotation;
        public float zoom;
        public int panX;
        public int panY;
    }
}
