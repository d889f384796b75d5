namespace PribeBex
{
    /// <summary>
    /// A camera found by a scan: network cameras carry their IP address, local ones their device
    /// identifier in Hostname.
    /// </summary>
    public class CameraInfo
    {
        public CameraInfo()
        {
        }

        public CameraInfo(CameraInfo other)
        {
            Name = other.Name;
            Description = other.Description;
            IPAddress = other.IPAddress;
            MACAddress = other.MACAddress;
            Hostname = other.Hostname;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string IPAddress { get; set; }
        public string MACAddress { get; set; }
        public string Hostname { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, string.IsNullOrEmpty(IPAddress) ? Hostname : IPAddress);
        }
    }
}
