/*
 * Disposable placeholder: the constructor and Dispose(bool) do nothing, so Dispose only suppresses
 * finalization.
 */
using Valvobex.Cronos.IR;
using Valvobex.IRSdk.IO;
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace Valvobex.Cronos.IR.Formats
{
	public class Exif : IDisposable
	{
		public unsafe Exif()
		{
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}
