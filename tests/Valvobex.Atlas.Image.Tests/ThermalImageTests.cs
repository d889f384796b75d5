/*
 * Checks rendering, measurements, isotherms, settings round trips, saving and cropping on a 4x3
 * FFF built in memory by TestImages. Each test gets a temporary folder and a fresh
 * ThermalImageFile switched to signal units in the constructor. Dispose closes the image and then
 * deletes the folder. Expected values come from TestImages.Signal, a row-major array of 12
 * signals. The helpers Signal and At convert between pixel positions and that array, so assertions
 * can name a pixel by the signal it holds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Cronos.IR;
using Xunit;

namespace Valvobex.Atlas.Image.Tests
{
    /// <summary>
    /// Jobs on an FFF made with 009's structs (TestImages), opened through ThermalImageFile. The
    /// imaging-engine stand-in gives the raw signal only, so values are read in signal units and
    /// temperatures are refused.
    /// </summary>
    public class ThermalImageTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "atlasthermal_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// xUnit builds a new instance for every test, so changes to _image in one test are not
        /// seen by the next.
        /// </summary>
        private readonly ThermalImageFile _image;

        public ThermalImageTests()
        {
            Directory.CreateDirectory(_dir);
            string path = Path.Combine(_dir, "thermal.fff");
            File.WriteAllBytes(path, TestImages.Fff());
            _image = new ThermalImageFile(path);
            // The unit is switched before any test reads a value; with Celsius, reads throw, as
            // Temperatures_are_refused_without_the_calibration shows.
            _image.TemperatureUnit = TemperatureUnit.Signal;
        }

        public void Dispose()
        {
            _image.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Row-major index y * Width + x. With Width 4, pixel (1, 1) is index 5.
        /// </summary>
        private static int Signal(int x, int y) { return TestImages.Signal[y * TestImages.Width + x]; }

        /// <summary>
        /// Finds the first pixel holding the signal and turns its index back into a point: index 5
        /// gives (5 % 4, 5 / 4) = (1, 1). A signal that is absent gives index -1, which becomes
        /// (-1, 0).
        /// </summary>
        private static Point At(ushort signal)
        {
            int i = Array.IndexOf(TestImages.Signal, signal);
            return new Point(i % TestImages.Width, i / TestImages.Width);
        }

        [Fact]
        public void Fff_opens_with_its_size_and_raw_signal_and_renders_by_signal()
        {
            // The 4x3 size, the signal range 900 to 4000 and the value 2000 at (1, 1) all come
            // from TestImages.Signal.
            Assert.Equal(new Size(4, 3), _image.Size);
            Assert.Equal(TemperatureUnit.Signal, _image.TemperatureUnit);
            Assert.Equal(900, _image.MinSignalValue);
            Assert.Equal(4000, _image.MaxSignalValue);
            Assert.Equal(2000, _image.GetValueAt(new Point(1, 1)).Value);

            using (Bitmap bitmap = _image.Image)
            {
                Assert.Equal(new Size(4, 3), bitmap.Size);
                // Gray palette, linear over the signal: brighter pixels have the higher signal.
                var points = Enumerable.Range(0, 12).Select(i => new Point(i % 4, i / 4)).ToList();
                // OrderBy is stable, so pixels with equal keys keep row-major order in both lists.
                // The two orderings match only if brightness never falls as the signal rises.
                var byBrightness = points.OrderBy(p => bitmap.GetPixel(p.X, p.Y).R).ToList();
                Assert.Equal(points.OrderBy(p => Signal(p.X, p.Y)), byBrightness);
            }
        }

        [Fact]
        public void Temperatures_are_refused_without_the_calibration()
        {
            // Switching to Celsius makes value reads throw NotSupportedException and rendering
            // throw InvalidOperationException. Both exception types are asserted.
            _image.TemperatureUnit = TemperatureUnit.Celsius;

            Assert.Throws<NotSupportedException>(() => _image.GetValueAt(new Point(1, 1)));
            Assert.Throws<InvalidOperationException>(() => _image.Image);
        }

        [Theory]
        [InlineData("Arctic")]
        [InlineData("Cool")]
        [InlineData("Gray")]
        [InlineData("Iron")]
        [InlineData("Lava")]
        [InlineData("Rainbow")]
        [InlineData("Rainbow HC")]
        [InlineData("Warm")]
        public void Built_in_palette_colours_the_lowest_and_highest_signal(string name)
        {
            Palette palette = PaletteManager.FromString(name);
            _image.Palette = palette;

            using (Bitmap bitmap = _image.Image)
            {
                // 900 and 4000 are the lowest and highest signals, so with the automatic scale
                // they must take the palette's first and last colours.
                Point low = At(900), high = At(4000);
                // Comparing ToArgb values avoids Color equality, which also weighs whether a
                // colour is named, and compares the channels only.
                Assert.Equal(palette.PaletteColors.First().ToArgb(), bitmap.GetPixel(low.X, low.Y).ToArgb());
                Assert.Equal(palette.PaletteColors.Last().ToArgb(), bitmap.GetPixel(high.X, high.Y).ToArgb());
            }
        }

        [Fact]
        public void Palette_file_colours_the_image()
        {
            string path = TestImages.ThreeColourPalette(_dir);

            Palette palette = PaletteManager.Open(path);
            _image.Palette = palette;

            // Low, middle and high signal take the file's three colours (as the file keeps them).
            using (Bitmap bitmap = _image.Image)
            {
                // 2500 lies at (2500 - 900) / (4000 - 900) ≈ 0.52 of the range, so it is expected
                // to take the middle of the three colours.
                Assert.Equal(palette.PaletteColors.Select(c => c.ToArgb()),
                    new ushort[] { 900, 2500, 4000 }.Select(s => bitmap.GetPixel(At(s).X, At(s).Y).ToArgb()));
                Assert.True(palette.PaletteColors[1].R > 200 && palette.PaletteColors[1].G < 50);
            }
        }

        [Fact]
        public void Manual_scale_and_colour_distribution_change_the_rendering()
        {
            _image.Palette = PaletteManager.FromString("Gray");
            // Before any manual change, the scale adjusts automatically and spans the full signal
            // range, 900 to 4000.
            Assert.True(_image.Scale.IsAutoAdjustEnabled);
            Assert.Equal(900, _image.Scale.Range.Minimum);
            Assert.Equal(4000, _image.Scale.Range.Maximum);

            // Assigning a range is expected to switch automatic adjustment off.
            _image.Scale.Range = new Range<double>(1000, 2000);

            Assert.False(_image.Scale.IsAutoAdjustEnabled);
            Assert.Equal(1000, _image.Scale.Range.Minimum);
            Assert.Equal(2000, _image.Scale.Range.Maximum);
            Color[] linear;
            using (Bitmap bitmap = _image.Image)
            {
                // Signals from 2000 up get the top colour; 1500 sits mid-scale.
                Assert.Equal(Color.FromArgb(bitmap.GetPixel(At(2000).X, At(2000).Y).ToArgb()), Color.FromArgb(bitmap.GetPixel(At(4000).X, At(4000).Y).ToArgb()));
                // On the Gray scale from 1000 to 2000, signal 1500 sits at (1500 - 1000) / (2000 -
                // 1000) = 0.5, so its red channel should be near 127. The band 100 to 160 leaves
                // room around that value.
                Assert.InRange(bitmap.GetPixel(At(1500).X, At(1500).Y).R, 100, 160);
                // Keeps the linear colours, in TestImages.Signal order, for comparison with the
                // equalized rendering below.
                linear = TestImages.Signal.Select(s => bitmap.GetPixel(At(s).X, At(s).Y)).ToArray();
            }

            // Histogram equalization spreads the colours by how often each signal occurs rather
            // than linearly, so at least one pixel is expected to change colour.
            _image.ColorDistribution = ColorDistribution.HistogramEqualization;

            Assert.Equal(ColorDistribution.HistogramEqualization, _image.ColorDistribution);
            using (Bitmap bitmap = _image.Image)
            {
                Assert.NotEqual(linear, TestImages.Signal.Select(s => bitmap.GetPixel(At(s).X, At(s).Y)).ToArray());
            }
        }

        [Fact]
        public void Measurements_give_their_results_in_signal()
        {
            var spot = _image.Measurements.Add(new Point(1, 1));
            var box = _image.Measurements.Add(new Rectangle(1, 1, 2, 2));
            var line = _image.Measurements.Add(new Point(0, 1), new Point(3, 1));
            var ellipse = _image.Measurements.AddEllipse(0, 0, 4, 3);

            Assert.Equal(2000, spot.Value.Value);
            // The box Rectangle(1, 1, 2, 2) covers (1,1), (2,1), (1,2) and (2,2). These hold 2000,
            // 2500, 1100 and 1300, as the crop test also reads. That gives min 1100, max 2500 and
            // average 6900 / 4 = 1725, with the hot spot at (2,1) and the cold spot at (1,2).
            Assert.Equal(new[] { 1100.0, 2500, 1725 }, new[] { box.Min.Value, box.Max.Value, box.Average.Value });
            Assert.Equal(new Point(2, 1), box.HotSpot);
            Assert.Equal(new Point(1, 2), box.ColdSpot);
            // The line covers row 1, x = 0 to 3. Its values 1500, 2000, 2500 and 3000 give min
            // 1500, max 3000 at (3,1), and average 9000 / 4 = 2250.
            Assert.Equal(new[] { 1500.0, 3000, 2250 }, new[] { line.Min.Value, line.Max.Value, line.Average.Value });
            Assert.Equal(new Point(3, 1), line.HotSpot);
            // The ellipse's exact pixel set is not fixed here. The test only requires that min and
            // max are the values at the reported cold and hot spots, and that the average lies
            // between them.
            Assert.Equal(Signal(ellipse.HotSpot.X, ellipse.HotSpot.Y), ellipse.Max.Value);
            Assert.Equal(Signal(ellipse.ColdSpot.X, ellipse.ColdSpot.Y), ellipse.Min.Value);
            Assert.InRange(ellipse.Average.Value, ellipse.Min.Value, ellipse.Max.Value);
        }

        [Fact]
        public void Isotherm_above_paints_the_pixels_from_its_threshold()
        {
            Color[] before, after;
            using (Bitmap bitmap = _image.Image)
                before = TestImages.Signal.Select(s => bitmap.GetPixel(At(s).X, At(s).Y)).ToArray();

            var isotherm = _image.Isotherms.AddAbove();
            // Threshold 3000 is expected to recolour exactly the pixels with a signal of 3000 or
            // more, matching the >= check below, and to leave all other pixels as they were.
            isotherm.Threshold = 3000;

            Assert.Equal(1, _image.Isotherms.Count);
            using (Bitmap bitmap = _image.Image)
                after = TestImages.Signal.Select(s => bitmap.GetPixel(At(s).X, At(s).Y)).ToArray();
            for (int i = 0; i < TestImages.Signal.Length; i++)
            {
                if (TestImages.Signal[i] >= 3000)
                    Assert.NotEqual(before[i], after[i]);
                else
                    Assert.Equal(before[i], after[i]);
            }
        }

        [Fact]
        public void Contrast_colour_loaded_with_an_image_is_not_taken_as_a_custom_choice()
        {
            var isotherm = _image.Isotherms.AddAbove();

            // The test name ties SetContrastColor to a colour that comes with an image. It must
            // change ContrastColor without marking the colour as custom.
            isotherm.SetContrastColor(Valvobex.Atlas.Image.Isotherms.ContrastColor.Blue);

            Assert.Equal(Valvobex.Atlas.Image.Isotherms.ContrastColor.Blue, isotherm.ContrastColor);
            Assert.False(isotherm.IsUsingCustomContrastColor);
        }

        [Fact]
        public void Xml_settings_exported_from_one_image_are_imported_into_another()
        {
            _image.Palette = PaletteManager.FromString("Iron");
            _image.Scale.Range = new Range<double>(1000, 2000);
            _image.Measurements.Add(new Point(1, 1));
            _image.Isotherms.AddAbove().Threshold = 3000;

            var xml = _image.Serialize();

            string path = Path.Combine(_dir, "other.fff");
            File.WriteAllBytes(path, TestImages.Fff());
            using (var other = new ThermalImageFile(path))
            {
                // other is never switched to signal units, so the Signal unit read back must come
                // from the XML, together with the Iron palette, the range 1000 to 2000, the spot
                // and the isotherm.
                other.DeSerialize(xml);
                Assert.Equal(TemperatureUnit.Signal, other.TemperatureUnit);
                Assert.Equal(_image.Palette.Name, other.Palette.Name);
                Assert.Equal(1000, other.Scale.Range.Minimum);
                Assert.Equal(2000, other.Scale.Range.Maximum);
                Assert.Equal(1, other.Measurements.Count);
                Assert.Equal(1, other.Isotherms.Count);
            }
        }

        [Fact]
        public void Copying_an_image_keeps_its_polylines()
        {
            var points = new System.Collections.Generic.List<Point> { new Point(0, 0), new Point(3, 1), new Point(0, 2) };
            _image.Measurements.AddPolyLine(points);

            string path = Path.Combine(_dir, "other.fff");
            File.WriteAllBytes(path, TestImages.Fff());
            using (var other = new ThermalImageFile(path))
            {
                // Copy must carry the polyline across as a MeasurementPolyLine with the same three
                // points, in the same order.
                other.Copy(_image);
                var polyline = Assert.IsType<MeasurementPolyLine>(Assert.Single(other.Measurements));
                Assert.Equal(points, polyline.Points);
            }
        }

        /// <summary>Insulation and humidity alarms are set in temperatures, which need the calibration.</summary>
        [Fact]
        public void Alarms_are_refused_without_the_calibration()
        {
            // Both calls must throw and leave the alarm list empty, so a refused alarm is not
            // partly added.
            Assert.Throws<NotSupportedException>(() => _image.Alarms.AddInsulationAlarm("wall", 20, 0, 0.8));
            Assert.Throws<NotSupportedException>(() => _image.Alarms.AddHumidityAlarms("room", 20, 0.5, 0.8));
            Assert.Equal(0, _image.Alarms.Count);
        }

        [Fact]
        public void Radiometric_jpeg_opens_its_fff_payload()
        {
            string path = Path.Combine(_dir, "thermal.jpg");
            File.WriteAllBytes(path, TestImages.RadiometricJpeg());

            Assert.True(ThermalImageFile.IsThermalImage(path));
            using (var jpeg = new ThermalImageFile(path))
            {
                // The unit is set on this new instance too; the constructor only switched _image.
                jpeg.TemperatureUnit = TemperatureUnit.Signal;
                Assert.Equal(new Size(4, 3), jpeg.Size);
                Assert.Equal(2000, jpeg.GetValueAt(new Point(1, 1)).Value);
                Assert.Equal(4000, jpeg.Measurements.Add(new Point(3, 0)).Value.Value);
            }
        }

        [Fact]
        public void Crop_saves_the_rectangle_as_a_radiometric_jpeg()
        {
            string path = Path.Combine(_dir, "C_thermal.jpg");

            // Crop writes rectangle (1, 1, 2, 2) to a new radiometric JPEG. Pixel (0,0) of the
            // result maps to source (1,1), so every value is shifted by the rectangle's origin.
            _image.Crop(new Rectangle(1, 1, 2, 2), path);

            using (var cropped = new ThermalImageFile(path))
            {
                cropped.TemperatureUnit = TemperatureUnit.Signal;
                Assert.Equal(new Size(2, 2), cropped.Size);
                Assert.Equal(new[] { 2000.0, 2500, 1100, 1300 }, new[] { new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1) }.Select(p => cropped.GetValueAt(p).Value));
            }
        }

        [Fact]
        public void Fff_saved_with_a_spot_opens_again_with_its_size_signal_and_spot()
        {
            string path = Path.Combine(_dir, "saved.fff");
            // The spot at (3,0) holds signal 4000 and must survive the save as the only
            // MeasurementSpot.
            _image.Measurements.Add(new Point(3, 0));

            _image.Save(path);

            using (var saved = new ThermalImageFile(path))
            {
                saved.TemperatureUnit = TemperatureUnit.Signal;
                Assert.Equal(new Size(4, 3), saved.Size);
                // All 12 pixels of the reopened file are compared, in row-major order, against
                // TestImages.Signal.
                Assert.Equal(TestImages.Signal.Select(s => (double)s), Enumerable.Range(0, 12).Select(i => saved.GetValueAt(new Point(i % 4, i / 4)).Value));
                MeasurementSpot spot = Assert.Single(saved.Measurements.MeasurementSpots);
                Assert.Equal(new Point(3, 0), spot.Point);
                Assert.Equal(4000, spot.Value.Value);
            }
        }

        [Fact]
        public void Saving_over_a_longer_file_leaves_none_of_its_old_bytes()
        {
            string fresh = Path.Combine(_dir, "fresh.fff");
            string existing = Path.Combine(_dir, "existing.fff");
            _image.Save(fresh);
            long length = new FileInfo(fresh).Length;
            // The existing file is 1000 bytes of 0xFF longer than a fresh save. Its length must
            // equal the fresh save afterwards, so the save has to truncate the file instead of
            // overwriting only its start.
            File.WriteAllBytes(existing, Enumerable.Repeat((byte)0xFF, (int)length + 1000).ToArray());

            _image.Save(existing);

            Assert.Equal(length, new FileInfo(existing).Length);
        }

        /// <summary>The distance limit is in metres: 20000 ft is about 6096 m, within it.</summary>
        [Fact]
        public void Distance_in_feet_is_checked_against_the_limit_in_metres()
        {
            _image.DistanceUnit = DistanceUnit.Feet;

            _image.ThermalParameters.Distance = 20000;

            // Precision 0 rounds both values to whole numbers, so a small error from converting
            // feet to metres and back still passes.
            Assert.Equal(20000, _image.ThermalParameters.Distance, 0);
        }

        [Fact]
        public void Filter_added_to_the_image_processing_pipeline_announces_an_image_change()
        {
            int changes = 0;
            _image.Changed += (sender, e) => changes++;

            _image.ImageProcessing.ThermalPipeline.Add(new Valvobex.Atlas.Image.Filters.SignalLinearColorizationFilter());

            // Adding one filter must raise Changed exactly once, not zero times and not several
            // times.
            Assert.Equal(1, changes);
        }

        [Fact]
        public void Camera_information_read_before_a_frame_is_loaded_reads_the_frame_once_loaded()
        {
            using (var wrapper = new IrsdkWrapper())
            {
                var info = new CameraInformation(wrapper);
                // The CameraInformation is created on a wrapper that has no frame yet, and reading
                // FrameRate then throws. After OpenFromFff, the same instance must read the loaded
                // frame.
                Assert.ThrowsAny<Exception>(() => info.FrameRate);

                Assert.True(wrapper.OpenFromFff(TestImages.Fff()));

                Assert.Equal(0, info.FrameRate);
            }
        }

        [Fact]
        public void Box_at_the_top_left_corner_gives_its_statistics()
        {
            var box = _image.Measurements.Add(new Rectangle(0, 0, 2, 2));

            // The box starts at the image corner, so pixel (0,0) must be included. 1425 is the
            // mean of the four signals it covers.
            Assert.Equal(new[] { 1000.0, 2000, 1425 }, new[] { box.Min.Value, box.Max.Value, box.Average.Value });
        }
    }
}
