using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Provides methods to retrieve meaningfull limits for parameters
    /// </summary>
    public static class Limits
    {
        /// <summary>
        /// Gets a range of meaningful transmission values.
        /// </summary>
        public static Range<double> Transmission { get { return new Range<double>(0.01, 1.0); } }
        /// <summary>
        /// Gets a range of meaningful emissivity values.
        /// </summary>
        public static Range<double> Emissivity { get { return new Range<double>(0.01, 1.0); } }
        /// <summary>
        /// Gets a range of meaningful distance values.
        /// </summary>
        public static Range<double> Distance { get { return new Range<double>(0.0, 9999.0); } }
        /// <summary>
        /// Gets a range of meaningful atmospheric temperatores.
        /// </summary>
        public static Range<double> AtmosphericTemperature { get { return new Range<double>(0.0, 5000.0); } }
        /// <summary>
        /// Gets a range of meaningful relative humidity values.
        /// </summary>
        public static Range<double> RelativeHumidity { get { return new Range<double>(0.0, 1.0); } }
        /// <summary>
        /// Gets a range of meaningful external optics temperatures.
        /// </summary>
        public static Range<double> ExternalOpticsTemperature { get { return new Range<double>(0.0, 5000.0); } }
        /// <summary>
        /// Gets a range of meaningful external optics transmission values.
        /// </summary>
        public static Range<double> ExternalOpticsTransmission { get { return new Range<double>(0.01, 1.0); } }
        /// <summary>
        /// Gets a range of meaningful reference temperature values.
        /// </summary>
        public static Range<double> ReferenceTemperature { get { return new Range<double>(0.0, 5750.0); } }
        /// <summary>
        /// Gets a range of meaningful reflected temperature values.
        /// </summary>
        public static Range<double> ReflectedTemperature { get { return new Range<double>(0.0, 5750.0); } }
    }
}
