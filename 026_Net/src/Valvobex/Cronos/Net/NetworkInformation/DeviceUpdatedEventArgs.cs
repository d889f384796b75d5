/*
 * Carries one XElement through an event; UpdatedDevice stores and returns the same reference,
 * which is null until set.
 */
using System;
using System.Xml.Linq;


namespace Valvobex.Cronos.Net.NetworkInformation
{
	public class DeviceUpdatedEventArgs : EventArgs
	{
		private XElement updatedDevice;

        public DeviceUpdatedEventArgs()
        {
        }

        public XElement UpdatedDevice
		{
			get
			{
				XElement result = this.updatedDevice;
				return result;
			}
			set
			{
				this.updatedDevice = value;
			}
		}
	}
}
