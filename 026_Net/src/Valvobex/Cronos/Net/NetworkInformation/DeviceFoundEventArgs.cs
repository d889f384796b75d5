/*
 * Carries one XElement through an event; FoundDevice stores and returns the same reference, null
 * until set.
 */
using System;
using System.Xml.Linq;


namespace Valvobex.Cronos.Net.NetworkInformation
{
	public class DeviceFoundEventArgs : EventArgs
	{
		private XElement foundDevice;

        public DeviceFoundEventArgs()
        {
        }

        public XElement FoundDevice
		{
			get
			{
				XElement result = this.foundDevice;
				return result;
			}
			set
			{
				this.foundDevice = value;
			}
		}
	}
}
