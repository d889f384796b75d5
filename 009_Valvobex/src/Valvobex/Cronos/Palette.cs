using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos
{
	/// <summary>
	/// A colour table with its special colours. Copying (constructor, Set, ChangePalette) copies
	/// the colour list, because Palettes.PaletteFromId hands out shared instances. Inverted is a
	/// flag only; the renderers apply the inversion themselves.
	/// </summary>
	public class Palette : IPalette
	{
		public Palette()
		{
			PaletteIdentifier = string.Empty;
			// "major.minor.edit date", the form PaletteLoaderFFF writes and reads back.
			PaletteVersion = "1.0.0 -";
			PaletteColors = new List<Color>();
		}

		public Palette(IPalette palette)
			: this()
		{
			Set(palette);
		}

		public string PaletteIdentifier { get; set; }

		public string PaletteVersion { get; set; }

		public Color SpecialColorUnderflow { get; set; }

		public Color SpecialColorOverflow { get; set; }

		public Color SpecialColorBelowSpan { get; set; }

		public Color SpecialColorAboveSpan { get; set; }

		public Color SpecialColorIsotherm1 { get; set; }

		public Color SpecialColorIsotherm2 { get; set; }

		public Color SpecialColorDefaultMeasurement { get; set; }

		public bool Inverted { get; set; }

		public List<Color> PaletteColors { get; set; }

		/// <summary>Stretch value of the palette file ([stretch]).</summary>
		public int Stretch { get; set; }

		/// <summary>Method value of the palette file ([method]).</summary>
		public int Method { get; set; }

		public void Set(IPalette palette)
		{
			PaletteIdentifier = palette.PaletteIdentifier;
			PaletteVersion = palette.PaletteVersion;
			SpecialColorUnderflow = palette.SpecialColorUnderflow;
			SpecialColorOverflow = palette.SpecialColorOverflow;
			SpecialColorBelowSpan = palette.SpecialColorBelowSpan;
			SpecialColorAboveSpan = palette.SpecialColorAboveSpan;
			SpecialColorIsotherm1 = palette.SpecialColorIsotherm1;
			SpecialColorIsotherm2 = palette.SpecialColorIsotherm2;
			SpecialColorDefaultMeasurement = palette.SpecialColorDefaultMeasurement;
			Inverted = palette.Inverted;
			PaletteColors = palette.PaletteColors == null ? new List<Color>() : new List<Color>(palette.PaletteColors);
			var other = palette as Palette;
			if (other != null)
			{
				Stretch = other.Stretch;
				Method = other.Method;
			}
		}

		/// <summary>Copies the source palette and sets the inverted flag.</summary>
		public void ChangePalette(IPalette palette, bool inverted)
		{
			Set(palette);
			Inverted = inverted;
		}
	}
}
