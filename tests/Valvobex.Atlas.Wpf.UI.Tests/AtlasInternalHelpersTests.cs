/*
 * Writes a small PNG, then saves it with AtlasInternalHelpers.SaveToFile over an existing, larger
 * file. The result is compared byte for byte with what Save writes to a stream. The constructor
 * creates a temporary folder for each test, and Dispose deletes it with its contents.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Xunit;

// Saving an image to a file through AtlasInternalHelpers.
public class AtlasInternalHelpersTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "atlashelpers_" + Guid.NewGuid().ToString("N"));

    public AtlasInternalHelpersTests()
    {
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        Directory.Delete(_dir, true);
    }

    [Fact]
    public void SavingOverALargerFileLeavesOnlyTheNewImage()
    {
        string source = Path.Combine(_dir, "visual.png");
        using (var bitmap = new Bitmap(4, 3))
        {
            bitmap.SetPixel(1, 1, Color.Red);
            bitmap.Save(source, ImageFormat.Png);
        }
        string target = Path.Combine(_dir, "saved.png");
        // 100000 zero bytes is far more than a 4x3 PNG needs, so any tail left over from the old
        // file would make the byte comparison fail.
        File.WriteAllBytes(target, new byte[100000]);

        using (var image = new VisualImageFile(source))
        {
            AtlasInternalHelpers.SaveToFile(image, target);

            var expected = new MemoryStream();
            // Saving to a MemoryStream gives the reference bytes, so the test does not depend on
            // the exact PNG encoding.
            AtlasInternalHelpers.Save(image, expected);
            Assert.Equal(expected.ToArray(), File.ReadAllBytes(target));
        }
    }
}
