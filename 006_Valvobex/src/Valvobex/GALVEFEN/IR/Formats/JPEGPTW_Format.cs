using Valvobex.GALVEFEN.IR.Formats.Measurement;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.SegmentationTools;
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valvobex.GALVEFEN.IR.Formats
{
	/// <summary>
	/// Summary description for JPEGPTW_Format.
	/// </summary>
	[DefaultMember("Item")]
	public partial class JPEGPTW_Format : PTW_Format
	{

		// Methods
		public unsafe JPEGPTW_Format()
		{
			this._disposed = false;
			this._ptwio = null;
			this._streamIR = null;
			bool constructed = false;
			try
			{
				// Reserves the raw unmanaged block first, then constructs the IO object in place,
				// so a failing constructor leaves exactly this block to release.
				IRImagePTWIO* memory = (IRImagePTWIO*)Module1.@new(21056ul);
				bool initialized = false;
				IRImagePTWIO* ptwio;
				try
				{
					if (memory != null)
					{
						ptwio = Module1.ConstructIRImagePTWIO(memory);
					}
					else
					{
						ptwio = null;
					}
					// Set only after in-place construction returns, so the finally below frees the
					// raw block only when construction threw.
					initialized = true;
				}
				finally
				{
					if (!initialized)
					{
						Module1.delete((void*)memory, 21056ul);
					}
				}
				// The field takes ownership only once construction has fully succeeded.
				this._ptwio = ptwio;
				constructed = true;
			}
			finally
			{
				// A failed constructor still runs base cleanup, so a partly built object leaves
				// nothing behind.
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Explicit-dispose path. It releases managed members and the native IO block and then
		/// suppresses finalization, because the finalizer has nothing left to do.
		/// </summary>
		private void ReleaseAll()
		{
			this.Clear(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizer path. Only non-managed state is touched, since managed members may already
		/// have been finalized.
		/// </summary>
		private void ReleaseUnmanaged()
		{
			this.Clear(false);
		}

		/// <summary>
		/// This method loads image data from  memory byte array into format object.
		/// </summary>
		/// <param name="data">Pointer to byte array where image data is</param>
		/// <param name="offset">Pointer offset</param>
		/// <param name="length">Length of data to be loaded into format object</param>
		/// <remarks>
		/// This method loads the data from JPEG format image data from byte array into the format.
		/// </remarks>
		public override void Load(byte[] data, int offset, int length)
		{
			// Load reports no errors. Any exception from extraction is caught here, and the object
			// keeps whatever state it reached.
			try
			{
					byte[] source = data;
					if (offset != 0)
					{
						source = new byte[length];
						Array.Copy(data, offset, source, 0, length);
					}
					this.ExtractAndLoadIRDataFromJpeg(source, length);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The flag makes later calls do nothing. It is set in finally, so a throwing stream
		/// dispose is not attempted again.
		/// </summary>
		protected unsafe void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (!this._disposed)
			{
				try
				{
					// The stream is managed, so it is disposed only on explicit disposal and never
					// from the finalizer.
					if (disposing)
					{
						Stream ownedStream;
						Stream stream = this._streamIR;
						if ((stream != null))
						{
							ownedStream = stream;
							IDisposable disposable = (IDisposable)ownedStream;
							((IDisposable)ownedStream).Dispose();
						}
						this._streamIR = null;
					}
				}
				finally
				{
					// The native IO block is unmanaged, so both paths release it.
					if (this._ptwio != null)
					{
						Module1.delete((void*)this._ptwio, 21056ul);
						this._ptwio = null;
					}
					this._disposed = true;
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool ExtractAndLoadIRDataFromJpeg(Stream stream)
		{
			FileStream fileStream;
			bool result = false;
			byte[] buffer;
			// The caller's position is saved so the stream is left where it was, whatever the
			// outcome.
			long position = stream.Position;
			try
			{
				fileStream = stream as FileStream;
				// Named file streams are reopened by path instead of being read through this
				// stream.
				if (((fileStream != null) && (fileStream.Name != null)))
				{
					result = this.ExtractAndLoadIRDataFromJpeg(fileStream.Name);
				}
				else
				{
					// The whole stream goes into one buffer. The int cast limits this to lengths
					// that fit in an int.
					buffer = new byte[(int)stream.Length];
					// A read returning zero bytes skips extraction and leaves the result false.
					if ((stream.Read(buffer, 0, (int)stream.Length) != 0))
					{
						result = this.ExtractAndLoadIRDataFromJpeg(buffer, (int)stream.Length);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				stream.Position = position;
			}
			return result;
		}

		private void OpenStream(Stream stream)
		{
			// Serializes reinitialisation with other holders of the format lock, so no one sees
			// the IO object half configured.
			Monitor.Enter(this._formatLock);
			try
			{
				this.m_io.Initialize();
				this.m_io.SetStream(stream);
			}
			finally
			{
				Monitor.Exit(this._formatLock);
			}
		}

		/// <summary>
		/// Lets the dispose path handle corrupted-state exceptions raised during native teardown.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseAll();
				}
				finally
				{
					// Base disposal always runs, even if releasing this object's own resources
					// throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.ReleaseUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}




		// Fields
		protected bool _disposed;
		protected unsafe IRImagePTWIO* _ptwio;
		private Stream _streamIR;
	}
}
