/*
 * Plain data holder for one network adapter: name, numeric interface index, IPAdapter, mask,
 * description and MAC strings. Each property reads and writes its own backing field directly with
 * no validation or conversion, so a fresh instance has null strings and InterfaceIndex 0 until
 * assigned.
 */
namespace Valvobex.Cronos.Net.NetworkInformation
{
	public class AdapterInfo
	{
		private string name;

		private int interfaceIndex;

		private string ipAdapter;

		private string mask;

		private string description;

		private string mac;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public int InterfaceIndex
		{
			get
			{
				return this.interfaceIndex;
			}
			set
			{
				this.interfaceIndex = value;
			}
		}

		public string IPAdapter
		{
			get
			{
				return this.ipAdapter;
			}
			set
			{
				this.ipAdapter = value;
			}
		}

		public string Mask
		{
			get
			{
				return this.mask;
			}
			set
			{
				this.mask = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string MAC
		{
			get
			{
				return this.mac;
			}
			set
			{
				this.mac = value;
			}
		}

        public AdapterInfo()
        {
        }
    }
}
