namespace Valvobex.Cronos.Net.NetworkInformation
{
	/// <summary>
	/// Plain holder for one network adapter; every property stays null or zero until assigned, and
	/// addresses and mask are kept as strings.
	/// </summary>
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
				string result = this.name;
				return result;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Defaults to zero, so an unset index cannot be told apart from a real index of zero.
		/// </summary>
		public int InterfaceIndex
		{
			get
			{
				int result = this.interfaceIndex;
				return result;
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
				string result = this.ipAdapter;
				return result;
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
				string result = this.mask;
				return result;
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
				string result = this.description;
				return result;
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
				string result = this.mac;
				return result;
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
