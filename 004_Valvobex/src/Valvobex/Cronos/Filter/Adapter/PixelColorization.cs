/*
 * Colours 16-bit images through a native routine that uses a 32-bit colour lookup table. Update
 * reads the table from the stored palette LUT, while LUTPalette takes a table supplied by the
 * caller. CalculateLUT asks native code to build such a table from a palette and a signal range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
	public class PixelColorization : IDisposable
	{
		private PaletteLUT _lut;
		private List<IsothermLimits> _isothermLimits;

        public PixelColorization()
        {
        }

        private void Cleanup()
		{
		}

		public void SetPaletteLUT(PaletteLUT lut)
		{
			_lut = lut;
		}

		public void SetIsothermLimits(List<IsothermLimits> limits)
		{
			_isothermLimits = limits;
		}

		public unsafe void Update(IPixels src, IPixels dst)
		{
			var lut = _lut;
			// Nothing is written to dst unless a palette LUT is set and it yields a colour table.
			if (lut != null && lut.GetRBFColorLut() != null)
			{
				var mask = src.PixelMask;
				// The bit depth is log2 of the pixel mask rounded to the nearest integer, so a
				// mask of 4096 gives 12 and a mask of 65535 gives 16.
				Module1.PixelColorize((ushort*)src.PixelData.ToPointer(), src.Stride, (uint*)dst.PixelData.ToPointer(), dst.Stride, src.Width,
					src.Height, (uint*)_lut.GetRBFColorLut(), (int)(Math.Log(mask) / Math.Log(2d) + 0.5));
			}
		}

	    public unsafe static void LUTPalette(IPixels src, IPixels dst, IntPtr rgbLUT)
	    {
            // Always passes a 16-bit depth, whatever the image's pixel mask.
            Module1.PixelColorize((ushort*)src.PixelData.ToPointer(), src.Stride, (uint*)dst.PixelData.ToPointer(), dst.Stride, src.Width,
          src.Height, (uint*)rgbLUT.ToPointer(), (int)16);
	    }

        public static unsafe void CalculateLUT(IntPtr palette, int paletteLength, IntPtr rgbLUT, int lutLength, int minSignal, int maxSignal)
        {
            Module1.CalculateLut((int*)palette.ToPointer(), paletteLength, (int*)rgbLUT.ToPointer(),
                lutLength, minSignal, maxSignal);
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
