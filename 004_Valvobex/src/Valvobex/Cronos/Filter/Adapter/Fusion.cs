/*
 * Passes an IR byte image and a float image to a native routine that writes the combined result
 * into an IR destination image. It also stores a palette LUT and converts values to signals using
 * radiometric data.
 */
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public class Fusion
    {
        private PaletteLUT _lut;
        private bool _useGPU;

        public Fusion()
        {
            _useGPU = false;
        }

	    public unsafe void CombineIRAndDC( IPixels irSrc, IPixels dcSrc, IPixels irDst, short cwidth, short cheight )
        {
            // When _useGPU is set, the method returns without writing irDst.
            if (_useGPU) return;
            Module1.CombineIrAndDc((byte*)irSrc.PixelData.ToPointer(), irSrc.Stride,
                (float*)dcSrc.PixelData.ToPointer(), dcSrc.Stride, (byte*)irDst.PixelData.ToPointer(),
                irDst.Stride, dcSrc.Width, dcSrc.Height, (int)cwidth, (int)cheight);
        }

	    public void SetPaletteLUT( PaletteLUT lut )
	    {
            _lut = lut;
	    }

        private static int GetValueAsSignal(double val, IRadiometric radiometric)
		{
		    // For raw output the value is truncated to an int, so 300.7 becomes 300. Otherwise the
		    // signal is extrapolated from the output value.
		    var signal = (radiometric.OutputUnit == OutputUnit.Raw) ? (int)val : radiometric.ExtrapSignalFromOutput(val);
		    return signal;
        }
    }
}
