using System.Drawing;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Holds image statistics properties for an image.
    /// </summary>
    public class ImageStatistics
    {
        private ThermalValue _min;
        private ThermalValue _max;
        private ThermalValue _avg;
        private ThermalValue _stdDev;

        /// <summary>
        /// Gets/Sets the minimum temperature according to current <c>Scale</c>
        /// </summary>
        public ThermalValue Min
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// Gets/Sets the Maximum temperature according to current <c>Scale</c>
        /// </summary>
        public ThermalValue Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Gets/Sets the Average temperature according to current <c>Scale</c>
        /// </summary>
        public ThermalValue Average
        {
            get { return _avg; }
            set { _avg = value; }
        }

        /// <summary>
        /// Gets/Sets the Standard deviation temperature according to current <c>Scale</c>
        /// </summary>
        public ThermalValue StandardDeviation
        {
            get { return _stdDev; }
            set { _stdDev = value; }
        }

        /// <summary>
        /// Pixel positions of the hottest and coldest points; default (0,0) until set.
        /// </summary>
        public Point HotSpot { get; set; }

        public Point ColdSpot { get; set; }

        public ImageStatistics()
        {}	
    }
}
