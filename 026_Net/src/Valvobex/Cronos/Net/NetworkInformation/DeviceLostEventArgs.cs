/*
 * Carries one XElement through an event; LostDevice stores and returns the same reference, null
 * until set.
 */
using System;
using System.Xml.Linq;


namespace Valvobex.Cronos.Net.NetworkInformation
{
	public class DeviceLostEventArgs : EventArgs
	{
		private XElement lostDevice;

        public DeviceLostEventArgs()
        {
        }

        public XElement LostDevice
		{
			get
			{
				XElement result = this.lostDevice;
				return result;
			}
			set
			{
				this.lostDevice = value;
			}
		}
	}
}
