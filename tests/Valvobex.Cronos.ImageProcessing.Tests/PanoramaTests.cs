/*
 * Tests panorama cropping and registration on synthetic frames. Scene draws a seeded random scene,
 * and Window copies a rectangle of it into a frame wrapped in ImageData. Windows cut from one
 * scene therefore share exactly the pixels where they overlap. Registration is expected to group
 * windows of the same scene and give each its horizontal offset within the group, while windows of
 * an unrelated scene form a group of their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;
using Xunit;

namespace Valvobex.Cronos.ImageProcessing.Tests
{
    public class PanoramaTests
    {
        /// <summary>A random scene; windows of it overlap where they share pixels.</summary>
        private static ushort[,] Scene(int seed, int width, int height)
        {
            // A fixed seed makes every run draw the same scene. Values lie from 10000 to 49999,
            // and the array is indexed [x, y].
            Random random = new Random(seed);
            ushort[,] scene = new ushort[width, height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    scene[x, y] = (ushort)random.Next(10000, 50000);
            return scene;
        }

        private static ImageData Window(ushort[,] scene, int left, int top, int width, int height)
        {
            TestFrame frame = new TestFrame(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    frame[x, y] = scene[left + x, top + y];
            return new ImageData(new TestFormat(frame));
        }

        [Fact]
        public void CropKeepsOnlyTheRectangle()
        {
            TestFrame frame = new TestFrame(6, 4);
            // Each pixel value equals its row-major index y × 6 + x, so the cropped data shows
            // which pixels were kept.
            for (int i = 0; i < frame.Data.Length; i++) frame.Data[i] = (ushort)i;

            Panorama.Crop(new TestFormat(frame), new Rectangle(2, 1, 3, 2));

            Assert.Equal(3, frame.Width);
            Assert.Equal(2, frame.Height);
            // Rectangle (2, 1, 3, 2) keeps columns 2 to 4 of rows 1 and 2, giving 8, 9, 10 and 14,
            // 15, 16. The frame is cropped in place.
            Assert.Equal(new ushort[] { 8, 9, 10, 14, 15, 16 }, frame.Data);
        }

        [Fact]
        public void RegistrationGroupsOverlappingImagesAndSeparatesUnrelatedOnes()
        {
            ushort[,] strip = Scene(1, 120, 30);
            ushort[,] other = Scene(2, 80, 30);
            // Strip windows at 0, 75, 25, 50: 0-25, 25-50 and 50-75 overlap, so the pairs (0,2) and (1,3) form
            // two groups that (2,3) merges. The two windows of the other scene come after the merge.
            List<ImageData> images = new List<ImageData>
            {
                Window(strip, 0, 0, 40, 30), Window(strip, 75, 0, 40, 30), Window(strip, 25, 0, 40, 30),
                Window(strip, 50, 0, 40, 30), Window(other, 0, 0, 40, 30), Window(other, 22, 0, 40, 30),
            };
            using (Panorama panorama = new Panorama())
            {
                Assert.Equal(0, panorama.ImageGroupCount);

                panorama.RegisterImages(images);

                Assert.Equal(2, panorama.ImageGroupCount);
                List<ImageData> stripGroup = panorama.GetImageGroup(0);
                Assert.Equal(4, stripGroup.Count);
                // Each strip window's Dx equals its left edge in the strip, in input order, so
                // offsets are relative to the window at 0.
                Assert.Equal(new[] { 0, 75, 25, 50 }, stripGroup.ConvertAll(data => data.Transformation.Dx));
                Assert.All(panorama.GetImageGroup(1), data => Assert.Contains(data.Format, new[] { images[4].Format, images[5].Format }));
                // The second window of the other scene lies 22 pixels to the right of the first.
                Assert.Equal(22, panorama.GetImageGroup(1)[1].Transformation.Dx);
            }
        }
    }
}
