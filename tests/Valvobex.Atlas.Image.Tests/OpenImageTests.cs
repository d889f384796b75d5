/*
 * Opens visual and thermal images through ImgProc. The visual images are a JPEG and a PNG drawn
 * red on the left half and blue on the right; the thermal one is an FFF from TestImages. Checks
 * read pixels on each side. Rotation is checked by saving, reopening and seeing the colours change
 * sides. Files live in a per-test temporary folder removed in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImgProc;
using ImgProc.ValvobexFileFormat;
using Xunit;

namespace Valvobex.Atlas.Image.Tests
{
    public class OpenImageTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "atlasimg_" + Guid.NewGuid().ToString("N"));
        private readonly string _jpeg, _png, _fff;

        public OpenImageTests()
        {
            Directory.CreateDirectory(_dir);
            _jpeg = Path.Combine(_dir, "visual.jpg");
            _png = Path.Combine(_dir, "visual.png");
            using (var bitmap = new Bitmap(40, 30))
            {
                // 96 dpi is set explicitly so the saved PNG carries a resolution.
                bitmap.SetResolution(96, 96);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.FromArgb(200, 30, 30));
                    // Blue covers x 20 to 39, so x 5 is red and x 35 blue.
                    g.FillRectangle(Brushes.Blue, 20, 0, 20, 30);
                }
                bitmap.Save(_jpeg, ImageFormat.Jpeg);
                // Mono's JPEG decoder reports no resolution, which rotation needs: PNG keeps it.
                bitmap.Save(_png, ImageFormat.Png);
            }
            _fff = Path.Combine(_dir, "thermal.fff");
            File.WriteAllBytes(_fff, TestImages.Fff());
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The ranges leave room for JPEG compression around the drawn red (200, 30, 30).
        /// </summary>
        private static void AssertRed(Color c)
        {
            Assert.InRange(c.R, 180, 220);
            Assert.InRange(c.B, 0, 60);
        }

        [Fact]
        public void Visual_jpeg_opens_with_its_size_and_pixels()
        {
            // A plain JPEG is not a thermal image but opens as a visual one with its 40x30 size.
            Assert.False(ThermalImageFile.IsThermalImage(_jpeg));
            using (var image = new VisualImageFile(_jpeg))
            {
                Assert.Equal(40, image.Width);
                Assert.Equal(30, image.Height);
                AssertRed(image.Image.GetPixel(5, 15));
                Assert.True(image.Image.GetPixel(35, 15).B > 200);
            }
        }

        [Fact]
        public void Visual_image_saved_after_rotation_reopens_rotated()
        {
            string saved = Path.Combine(_dir, "rotated.png");
            using (var image = new VisualImageFile(_png))
            {
                // 180 degrees swaps the halves; Save writes to the new path and FileName follows
                // it.
                image.SetRotate(180);
                image.Save(saved);
                Assert.Equal(saved, image.FileName);
            }
            using (var image = new VisualImageFile(saved))
            {
                Assert.Equal(40, image.Width);
                // Width stays 40, and x 35, blue before, is now red.
                AssertRed(image.Image.GetPixel(35, 15));
            }
        }

        [Fact]
        public void Fff_file_is_a_thermal_image_of_kind_fff()
        {
            Assert.True(ThermalImageFile.IsThermalImage(_fff));
            using (var stream = File.OpenRead(_fff))
            {
                Assert.Equal(ThermalImageType.Fff, ImageIdentifier.GetImageType(stream));
            }
            // Opening an FFF as a visual image throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new VisualImageFile(_fff));
        }
    }
}
