/*
 * Typed wrappers over device XML elements. Each class holds one element, named by XmlNames, and
 * maps its properties to attributes through the Get and Set helpers of XmlElementBase, so every
 * read and write goes straight to that element. A missing attribute reads as null for strings,
 * false for flags and 0 for numbers. The selection lists add one child element per value and store
 * the chosen index in the SelectedValue attribute of the list element.
 */
using System.Xml.Linq;

namespace Valvobex.Cronos.Entities.XmlUtils
{
    /// <summary>
    /// Identity of a device: how it is found and the data formats it is connected with.
    /// </summary>
    public class IdentityXml : XmlElementBase
    {
        public IdentityXml() : base(XmlNames.IdentityXName, null) { }
        /// <summary>
        /// Keeps the given element itself, not a copy, so property setters change that element; a
        /// null argument falls back to a new Identity element.
        /// </summary>
        public IdentityXml(XElement xml) : base(XmlNames.IdentityXName, xml) { }

        /// <summary>
        /// The host sets this to one entry of the plugin's Formats before passing XMLData to
        /// Connect.
        /// </summary>
        public string FormatIDs { get { return Get("FormatIDs"); } set { Set("FormatIDs", value); } }
        /// <summary>
        /// The attribute is spelled SelectedFormatID, with a capital D, unlike the property; raw
        /// XML readers must use that spelling.
        /// </summary>
        public string SelectedFormatId { get { return Get("SelectedFormatID"); } set { Set("SelectedFormatID", value); } }
        public string Name { get { return Get("Name"); } set { Set("Name", value); } }
        public string DisplayName { get { return Get("DisplayName"); } set { Set("DisplayName", value); } }
        public string HwType { get { return Get("HwType"); } set { Set("HwType", value); } }
        public string MACAddress { get { return Get("MACAddress"); } set { Set("MACAddress", value); } }
        public string IP { get { return Get("IP"); } set { Set("IP", value); } }
        public string Hostname { get { return Get("Hostname"); } set { Set("Hostname", value); } }
        public string Description { get { return Get("Description"); } set { Set("Description", value); } }
        public string InterfaceIndex { get { return Get("InterfaceIndex"); } set { Set("InterfaceIndex", value); } }
        public string Identifier { get { return Get("Identifier"); } set { Set("Identifier", value); } }
        public string URI { get { return Get("URI"); } set { Set("URI", value); } }
        public string SerialNumber { get { return Get("SerialNumber"); } set { Set("SerialNumber", value); } }
        public string SWVersion { get { return Get("SWVersion"); } set { Set("SWVersion", value); } }
        public string Error { get { return Get("Error"); } set { Set("Error", value); } }
        public string ScanType { get { return Get("ScanType"); } set { Set("ScanType", value); } }
        public string IsAvailable { get { return Get("IsAvailable"); } set { Set("IsAvailable", value); } }
        public string DeviceId { get { return Get("DeviceId"); } set { Set("DeviceId", value); } }
        public string ModelName { get { return Get("ModelName"); } set { Set("ModelName", value); } }
        public string AdapterName { get { return Get("AdapterName"); } set { Set("AdapterName", value); } }
        public string AdapterMAC { get { return Get("AdapterMAC"); } set { Set("AdapterMAC", value); } }
    }

    /// <summary>
    /// Information about a connected camera and its frame counters.
    /// </summary>
    public class CameraInformationXml : XmlElementBase
    {
        public CameraInformationXml() : base(XmlNames.CameraInformationXName, null) { }

        public string Name { get { return Get("Name"); } set { Set("Name", value); } }
        /// <summary>
        /// Stored under the attribute Serial, not SerialNumber.
        /// </summary>
        public string SerialNumber { get { return Get("Serial"); } set { Set("Serial", value); } }
        public string Article { get { return Get("Article"); } set { Set("Article", value); } }
        public string SWVersion { get { return Get("SWVersion"); } set { Set("SWVersion", value); } }
        public string HWArticle { get { return Get("HWArticle"); } set { Set("HWArticle", value); } }
        /// <summary>
        /// Stored under FrameCounter, not FrameCount.
        /// </summary>
        public long FrameCount { get { return GetLong("FrameCounter"); } set { Set("FrameCounter", value); } }
        /// <summary>
        /// Read as a long and narrowed to int.
        /// </summary>
        public int LostImages { get { return (int)GetLong("LostImages"); } set { Set("LostImages", value); } }
    }

    /// <summary>
    /// High-performance (raw grab speed) settings; missing settings mean disabled.
    /// </summary>
    public class HighPerformanceXml : XmlElementBase
    {
        /// <summary>
        /// The only constructor wraps an existing HighPerformance element; given null it starts a
        /// new one, which reads as disabled.
        /// </summary>
        public HighPerformanceXml(XElement xml) : base(XmlNames.HighPerformanceXName, xml) { }

        /// <summary>
        /// Written as lowercase true or false; the getter lowercases before parsing, so True is
        /// read as true as well.
        /// </summary>
        public bool IsEnabled { get { return GetBool("IsEnabled"); } set { SetBool("IsEnabled", value); } }
    }

    /// <summary>
    /// Frame rates in Hz, one FrameRate element each.
    /// </summary>
    public class FrameRateXml : XmlSelectionBase
    {
        public FrameRateXml() : base(XmlNames.FrameRatesXName) { }

        /// <summary>
        /// Kept on the FrameRates element itself, next to SelectedValue, not on a FrameRate child.
        /// </summary>
        public bool IsCameraAsync { get { return GetBool("IsCameraAsync"); } set { SetBool("IsCameraAsync", value); } }

        public void AddRange(double rate)
        {
            // Children keep call order: AddRange(25) then AddRange(50) gives two FrameRate
            // children with Value 25 and 50.
            AddItem(new XElement(XmlNames.FrameRateXName, new XAttribute(XmlNames.ValueAttributeXName, rate)));
        }

        public void SelectRange(int index)
        {
            // Replaces any earlier SelectedValue with the index as given; it is not checked
            // against the number of children, so items and selection can be set in either order.
            Select(index);
        }
    }

    /// <summary>
    /// Temperature ranges in kelvin, one TempRange element with RangeMin and RangeMax each.
    /// </summary>
    public class TemperatureRangeXml : XmlSelectionBase
    {
        public TemperatureRangeXml() : base(XmlNames.TempRangesXName) { }

        public void AddRange(double min, double max)
        {
            // AddRange(253.15, 393.15) adds a TempRange child with RangeMin 253.15 and RangeMax
            // 393.15; min is not checked against max.
            AddItem(new XElement(XmlNames.TempRangeXName, new XAttribute(XmlNames.RangeMinAttributeXName, min), new XAttribute(XmlNames.RangeMaxAttributeXName, max)));
        }

        public void SelectRange(int index)
        {
            Select(index);
        }
    }

    /// <summary>
    /// Image formats (width and height in pixels), one ImageFormat element each.
    /// </summary>
    public class ImageFormatXml : XmlSelectionBase
    {
        public ImageFormatXml() : base(XmlNames.ImageFormatsXName) { }

        public void AddFormat(int width, int height)
        {
            // AddFormat(640, 480) adds an ImageFormat child with Width 640 and Height 480.
            AddItem(new XElement(XmlNames.ImageFormatXName, new XAttribute(XmlNames.WidthAttributeXName, width), new XAttribute(XmlNames.HeightAttributeXName, height)));
        }

        public void SelectFormat(int index)
        {
            Select(index);
        }
    }
}
