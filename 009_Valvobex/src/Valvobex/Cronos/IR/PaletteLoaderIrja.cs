namespace Valvobex.Cronos.IR
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// Read/write information about a palette from/to a file (IrjA palettes).
	/// </summary>
	public class PaletteLoaderIrja
	{
		/// <summary>
		/// Load the palette information from a file (.irja matlab format).
		/// </summary>
		public static bool ReadPaletteDefinition(Stream paletteStream, ref Palette palette)
		{
			// Warning! We will return a false statement from anywhere in this try-catch.
			//
			//          The reason for doing so is that we cannot afford to throw an exception caused elsewhere 
			//          up the chain within the .NET Framework. The exceptions MUST be caught HERE.
			long streamPosition = paletteStream.Position;
			try
			{
				// Use a method that throws out an IOException.
				var reader = new StreamReader(paletteStream, true); // detectEncodingFromByteOrderMarks

				// line is null on an empty stream. Split then throws, and the catch below turns
				// that into false.
				string line = PaletteLoaderUtility.ReadNextValidLine(reader);

				char[] sep = new char[1] { ',' };
				string[] parameters = line.Split(sep);
				// The header has to be exactly two comma-separated integers: a colour format and a
				// colour count.
				if (parameters.Length != 2)
				{
					return false;
				}

				int colorFormat = int.Parse(parameters[0], CultureInfo.InvariantCulture); // Should be 7.
				int numColors = int.Parse(parameters[1], CultureInfo.InvariantCulture); // Should be 256.

				var p = new Palette();

				// Only format 7 has the seven special-colour lines. They come before the palette,
				// in the order isotherm 1, isotherm 2, default measurement, below, above,
				// underflow, overflow.
				if (7 == colorFormat)
				{
					Color col = new Color();

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorIsotherm1 = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorIsotherm2 = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorDefaultMeasurement = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorBelowSpan = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorAboveSpan = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorUnderflow = col;

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.SpecialColorOverflow = col;
				}

				// Parse numOfColors.
				for (int i = 0; i < numColors; i++)
				{
					Color col = new Color();

					PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col);
					p.PaletteColors.Add(col);
				}

				palette = p;
				return true;
			}
			catch
			{
				// The stream is rewound only on failure. After a successful read it is left just
				// past the last colour that was read.
				paletteStream.Position = streamPosition;
			}

			return false;
		}
	}
}
