using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Valvobex.GALVEFEN.IR.Formats
{
	public partial class JPEGPTW_Format
	{
		/// <summary>
		/// Recognises a JPEG (start-of-image marker FF D8) whose PTW data the ATS SDK's JPEG reader
		/// can take out. The stream is left where it was.
		/// </summary>
		public static new bool IsFormatSupported(Stream stream)
		{
			if (stream == null || !stream.CanSeek)
				return false;
			long position = stream.Position;
			try
			{
				var buffer = new byte[stream.Length - position];
				int length = stream.Read(buffer, 0, buffer.Length);
				if (length < 2 || buffer[0] != 0xFF || buffer[1] != 0xD8)
					return false;
				var reader = new IRImagePTWIO();
				return reader.ExtractPtw(buffer, length) != null;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				stream.Position = position;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool ExtractAndLoadIRDataFromJpeg(string fileName)
		{
			byte[] data = File.ReadAllBytes(fileName);
			return ExtractAndLoadIRDataFromJpeg(data, data.Length);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool ExtractAndLoadIRDataFromJpeg(byte[] data, int length)
		{
			byte[] ptw = _ptwio->ExtractPtw(data, length);
			base.Load(ptw, 0, ptw.Length);
			return true;
		}
	}
}
