namespace Valvobex.Atlas.Gigevision
{
    /// <summary>
    /// Structure holding information about a camera discovered on a network.
    /// </summary>
    public struct GigeVisionDevice
    {
        /// <summary>
        /// All fields are strings as reported by network discovery; none are parsed here.
        /// </summary>
        public string Name;
        public string Model;
        public string DeviceId;
        public string IpAddress;
        public string SubnetMask;
        public string MacAddress;
    }
}
