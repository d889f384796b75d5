/*
 * Fills palette LUTs with the signal-linear, temperature-linear and histogram-equalization fillers
 * and with the isotherm LUT. It then colours tiny frames through AgcFilter and compares the pixels
 * with palette entries. A Fake IRadiometric maps signal to output as a square root, so each
 * expected colour can be worked out by hand. Pixel buffers come from the Pixels helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;
using Xunit;

using Valvobex.Cronos.IR.Formats.Tests;

namespace Valvobex.Cronos.Filter.Adapter.Tests
{
    public class LutTests
    {
        // Palette laid out as 008's PaletteHandler builds it: slots 0..7 special, the scale from 8.
        private static List<Color> Palette(int scaleColors)
        {
            // Special slots differ in green and scale colours differ in red, so every slot index
            // gives a distinct ARGB value.
            var colors = Enumerable.Range(0, 8).Select(i => Color.FromArgb(255, 0, i * 30, 0)).ToList();
            colors.AddRange(Enumerable.Range(0, scaleColors).Select(k => Color.FromArgb(255, k * 20, 0, 0)));
            return colors;
        }

        /// <summary>
        /// Returns ARGB integers, because the destination buffer holds ints and is compared as
        /// such.
        /// </summary>
        private static int C(List<Color> palette, int index) { return palette[index].ToArgb(); }

        // Output = sqrt(signal): signals 100..400 give 10..20 degrees.
        private static IRadiometric Radiometric(int underflow = 0, int overflow = 65535)
        {
            var fake = new Fake(typeof(IRadiometric));
            fake.Handlers["get_OutputUnit"] = a => OutputUnit.Celsius;
            fake.Handlers["get_Underflow"] = a => underflow;
            fake.Handlers["get_Overflow"] = a => overflow;
            fake.Handlers["ExtrapOutputFromSignal"] = a => Math.Sqrt((int)a[0]);
            // The inverse of the square root, rounded: 12 degrees gives signal 144.
            fake.Handlers["ExtrapSignalFromOutput"] = a => (int)Math.Round((double)a[0] * (double)a[0]);
            // Fills a[2] with the outputs for signals a[0] through a[1]; index 0 holds the first
            // signal.
            fake.Handlers["SignalsToOutput"] = a =>
            {
                var values = (IRValue[])a[2];
                for (int s = (int)a[0]; s <= (int)a[1]; s++)
                    values[s - (int)a[0]].Value = Math.Sqrt(s);
                return null;
            };
            return fake.As<IRadiometric>();
        }

        private static PaletteLUT Linear(bool temperature, IRadiometric radiometric, List<Color> palette, uint min, uint max)
        {
            var lut = new PaletteLUT();
            // The fillers take the palette as a pointer and a length, so it is copied to an int
            // array and pinned; the handle is freed once the fill returns.
            int[] argb = palette.Select(c => c.ToArgb()).ToArray();
            var handle = GCHandle.Alloc(argb, GCHandleType.Pinned);
            bool ok = temperature
                ? new TemperatureLinear().FillPaletteLUT(radiometric, handle.AddrOfPinnedObject(), argb.Length, min, max, lut)
                : new SignalLinear().FillPaletteLUT(radiometric, handle.AddrOfPinnedObject(), argb.Length, min, max, lut);
            handle.Free();
            Assert.True(ok);
            return lut;
        }

        // Colours a frame through the LUT (every LUT entry is set) and returns the pixels.
        private static int[] Colorize(PaletteLUT lut, params ushort[] signals)
        {
            // A single row as wide as the number of signals.
            using (var src = Pixels.Signal(signals.Length, signals))
            using (var dst = Pixels.Bgra(signals.Length, 1))
            using (var agc = new AgcFilter())
            {
                // With a LUT that has no isotherms, each output pixel is simply the LUT entry for
                // its signal.
                agc.applyIsothermLut(src, dst, lut);
                return Enumerable.Range(0, signals.Length).Select(i => dst[i]).ToArray();
            }
        }

        [Fact]
        public void SignalLinear_SpreadsPaletteOverScale_WithSpanAndSensorLimitColors()
        {
            var p = Palette(5);
            // Walk through the cases: 50 is under the sensor underflow of 100, so it gets slot 3.
            // 900 is below the span start of 1000, so it gets slot 1. From 1000 to 2000 the five
            // scale colours take slots 8 to 12, so 1250 maps to 9, 1500 to 10 and 2000 to 12. 2100
            // is above the span, so it gets slot 2. 61000 is over the overflow of 60000, so it
            // gets slot 4.
            var lut = Linear(false, Radiometric(100, 60000), p, 1000, 2000);
            Assert.Equal(new[] { C(p, 3), C(p, 1), C(p, 8), C(p, 9), C(p, 10), C(p, 12), C(p, 2), C(p, 4) },
                Colorize(lut, 50, 900, 1000, 1250, 1500, 2000, 2100, 61000));
        }

        [Fact]
        public void TemperatureLinear_SpreadsPaletteOverOutputValues()
        {
            var p = Palette(11);
            // Signals 100 to 400 are 10 to 20 degrees, the two ends of the eleven scale colours,
            // which are slots 8 and 18.
            var lut = Linear(true, Radiometric(), p, 100, 400);
            // 144, 225, 361 are 12, 15, 19 degrees: one palette step per degree.
            Assert.Equal(new[] { C(p, 8), C(p, 10), C(p, 13), C(p, 17), C(p, 18) },
                Colorize(lut, 100, 144, 225, 361, 400));
        }

        [Fact]
        public void HistogramEqualization_PlacesSignalsBySummedRootFrequencies()
        {
            var p = Palette(11);
            // Frequencies 1, 4, 9 have roots 1, 2, 3: 2000 sits at 2/5 of the way from 1000 to 3000.
            ushort[] frame = new ushort[] { 1000 }.Concat(Enumerable.Repeat((ushort)2000, 4)).Concat(Enumerable.Repeat((ushort)3000, 9)).ToArray();
            var lut = new PaletteLUT();
            // The equalizer reads the frame directly from the pinned pixels, described by its
            // stride and a one-row size.
            using (var src = Pixels.Signal(frame.Length, frame))
            using (var eq = new HistogramEqualizationSqrt())
                Assert.True(eq.FillPaletteLUT(Radiometric(), src.PixelData, src.Stride, new Size(src.Width, 1), p, 1000, 3000, lut));
            // Signals between populated levels keep the lower level's colour: 1500 gets 1000's
            // slot 8, and 2500 gets 2000's slot 12.
            Assert.Equal(new[] { C(p, 8), C(p, 8), C(p, 12), C(p, 12), C(p, 18) }, Colorize(lut, 1000, 1500, 2000, 2500, 3000));
        }

        [Theory]
        [InlineData(ColorDistribution.Gamma, new[] { 0, 1, 1, 1, 1, 1, 4, 10 })]
        [InlineData(ColorDistribution.PiecewiseLinear, new[] { 0, 7, 7, 7, 7, 7, 9, 10 })]
        [InlineData(ColorDistribution.Speed, new[] { 0, 5, 5, 5, 5, 5, 8, 10 })]
        [InlineData(ColorDistribution.Aurora, new[] { 0, 1, 5, 5, 5, 4, 8, 9 })]
        public void Agc_ColorsFrameByDistributionCurve_AndDrawsScaleBar(ColorDistribution distribution, int[] expected)
        {
            // Eleven scale colours with no special slots, so expected pixels index the palette
            // directly.
            var palette = Enumerable.Range(0, 11).Select(k => Color.FromArgb(255, k * 20, 0, 0)).ToList();
            var settings = new ColorDistributionSettings { Gamma = 2, PercentPerBin = 25 };
            // Create writes the scale bar through a pointer into these 224 pinned ints, one colour
            // per entry.
            int[] bar = new int[224];
            var barHandle = GCHandle.Alloc(bar, GCHandleType.Pinned);
            // One row of 8: a single 1000, five 2000s, then 3000 and 4000.
            using (var src = Pixels.Signal(8, 1000, 2000, 2000, 2000, 2000, 2000, 3000, 4000))
            using (var dst = Pixels.Bgra(8, 1))
            using (var agc = new AgcFilter())
            {
                agc.setPalette(palette, false);
                agc.setColorDistribution(distribution);
                agc.setColorDistributionSettings(settings);
                agc.Create(src, dst, barHandle.AddrOfPinnedObject());
                Assert.Equal(expected.Select(i => palette[i].ToArgb()), Enumerable.Range(0, 8).Select(i => dst[i]));
            }
            barHandle.Free();
            // The bar runs from the top colour, palette[10], at index 0 down to palette[0] at its
            // last entry.
            Assert.Equal(palette[10].ToArgb(), bar[0]);
            Assert.Equal(palette[0].ToArgb(), bar[223]);
        }

        [Fact]
        public void Isotherms_AreColoredOverThePalette()
        {
            var p = Palette(5);
            var lut = Linear(false, Radiometric(), p, 1000, 2000);
            var isoPalette = new Palette { PaletteColors = new List<Color> { Color.Cyan, Color.Magenta, Color.Yellow } };
            var isotherms = new Isotherms.Isotherms();
            // Isotherm bounds are in output units, so they are given as square roots of the
            // intended signals. For example, Math.Sqrt(1050) makes signal 1050 the Below limit.
            isotherms.IsothermCollection.Add(new Isotherm { Type = IsothermType.Below, Max = Math.Sqrt(1050), FillMode = IsothermFillMode.Contrast, ContrastColor = ContrastColor.Palette1 });
            isotherms.IsothermCollection.Add(new Isotherm { Type = IsothermType.Interval, Min = Math.Sqrt(1100), Max = Math.Sqrt(1150), FillMode = IsothermFillMode.Contrast, ContrastColor = ContrastColor.Red });
            isotherms.IsothermCollection.Add(new Isotherm { Type = IsothermType.Interval, Min = Math.Sqrt(1200), Max = Math.Sqrt(1400), FillMode = IsothermFillMode.Palette, Palette = isoPalette });
            isotherms.IsothermCollection.Add(new Isotherm { Type = IsothermType.Above, Min = Math.Sqrt(1800), Color = Color.Lime });
            // Span 1000 to 2000 matches the LUT built above. White and black are the two colours
            // passed for contrast fills.
            new IsothermLUT().AddIsothermsToPaletteLUT(isotherms, Radiometric(), 1000, 2000, p, lut, Color.White, Color.Black);
            // 1000 is under the Below limit, so it takes white. 1125 is in the red contrast
            // interval, so it takes (191, 0, 0). The palette isotherm spreads cyan, magenta and
            // yellow over 1200 to 1400. 1500 keeps its scale colour, slot 10, halfway through the
            // five colours. 1900 and 2500 are above 1800, so both take lime, even though 2500 is
            // past the span.
            Assert.Equal(new[] { Color.White.ToArgb(), Color.FromArgb(191, 0, 0).ToArgb(), Color.Cyan.ToArgb(), Color.Magenta.ToArgb(),
                Color.Yellow.ToArgb(), C(p, 10), Color.Lime.ToArgb(), Color.Lime.ToArgb() },
                Colorize(lut, 1000, 1125, 1200, 1300, 1400, 1500, 1900, 2500));
        }

        [Fact]
        public void IsothermLut_OverAgcOutput_ChangesOnlyIsothermPixels()
        {
            // With a Signal output unit, the isotherm's Min of 3000 is compared with the raw
            // signal, and only get_OutputUnit needs a handler.
            var palette = new List<Color> { Color.Black, Color.White };
            var isotherms = new Isotherms.Isotherms();
            isotherms.IsothermCollection.Add(new Isotherm { Type = IsothermType.Above, Min = 3000, Color = Color.Red });
            var signalUnit = new Fake(typeof(IRadiometric));
            signalUnit.Handlers["get_OutputUnit"] = a => OutputUnit.Signal;
            var lut = new PaletteLUT();
            // Every entry from 0 to 65535 is allocated before isotherms are added. The test
            // expects entries no isotherm touches to leave the AGC colour in place.
            lut.AllocColor(0, 65536);
            new IsothermLUT().AddIsothermsToPaletteLUT(isotherms, signalUnit.As<IRadiometric>(), 0, 65535, palette, lut, Color.White, Color.Black);
            using (var src = Pixels.Signal(3, 1000, 2000, 3000))
            using (var dst = Pixels.Bgra(3, 1))
            using (var agc = new AgcFilter())
            {
                agc.setPalette(palette, false);
                // IntPtr.Zero means no scale bar is drawn. The two-colour palette makes 1000 black
                // and 2000 white, and the LUT applied afterwards recolours only the 3000 pixel.
                agc.Create(src, dst, IntPtr.Zero);
                agc.applyIsothermLut(src, dst, lut);
                Assert.Equal(new[] { Color.Black.ToArgb(), Color.White.ToArgb(), Color.Red.ToArgb() }, new[] { dst[0], dst[1], dst[2] });
            }
        }

        /// <summary>
        /// The bar is 1x3, with index 0 holding the scale minimum's colour, slot 8, and index 2 the
        /// maximum's, slot 18. The middle entry lands on slot 13 for either filler.
        /// </summary>
        [Theory]
        [InlineData(ColorDistribution.SignalLinear, new[] { 8, 13, 18 })]
        [InlineData(ColorDistribution.TemperatureLinear, new[] { 8, 13, 18 })]
        public void ScaleBar_ShowsLutColorsFromScaleMinToMax(ColorDistribution distribution, int[] expected)
        {
            var p = Palette(11);
            bool temperature = distribution == ColorDistribution.TemperatureLinear;
            var lut = Linear(temperature, Radiometric(), p, 100, 400);
            int[] bar = new int[3];
            var handle = GCHandle.Alloc(bar, GCHandleType.Pinned);
            using (var scale = new ScaleColorization())
            {
                scale.SetColorDistibution(distribution);
                scale.SetPaletteLUT(lut);
                scale.Update(Radiometric(), 100, 400, handle.AddrOfPinnedObject(), new Size(1, 3), false);
            }
            handle.Free();
            Assert.Equal(expected.Select(i => C(p, i)), bar);
        }
    }
}
