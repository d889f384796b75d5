namespace Valvobex.Atlas.Gigevision.Remote
{
    /// <summary>
    /// Temperature range/case 
    /// </summary>
    public struct TemperatureRange
    {
        /// <summary>
        /// Highest temperature in case
        /// </summary>
        public double Max;

        /// <summary>
        /// Lowest temperature in case
        /// </summary>
        public double Min;

        /// <summary>
        /// Index in camera, need to be valid when changing case
        /// </summary>
        public int Index;
    }
}
