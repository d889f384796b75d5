namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// When saving a file, additional information may also be saved.
    /// </summary>
    [System.Flags]
    public enum ImageLoadParameters
    {
        /// <summary>
        /// Loads no attributes.
        /// </summary>
        LoadNone = 0,
        /// <summary>
        /// Loads alarms.
        /// </summary>
        LoadAlarms = 1 << 0,
        /// <summary>
        /// Loads image fusion related information.
        /// </summary>
        LoadImageFusion = 1 << 1,
        /// <summary>
        /// Loads isotherms.
        /// </summary>
        LoadIsotherms = 1 << 2,
        /// <summary>
        /// Loads measurements.
        /// </summary>
        LoadMeasurements = 1 << 3,
        /// <summary>
        /// Loads palettes.
        /// </summary>
        LoadPalette = 1 << 4,
        /// <summary>
        /// Loads text annotations.
        /// </summary>
        LoadTextAnnotations = 1 << 5,
        /// <summary>
        /// Loads parameter settings of the infrared sensor.
        /// </summary>
        LoadObjectParameters = 1 << 6,
        /// <summary>
        /// Loads information related to how to present the temperature scale.
        /// </summary>
        LoadScale = 1 << 7,
        /// <summary>
        /// Loads information about additional sensors.
        /// </summary>
        LoadExternalSensors = 1 << 8,
        /// <summary>
        /// Load GPS information.
        /// </summary>
        LoadGPS = 1 << 9,
        /// <summary>
        /// Load Temperature Unit like Kelvin, corrected Signal value, etc
        /// </summary>
        LoadTemperatureUnit = 1 << 10,
        /// <summary>
        /// Load transformation data (rotated/flipped)
        /// </summary>
        LoadRotateFlip = 1 << 11,
        /// <summary>
        /// Load all available image attributes.
        /// </summary>
        LoadAll = (1 << 12) -1
    }
}
