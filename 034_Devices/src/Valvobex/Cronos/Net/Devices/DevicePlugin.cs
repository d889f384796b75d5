/*
 * Exposes one device identifier and one format string, and builds a device when asked for that
 * identifier. Create checks the requested ID against the first identifier only, returning a new
 * MockupCamera on a match and null otherwise. Dispose() runs Dispose(true), which reaches
 * ReleaseResources through DisposeManaged, then suppresses finalization; both release methods have
 * empty bodies.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime;

namespace Valvobex.Cronos.Net.Devices
{
	public class DevicePlugin : global::Valvobex.Cronos.Net.Devices.IDevicePlugin
	{
		private string[] _aIdentifiers;
		private string[] _aFormats;
		public virtual string[] Identifiers
		{
			get
			{
				return _aIdentifiers;
			}
		}
		public virtual string[] Formats
		{
			get
			{
				return _aFormats;
			}
		}

		public virtual void Initialize()
		{
		}

		public virtual IDevice Create(string ID)
		{
			IDevice device = null;
			device = null;
			// String equality here is ordinal and case-sensitive, so "mockupcamera,1.0.0" returns
			// null.
			if (_aIdentifiers[0] == ID)
			{
				device = new global::Valvobex.Cronos.Net.Devices.Camera.IR.MockupCamera();
			}
			return device;
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			ReleaseResources();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		public DevicePlugin()
		{
			this._aIdentifiers = new string[]
			{
				"MOCKUPCAMERA,1.0.0"
			};
			this._aFormats = new string[]
			{
				"2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF"
			};
		}
		private void DisposeManaged()
		{
			ReleaseResources();
		}
		private void ReleaseResources()
		{
		}
	}
}
