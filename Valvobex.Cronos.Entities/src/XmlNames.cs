using System.Xml.Linq;

namespace Valvobex.Cronos.Entities.XmlUtils
{
    /// <summary>
    /// Names of the device, recorder and I/O trigger XML shared by the device plugins, the
    /// recorder and the trigger manager. Attribute names follow the Atlas XmlNames of the same
    /// family ("Name", "FormatIDs", "SelectedValue", "RangeMin", ...).
    /// </summary>
    public static class XmlNames
    {
        public static readonly XName DeviceXName = "Device";
        public static readonly XName IdentityXName = "Identity";
        public static readonly XName CameraInformationXName = "CameraInformation";
        public static readonly XName HighPerformanceXName = "HighPerformance";
        public static readonly XName FrameRatesXName = "FrameRates";
        public static readonly XName FrameRateXName = "FrameRate";
        public static readonly XName TempRangesXName = "TempRanges";
        public static readonly XName TempRangeXName = "TempRange";
        public static readonly XName ImageFormatsXName = "ImageFormats";
        public static readonly XName ImageFormatXName = "ImageFormat";
        public static readonly XName RecorderXName = "Recorder";

        public static readonly XName SelectedValueAttributeXName = "SelectedValue";
        public static readonly XName ValueAttributeXName = "Value";
        public static readonly XName RangeMinAttributeXName = "RangeMin";
        public static readonly XName RangeMaxAttributeXName = "RangeMax";
        public static readonly XName WidthAttributeXName = "Width";
        public static readonly XName HeightAttributeXName = "Height";

        // I/O trigger. The trigger factory reads the type from the attribute "Id", so the type
        // attribute written by the trigger settings carries that name.
        public static readonly XName IoTriggerXName = "Trigger";
        public static readonly XName IoTypeXName = "Id";
        public static readonly XName IoSerialPortTriggerXName = "SerialPortTrigger";
        public static readonly XName IoSettingsXName = "Settings";
        public static readonly XName IoPortsXName = "Ports";
        public static readonly XName IoPortXName = "Port";
        public static readonly XName IoNameXName = "Name";
    }
}
