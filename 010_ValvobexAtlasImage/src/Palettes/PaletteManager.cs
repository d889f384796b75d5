using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Cronos;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Atlas.Image.Palettes
{
    /// <summary>
    /// Manages palettes.
    /// You can use the method FromString to retrieve one of the built-in palettes.
    /// If you have a custom palette you can use the Open method to load it.
    /// </summary>
    public class PaletteManager
    {
		/// <summary>
		/// This is set only by the internal constructor; the static members do not use it.
		/// </summary>
		private readonly IrsdkWrapper _irsdk;
        private Palette _paletteFromImage;
        internal PaletteManager(IrsdkWrapper image)
        {
            _irsdk = image;
        }        
        /// <summary>
        /// Returns the palette with the specified name. Do not specify any extension.
        /// Example: FromString("Iron")
        /// </summary>
        /// <param name="paletteName">Name of the palette to retrieve.</param>
        /// <returns>The built in palette. If not found null will be returned.</returns>
        public static Palette FromString(string paletteName)
        {
            // The name must match exactly, including case. Null is returned when no palette has
            // that name.
            return Palettes.FirstOrDefault(palette => palette.Name == paletteName);
        }
        
        /// <summary>
        /// Gets a list of the available built in palettes.
        /// </summary>
        public static List<Palette> Palettes { get { return _palettes; } }

		/// <summary>
		/// Gets the Arctic palette.
		/// </summary>
		public static Palette Arctic { get { return Palettes[0]; } }
		/// <summary>
		/// Gets the Cool palette.
		/// </summary>
		public static Palette Cool { get { return Palettes[1]; } }
		/// <summary>
		/// Gets the Grey palette.
		/// </summary>
		public static Palette Grey { get { return Palettes[2]; } }
		/// <summary>
		/// Gets the Iron palette.
		/// </summary>
		public static Palette Iron { get { return Palettes[3]; } }
		/// <summary>
		/// Gets the Lava palette.
		/// </summary>
		public static Palette Lava { get { return Palettes[4]; } }
		/// <summary>
		/// Gets the Rainbow palette.
		/// </summary>
		public static Palette Rainbow { get { return Palettes[5]; } }
		/// <summary>
		/// Gets the Rain High Contrast palette.
		/// </summary>
		public static Palette RainHighContrast { get { return Palettes[6]; } }
		/// <summary>
		/// Gets the Warm palette.
		/// </summary>
		public static Palette Warm { get { return Palettes[7]; } }

        /// <summary>
        /// Gets the palette that is in the image if there's one. Null if there's no palette in the image.
        /// </summary>
		public Palette FromImage { get{ return _paletteFromImage; } }

        /// <summary>
        /// FromImage stays null, or keeps its earlier value, when the current frame has no palette.
        /// </summary>
        internal void FetchPaletteFromImage()
        {
			// The palette is copied through a Cronos.Palette, so later changes to the frame do not
			// reach this instance.
			var palette = (_irsdk.Frame as Valvobex.Cronos.IR.Formats.IPalette);
			if(palette != null)
				_paletteFromImage = new Palette(new Cronos.Palette(palette));
		}

        /// <summary>
        /// Opens a palette from a stream.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static Palette Open(Stream stream)
        {
            Valvobex.Cronos.Palette palette = null;
            // The FFF format is checked first; when that check fails, the Irja reader is tried,
            // and if it also fails the method throws.
            if (!PaletteLoaderFFF.isCorrectFormat(stream))
            {
                if (!PaletteLoaderIrja.ReadPaletteDefinition(stream, ref palette))
                {
                    throw new InvalidOperationException("Invalid format.");
                }
            }
            else
            {
                // The return value of the FFF reader is not checked, unlike the Irja branch.
                PaletteLoaderFFF.ReadPaletteDefinition(stream, ref palette);
            }
            return new Palette(palette);
        }

        /// <summary>
        /// Opens a palette from a path. 
        /// The format can be either Irja (used by the Executive application) or the new .pal format created by Smartview.
        /// The palette files have the .ptf or .pal extension.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Palette Open(string fileName)
        {
            // Null and empty paths are rejected before GetFullPath is called, because GetFullPath
            // would throw a less specific exception for them.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(AllResources.PathMustBeValid, "fileName");
            }
            // The path is made absolute before the permission demand, so the demand covers the
            // exact file that is then opened.
            fileName = Path.GetFullPath(fileName);
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Read, fileName);
            permission.Demand();
            if (File.Exists(fileName) == false) 
                throw new FileNotFoundException(AllResources.FileDoesNotExist, fileName);
            // FileShare.ReadWrite lets the file be opened even while another process has it open
            // for writing.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Open(stream);
            }
        }
        /// <summary>
        /// The order of this list matters: the named properties such as Arctic or Iron read fixed
        /// positions in it, so inserting or reordering entries changes what they return.
        /// </summary>
        private static readonly List<Palette> _palettes = new List<Palette>() 
			{
                new Palette(Cronos.Palettes.Arctic),
                new Palette(Cronos.Palettes.Cool),
                new Palette(Cronos.Palettes.Grey),
                new Palette(Cronos.Palettes.Iron),
                new Palette(Cronos.Palettes.Lava),
                new Palette(Cronos.Palettes.Rain),
                new Palette(Cronos.Palettes.RainHC),
                new Palette(Cronos.Palettes.Warm)
			};
	}
}
