namespace Valvobex.Cronos.Net.Communication
{

    /// <summary>
    /// A class for holding information about the <see cref="SiliconME.GetListOfDevices()"/>
    /// </summary>
    public class CDDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CDDevice"/> class.
        /// </summary>
        public CDDevice()
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public int serialNumber { get; set; }
        /// <summary>
        /// Gets or sets the dev id.
        /// </summary>
        /// <value>The dev id.</value>
        public string devId { get; set; }
    }

}
