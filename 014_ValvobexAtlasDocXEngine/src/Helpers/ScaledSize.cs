/*
 * Shrinks a width and height by one factor so the longer side fits within maxSize. Sizes already
 * within the limit keep a scale of 1.
 */
namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Helper class for image scaling computation.
    /// </summary>
    internal class ScaledSize
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public bool ScalingRequired { get; set; }

        public static ScaledSize Calculate(int maxSize, int width, int height)
        {
            double scale = 1.0;

            // When both sides are equal, the height is the one tested.
            if (width > height)
            {
                if (width > maxSize)
                {
                    // Example: maxSize 800 with 1600x1200 gives a scale of 0.5 and a size of
                    // 800x600.
                    scale = (maxSize / (double)width);
                }
            }
            else
            {
                if (height > maxSize)
                {
                    scale = (maxSize / (double)height);
                }
            }

            ScaledSize ss = new ScaledSize()
            {
                Width = (int)(width * scale),
                Height = (int)(height * scale)
            };

            // Only the widths are compared. The int casts truncate, so a scaled side can be one
            // below the exact product.
            ss.ScalingRequired = (ss.Width != width) ? true : false;

            return ss;
        }
    }
}
