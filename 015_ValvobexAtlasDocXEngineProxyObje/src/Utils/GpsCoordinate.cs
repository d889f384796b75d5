namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils
{
    /// <summary>
    /// One GPS coordinate read from EXIF: degrees, minutes and seconds with its direction N, S, E or W.
    /// </summary>
    public class GpsCoordinate
    {
        private decimal degrees;

        private decimal minutes;

        private decimal seconds;

        public string Direction { get; set; }

        /// <summary>
        /// Decimal degrees, negative for S and W.
        /// </summary>
        public decimal Value
        {
            get
            {
                var value = degrees + minutes / 60m + seconds / 3600m;
                return Direction == "S" || Direction == "W" ? -value : value;
            }
        }

        public void SetDegrees(decimal value)
        {
            degrees = value;
        }

        public void SetMinutes(decimal value)
        {
            minutes = value;
        }

        public void SetSeconds(decimal value)
        {
            seconds = value;
        }
    }
}
