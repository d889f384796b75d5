/*
 * Checks camera-drive import and palette loading inside a temporary folder. The constructor
 * creates the folder for each test instance, and Dispose deletes it again. The import tests build
 * a small DCIM tree with MakeCameraDrive and list its images with CameraImport.GetImages. They
 * pass that list to StartImport with a library folder and check copying, moving, duplicate imports
 * and rollback after a failure. The palette tests look up the built-in palettes by name and open a
 * three-colour palette file written by TestImages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Valvobex.Atlas.Image.Import;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Cronos.IR;
using Xunit;

namespace Valvobex.Atlas.Image.Tests
{
    public class ImportAndPaletteTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form is 32 hex digits with no dashes, so each instance gets its own folder
        /// name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "atlasimg_" + Guid.NewGuid().ToString("N"));

        public ImportAndPaletteTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete must be recursive because the tests leave nested drive and library
            // folders with files in them.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Puts one image at the drive root, one in a numbered subfolder and one text file. A
        /// correct listing therefore has to recurse into subfolders and skip the file that is not
        /// an image. Returns the DCIM path.
        /// </summary>
        private string MakeCameraDrive()
        {
            string drive = Path.Combine(_dir, "DCIM");
            Directory.CreateDirectory(Path.Combine(drive, "100_0001"));
            File.WriteAllText(Path.Combine(drive, "IR_0001.jpg"), "a");
            File.WriteAllText(Path.Combine(drive, "100_0001", "IR_0002.fff"), "b");
            File.WriteAllText(Path.Combine(drive, "100_0001", "notes.txt"), "c");
            return drive;
        }

        [Fact]
        public void Camera_drive_import_finds_the_images_and_copies_them()
        {
            string drive = MakeCameraDrive();
            var import = new CameraImport();
            FileInfo[] reported = null;

            // The callback's files are captured so they can be checked against the returned list.
            // The last delegate always answers false.
            List<FileInfo> images = import.GetImages(drive, files => reported = files, () => false);

            // Sorting by name makes the check independent of the order the folders are walked.
            // notes.txt must not appear.
            Assert.Equal(new[] { "IR_0001.jpg", "IR_0002.fff" }, images.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(2, reported.Length);

            string library = Path.Combine(_dir, "Library");
            Directory.CreateDirectory(library);
            // A third argument of false asks for a copy, so the file shows up in the library and
            // also stays on the drive.
            Assert.True(import.StartImport(images, library, false, () => false));
            Assert.True(File.Exists(Path.Combine(library, "IR_0001.jpg")));
            Assert.True(File.Exists(Path.Combine(drive, "IR_0001.jpg")));
            // Importing the same list into the same library a second time is expected to throw,
            // because the copies are already there.
            Assert.Throws<FileAlreadyImportedException>(() => import.StartImport(images, library, false, () => false));
        }

        [Fact]
        public void Camera_drive_import_moves_when_asked()
        {
            string drive = MakeCameraDrive();
            var import = new CameraImport();
            List<FileInfo> images = import.GetImages(drive, files => { }, () => false);
            string library = Path.Combine(_dir, "Library");
            Directory.CreateDirectory(library);

            // A third argument of true asks for a move, so the subfolder image must leave the
            // drive.
            Assert.True(import.StartImport(images, library, true, () => false));

            Assert.True(File.Exists(Path.Combine(library, "IR_0002.fff")));
            Assert.False(File.Exists(Path.Combine(drive, "100_0001", "IR_0002.fff")));
        }

        [Fact]
        public void Camera_drive_import_rolls_back_the_copied_files_when_a_file_is_missing()
        {
            string drive = MakeCameraDrive();
            var import = new CameraImport();
            List<FileInfo> images = import.GetImages(drive, files => { }, () => false);
            // Appends a path that was never created, after the two real images, so the import
            // fails partway through.
            images.Add(new FileInfo(Path.Combine(drive, "IR_0003.jpg")));
            string library = Path.Combine(_dir, "Library");
            Directory.CreateDirectory(library);

            Assert.Throws<FileNotFoundException>(() => import.StartImport(images, library, false, () => false));

            // An empty library shows that every file copied before the failure was removed again.
            Assert.Empty(Directory.GetFiles(library));
        }

        [Fact]
        public void Camera_drive_import_rolls_back_an_overwrite_to_the_file_it_replaced()
        {
            string library = Path.Combine(_dir, "Library");
            Directory.CreateDirectory(library);
            // A library file with the same name as a drive image is written first, holding "old".
            File.WriteAllText(Path.Combine(library, "IR_0001.jpg"), "old");
            var import = new CameraImport();
            List<FileInfo> images = import.GetImages(MakeCameraDrive(), files => { }, () => false);
            images.Add(new FileInfo(Path.Combine(_dir, "missing.jpg")));

            // The fifth argument true lets the import replace existing files. The missing file
            // then makes it fail, and the replaced file must get its old content back.
            Assert.Throws<FileNotFoundException>(() => import.StartImport(images, library, false, () => false, true));

            Assert.Equal("old", File.ReadAllText(Path.Combine(library, "IR_0001.jpg")));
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
        public void Built_in_palettes_are_found_by_name(string name)
        {
            // FromString must match each display name, including the space in "Rainbow HC". The
            // test requires more than one colour, so a palette with a single colour fails.
            Palette palette = PaletteManager.FromString(name);

            Assert.NotNull(palette);
            Assert.True(palette.PaletteColors.Count > 1);
        }

        [Fact]
        public void Palette_file_opens_with_its_colours()
        {
            string path = TestImages.ThreeColourPalette(_dir);

            // The palette file is written into the temp folder, so it is removed with the folder.
            Palette palette = PaletteManager.Open(path);

            Assert.Equal(3, palette.PaletteColors.Count);
            Assert.Equal(255, palette.PaletteColors[1].R);
            Assert.Equal(0, palette.PaletteColors[1].G);
            // Opening a path that does not exist must throw FileNotFoundException rather than
            // return null.
            Assert.Throws<FileNotFoundException>(() => PaletteManager.Open(Path.Combine(_dir, "none.pal")));
        }
    }
}
