/*
 * Wraps one native colour AGC object held by pointer. The constructor allocates it through
 * Module1. The setters push a colour distribution, distribution settings, a palette and scale
 * limits into it, and the Create overloads pass it a 16-bit source, a byte destination and a scale
 * buffer. The blending overload runs the same native step and then mixes dst with a visual image
 * in managed code. applyIsothermLut gives a PaletteLUT's colour table to the same object. Dispose
 * destroys and frees the object and nulls the pointer, so a second release does nothing.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Valvobex.Cronos.ImageProcessing;
    using Valvobex.Cronos.IR;
    using Valvobex.Cronos.IR.Formats;


    public class AgcFilter: IDisposable
    {
        private unsafe Valvobex.Cronos.ImageProcessing.Agc* _agc = null;

        public unsafe AgcFilter()
        {
            _agc = null;

            this.Allocate();
        }

        private void ReleaseAll()
        {
            this.ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            Valvobex.Cronos.ImageProcessing.Agc* agc = _agc;
            // The null check makes release idempotent: a second Dispose finds the field already
            // null and skips both native calls.
            if (agc != null)
            {
                Valvobex.Cronos.ImageProcessing.Agc* pAgc = agc;
                // The object is torn down before its storage goes back to delete, the reverse of
                // Allocate's @new then create_color_agc, and delete gets the same size that @new
                // was given.
                Module1.destroy_color_agc(pAgc);

                // Properly release native memory
                Module1.delete(pAgc, 16UL);

                // Clearing the field is what stops a later Dispose from destroying and deleting
                // the same block again.
                _agc = null;
            }
        }

        public unsafe void Create(IPixels src, IPixels dst, IntPtr scalePtr)
        {
            // The source is passed as 16-bit samples and dst and the scale buffer as bytes;
            // strides go through unchanged, and only src's width and height are given to the call.
            Module1.or_create_agc(
                _agc,
                (ushort*)src.PixelData.ToPointer(),
                (uint)src.Stride,
                (byte*)dst.PixelData.ToPointer(),
                (uint)dst.Stride,
                (byte*)scalePtr.ToPointer(),
                (uint)src.Width,
                (uint)src.Height);
        }

        public unsafe void setColorDistribution(ColorDistribution colorDistribution)
        {
            // The enum crosses to native code as its integer value.
            Module1.or_agc_set_color_distribution(_agc, (int)colorDistribution);
        }

        public unsafe void setColorDistributionSettings(ColorDistributionSettings settings)
        {
            Module1.agc_of(_agc).Settings = settings;
        }

        /// <summary>
        /// Colours of the palette from first to last, reversed when inverted.
        /// </summary>
        public unsafe void setPalette(List<Color> colors, [MarshalAs(UnmanagedType.U1)] bool inverted)
        {
            // With colours A, B, C and inverted set, i = 0 writes A to slot 2 and i = 2 writes C
            // to slot 0, giving C, B, A; each colour is stored as its ARGB int.
            int[] palette = new int[colors.Count];
            for (int i = 0; i < palette.Length; i++)
                palette[inverted ? palette.Length - 1 - i : i] = colors[i].ToArgb();
            Module1.agc_of(_agc).Palette = palette;
        }

        /// <summary>
        /// A fixed scale sets the AGC limits to the scale's limits as signals; any other scale
        /// type lets the AGC find them in each frame.
        /// </summary>
        public unsafe void setScaleData(IScale3 scale, IRadiometric2 radiometric, IRadiometricData2 radiometricData)
        {
            // Both limits are converted and stored even when the scale is not fixed, so the AGC
            // always holds the scale's current min and max as signals.
            ColorAgc agc = Module1.agc_of(_agc);
            agc.FixedLimits = scale.ScaleType == ScaleType.Fixed;
            agc.LimitMin = GetValueAsSignal(scale.Min, radiometric);
            agc.LimitMax = GetValueAsSignal(scale.Max, radiometric);
        }

        /// <summary>
        /// Colours src into dst like Create(src, dst, scalePtr); with fusion blending on and a
        /// 32-bit visual image of the same size, dst is then blended with the visual image by
        /// fusion.Blending (the weight of the IR colour).
        /// </summary>
        public unsafe void Create(IPixels src, IPixels visual, IPixels dst, IntPtr scalePtr, IRadiometric radiometric, IFusion fusion)
        {
            // The plain colouring runs first, so dst is filled even when no blending follows.
            Create(src, dst, scalePtr);
            // Blending is skipped, and dst left as coloured, when visual or fusion is missing,
            // blending is off, or visual is not 32-bit ARGB or differs from dst in size.
            if (visual == null || fusion == null || !fusion.UseBlending || visual.PixelFormat != PixelFormat.Format32bppArgb ||
                visual.Width != dst.Width || visual.Height != dst.Height)
                return;
            // a weights the IR colour and 1 - a the visual one: with a = 0.25, d = 200 and v = 100
            // the sum is 50 + 75 + 0.5 = 125.5, stored as 125.
            double a = fusion.Blending;
            for (int y = 0; y < dst.Height; y++)
            {
                // Each row starts at its own stride offset, because rows may be padded beyond
                // width * 4 bytes.
                byte* d = (byte*)dst.PixelData.ToPointer() + y * dst.Stride;
                byte* v = (byte*)visual.PixelData.ToPointer() + y * visual.Stride;
                // dst is walked as 4 bytes per pixel; the byte with i & 3 == 3, alpha in the
                // in-memory BGRA order of 32bpp ARGB, is left unchanged.
                for (int i = 0; i < dst.Width * 4; i++)
                    if ((i & 3) != 3)
                        d[i] = (byte)(a * d[i] + (1 - a) * v[i] + 0.5);
            }
        }

        public unsafe void applyIsothermLut(IPixels srcSignal, IPixels srcDst, PaletteLUT lut)
        {
            // The LUT's colour table pointer is passed as RGBQUAD entries; signal and destination
            // are both addressed as bytes and sized by srcSignal.
            Module1.or_color_agc_apply_isotherm_lut(
                _agc,
                (byte*)srcSignal.PixelData.ToPointer(),
                (uint)srcSignal.Stride,
                (byte*)srcDst.PixelData.ToPointer(),
                (uint)srcDst.Stride,
                (tagRGBQUAD*)lut.GetRBFColorLut(),
                (uint)srcSignal.Width,
                (uint)srcSignal.Height);
        }
        
        private unsafe void Allocate()
        {
            // The same size is given to delete in the finally block below and in ReleaseNative.
            Valvobex.Cronos.ImageProcessing.Agc* ptr = (Valvobex.Cronos.ImageProcessing.Agc*)Module1.@new(16UL);
            bool constructed = false;
            Valvobex.Cronos.ImageProcessing.Agc* agc;
            try
            {
                if (ptr != null)
                {
                    agc = Module1.create_color_agc(ptr);
                }
                else
                {
                    agc = null;
                }
                // constructed becomes true only after create_color_agc returns, so if that call
                // throws, the finally block frees the raw block before the exception leaves.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(ptr, 16UL);
                }
            }
            _agc = agc;
        }

        /// <summary>
        /// Limits are 16-bit signals: in SIGNAL units the value is truncated and only its low 16
        /// bits kept (70000.7 gives 70000 &amp; 0xFFFF = 4464); otherwise the radiometric model
        /// converts it and the result is cast to ushort.
        /// </summary>
        private ushort GetValueAsSignal(double val, IRadiometric radiometric)
        {
            uint result;
            if (radiometric.OutputUnit == OutputUnit.SIGNAL)
            {
                result = (uint)val & 0xFFFF;
            }
            else
            {
                result = (ushort)radiometric.ExtrapSignalFromOutput(val);
            }

            return (ushort)result;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call ReleaseNative, so native memory is handed back whether or not
            // disposing is set.
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native object is already released here, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
