using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.IR
{
	/// <summary>One colour as four bytes in R, G, B, A order.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct RGBA
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public static explicit operator RGBA(Color color)
		{
			return new RGBA { R = color.R, G = color.G, B = color.B, A = color.A };
		}

		public static explicit operator byte[](RGBA color)
		{
			return new byte[] { color.R, color.G, color.B, color.A };
		}
	}
}
