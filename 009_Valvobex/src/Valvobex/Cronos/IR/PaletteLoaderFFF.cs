/*
 * Reads and writes palettes as ASCII text made of bracketed section tags, each followed by its
 * value lines. isCorrectFormat scans the whole stream for the tags and then puts the position
 * back, so ReadPaletteDefinition can start its own reader at the same point. ReadPaletteDefinition
 * hands each tag line to code that parses the lines after it and builds a new Palette, which
 * replaces the caller's only on success. WritePaletteDefinition emits the sections in a fixed
 * order, turning every colour into studio-range Y, Cr, Cb triples through ConvertFromRGBAToYCbCr
 * and ToByte.
 */
namespace Valvobex.Cronos.IR
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;

	using Valvobex.Cronos.IR.Math;

	/// <summary>
	/// Read/write information about a palette from/to a file (FFF palettes).
	/// </summary>
	public class PaletteLoaderFFF
	{
		/// <summary>
		/// Section headers, each on its own line; the reader matches them case-insensitively at the
		/// start of a line, and isCorrectFormat needs all six present with [version] as the first
		/// bracketed text.
		/// </summary>
		private const string tagVersion = "[version]";
		private const string tagNoOfColors = "[noOfColors]";
		private const string tagStretch = "[stretch]";
		private const string tagMethod = "[method]";
		private const string tagSpecialColors = "[specialColors]"; // Overflow; Underflow; Above; Below; Isotherm1; Isotherm2.
		private const string tagPalette = "[palette]"; // Start of palette colors.

		/// <summary>
		/// Label lines for the written file; ReadNextValidLine skips any line starting with '#', so
		/// they carry no data.
		/// </summary>
		private const string commentColors = "# Values in Y Cr Cb order";
		private const string commentOverflow = "# overflow";
		private const string commentUnderflow = "# underflow";
		private const string commentAbove = "#above";
		private const string commentBelow = "#below";
		private const string commentIsotherm1 = "# isotherm 1";
		private const string commentIsotherm2 = "# isotherm 2";
		private const string commentDefaultMeasurement = "# Default Measurement";

		/// <summary>
		/// Check the format of the stream with respect to the palette format.
		/// </summary>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="System.OutOfMemoryException"></exception>
		/// <exception cref="System.ObjectDisposedException"></exception>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		public static bool isCorrectFormat(Stream paletteStream)
		{
			long streamPosition = paletteStream.Position;

			try
			{
				// Use a method that throws out an IOException.
				string str = new StreamReader(paletteStream, Encoding.ASCII).ReadToEnd();
				// With no '[' this is -1 and Substring throws ArgumentOutOfRangeException, as it
				// also does when fewer than nine characters follow the first '['; both end in the
				// catch and a false result.
				int idxTag = str.IndexOf('[');

				string firstTag = str.Substring(idxTag, tagVersion.Length);
				if (tagVersion != firstTag)
				{
					return false;
				}

				if (str.Contains(tagVersion) &&
					str.Contains(tagNoOfColors) &&
					str.Contains(tagStretch) &&
					str.Contains(tagMethod) &&
					str.Contains(tagSpecialColors) &&
					str.Contains(tagPalette))
				{
					return true;
				}
			}
			catch (IOException)
			{
				// Ignore and continue below.
			}
			catch (OutOfMemoryException)
			{
				// Ignore and continue below.
			}
			catch (ObjectDisposedException)
			{
				// Ignore and continue below.
			}
			catch (ArgumentNullException)
			{
				// Ignore and continue below.
			}
			catch (ArgumentOutOfRangeException)
			{
				// Ignore and continue below.
			}
			finally
			{
				// Set the stream position to its old value.
				paletteStream.Position = streamPosition;
			}

			return false;
		}

		/// <summary>
		/// Reads the next line that is neither empty nor a '#' comment; if it starts with "tag=",
		/// value gets the rest, so tag "name" and line "name=Iron" give "Iron". A non-matching line
		/// is still consumed and value keeps what the caller passed. The Substring stays in range
		/// because a matching line is at least tag.Length + 1 long, and "name=" gives an empty
		/// string.
		/// </summary>
		private static void ParseLinePropertyToStringValue(TextReader reader, string tag, ref string value)
		{
			string line = PaletteLoaderUtility.ReadNextValidLine(reader);
			if (line != null)
			{
				string str = String.Format("{0}=", tag);
				if (line.StartsWith(str))
				{
					try
					{
						value = line.Substring(1 + tag.Length);
					}
					catch (ArgumentOutOfRangeException)
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Load the palette information from a file (.fff matlab format).
		/// </summary>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="System.OutOfMemoryException"></exception>
		/// <exception cref="System.ObjectDisposedException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.ArgumentException"></exception>
		public static bool ReadPaletteDefinition(Stream paletteStream, ref Palette palette)
		{
			if (!isCorrectFormat(paletteStream))
			{
				return false;
			}

			var reader = new StreamReader(paletteStream, Encoding.ASCII);

			string readline = null;
			try
			{
				readline = reader.ReadLine();

				// Built separately and handed to the caller only after the whole stream is read,
				// so on any caught failure the caller's palette is left as it was.
				var p = new Palette();

				// Stays 0 unless [noOfColors] comes before [palette]; otherwise no palette colours
				// are read.
				int numColors = 0;

				while (readline != null)
				{
					// Determine type of line.
					if (readline.StartsWith(tagVersion, true, CultureInfo.InvariantCulture))
					{
						// The five lines after [version] are taken in this fixed order; a missing
						// or out-of-order key leaves that part null, which String.Format prints as
						// empty.
						string name = null;
						ParseLinePropertyToStringValue(reader, "name", ref name);

						p.PaletteIdentifier = name;

						string major = null;
						ParseLinePropertyToStringValue(reader, "major", ref major);

						string minor = null;
						ParseLinePropertyToStringValue(reader, "minor", ref minor);

						string edit = null;
						ParseLinePropertyToStringValue(reader, "edit", ref edit);

						string date = null;
						ParseLinePropertyToStringValue(reader, "date", ref date);

						// With major 1, minor 0, edit 2 and date d this gives "1.0.2 d", the form
						// that WritePaletteDefinition splits apart again.
						p.PaletteVersion = String.Format("{0}.{1}.{2} {3}", major, minor, edit, date);
					}
					else if (readline.StartsWith(tagNoOfColors, true, CultureInfo.InvariantCulture))
					{
						// Read number of colors.
						numColors = PaletteLoaderUtility.ParseNumber(reader, tagNoOfColors);
					}
					else if (readline.StartsWith(tagStretch, true, CultureInfo.InvariantCulture))
					{
						// ParseNumber takes the line directly after the tag without skipping '#'
						// or blank lines; a non-integer throws ArgumentException, and the read
						// then returns false.
						p.Stretch = PaletteLoaderUtility.ParseNumber(reader, tagStretch);
					}
					else if (readline.StartsWith(tagMethod, true, CultureInfo.InvariantCulture))
					{
						p.Method = PaletteLoaderUtility.ParseNumber(reader, tagMethod);
					}
					else if (readline.StartsWith(tagSpecialColors, true, CultureInfo.InvariantCulture))
					{
						// Six lines follow in the order overflow, underflow, above, below,
						// isotherm 1, isotherm 2. Color is a struct, so reusing col copies each
						// value into the palette. The seventh, default-measurement entry that
						// WritePaletteDefinition emits is not read here and falls through to the
						// final else branch.
						var col = new Color();

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorOverflow = col;

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorUnderflow = col;

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorAboveSpan = col;

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorBelowSpan = col;

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorIsotherm1 = col;

						PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
						p.SpecialColorIsotherm2 = col;
					}
					else if (readline.StartsWith(tagPalette, true, CultureInfo.InvariantCulture))
					{
						// Parse numOfColors.
						for (int i = 0; i < numColors; i++)
						{
							// Any exception for one colour is swallowed, so a bad line is skipped
							// but still counts toward numColors. Running out of lines leaves fewer
							// colours than the count.
							try
							{
								var col = new Color();
								PaletteLoaderUtility.ParseLineColorValuesToRGBColor(reader, ref col, PaletteLoaderUtility.ColorType.YCrCb);
								p.PaletteColors.Add(col);
							}
							catch
							{
							}
						}
					}
					else
					{
						// Lines that match no known tag are passed over; the result of this call
						// is not used.
						PaletteLoaderUtility.IsTagWithoutData(readline);
					}

					readline = reader.ReadLine();
				}

				palette = p;
				return true;
			}
			catch (IOException)
			{
			}
			catch (OutOfMemoryException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			catch (ArgumentNullException)
			{
			}
			catch (ArgumentException)
			{
			}

			return false;
		}

		/// <summary>
		/// Save the palette information to a file (.fff matlab format).
		/// </summary>
		/// <exception cref="System.IO.IOException">Error occured while writing to the palette stream.</exception>
		public static void WritePaletteDefinition(Stream paletteStream, Palette palette)
		{
			// Saved so the catch block can move the position back before passing the exception on.
			long streamPosition = paletteStream.Position;

			var writer = new StreamWriter(paletteStream, Encoding.ASCII);
			try
			{

				// Format is: <Major> <Minor> <EDIT> <DATE>

				writer.WriteLine(tagVersion);
				writer.WriteLine(String.Format("name={0}", palette.PaletteIdentifier));

				char[] sep = new char[2] { '.', ' ' };
				// Splitting on '.' and ' ' turns "1.0.2 d" into four parts. Fewer parts throw
				// IndexOutOfRangeException, which is rethrown after the reset, and a date
				// containing spaces keeps only its first word.
				var versionInfo = palette.PaletteVersion.Split(sep);

				writer.WriteLine(String.Format("major={0}", versionInfo[0]));
				writer.WriteLine(String.Format("minor={0}", versionInfo[1]));
				writer.WriteLine(String.Format("edit={0}", versionInfo[2]));
				writer.WriteLine(String.Format("date={0}", versionInfo[3]));

				writer.WriteLine(tagNoOfColors);
				writer.WriteLine(palette.PaletteColors.Count.ToString());

				writer.WriteLine(tagStretch);
				writer.WriteLine(palette.Stretch.ToString());

				writer.WriteLine(tagMethod);
				writer.WriteLine(palette.Method.ToString());

				// Seven colours become 28 bytes, four per colour, which WriteSpecialColors reads
				// at offsets 0, 4 and so on up to 24.
				byte[] transformed = ConvertFromRGBAToYCbCr(new RGBA[] 
					{ (RGBA)palette.SpecialColorOverflow, (RGBA)palette.SpecialColorUnderflow, 
					(RGBA)palette.SpecialColorAboveSpan, (RGBA)palette.SpecialColorBelowSpan,
					(RGBA)palette.SpecialColorIsotherm1, (RGBA)palette.SpecialColorIsotherm2,
					(RGBA)palette.SpecialColorDefaultMeasurement });

				WriteSpecialColors(writer, transformed);

				writer.WriteLine(tagPalette);

				// Write the colors.
				byte[] data = ConvertFromRGBAToYCbCr(palette.PaletteColors.ToArray());
				// Stepping by 4 skips the alpha byte. The bytes come out as Y, Cr, Cb (indices 0,
				// 2, 1), the order that the reader's YCrCb case expects, so white is written as
				// "235, 128, 128".
				for (int i = 0; i < data.Length; i += 4)
				{
					writer.WriteLine(string.Format("{0}, {1}, {2}",
						data[i], // YY
						data[i + 2], // YCbCr reorder --> Cb
						data[i + 1])); // and --> Cr
				}

				// The writer is not disposed, so this flush is what moves its buffered text into
				// the stream, which stays open for the caller.
				writer.Flush();
			}
			catch
			{
				paletteStream.Position = streamPosition;
				throw;
			}
		}

		/// <summary>
		/// Expects at least 28 bytes in Y, Cb, Cr, A groups. Each colour gets a '#' label line,
		/// which the reader skips, followed by its Y, Cr, Cb triple.
		/// </summary>
		private static void WriteSpecialColors(TextWriter writer, Byte[] dataDst)
		{
			writer.WriteLine(tagSpecialColors);
			writer.WriteLine(commentColors);

			int i = 0;
			writer.WriteLine(commentOverflow);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentUnderflow);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentAbove);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentBelow);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentIsotherm1);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentIsotherm2);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
			i = i + 4;
			writer.WriteLine(commentDefaultMeasurement);
			writer.WriteLine(string.Format("{0}, {1}, {2}", dataDst[i], dataDst[i + 2], dataDst[i + 1]));
		}

		private static byte[] ConvertFromRGBAToYCbCr(Color[] specialColorsRGBA)
		{
			RGBA[] rgbaColors = Array.ConvertAll(specialColorsRGBA.ToArray(), c => (RGBA)c);
			return ConvertFromRGBAToYCbCr(rgbaColors);
		}

		/// <summary>
		/// Four bytes per colour: Y, Cb, Cr, A. This is the studio-range inverse of the conversion
		/// the reader applies (PaletteLoaderUtility, ColorType.YCrCb); the reader truncates, so each
		/// channel is taken at the middle of its step before converting.
		/// </summary>
		private static byte[] ConvertFromRGBAToYCbCr(RGBA[] specialColorsRGBA)
		{
			byte[] dataDst = new byte[specialColorsRGBA.Length * 4];

			int i = 0;
			// Each RGBA is used as a byte array whose indices 0 to 3 hold red, green, blue and
			// alpha.
			foreach (byte[] rgba in specialColorsRGBA)
			{
				float r = rgba[0] + 0.5f;
				float g = rgba[1] + 0.5f;
				float b = rgba[2] + 0.5f;

				// For white each channel is 255.5, so Y = 16 + 0.859 * 255.5 ≈ 235.47, giving 235.
				// The Cb and Cr coefficients each sum to zero, which leaves 128 for both.
				dataDst[i] = ToByte(16f + 0.257f * r + 0.504f * g + 0.098f * b);
				dataDst[i + 1] = ToByte(128f - 0.148f * r - 0.291f * g + 0.439f * b);
				dataDst[i + 2] = ToByte(128f + 0.439f * r - 0.368f * g - 0.071f * b);
				// Alpha is copied, but neither writer puts index 3 into the file.
				dataDst[i + 3] = rgba[3];
				i += 4;
			}

			return dataDst;
		}

		private static byte ToByte(float value)
		{
			// Rounds to the nearest whole number, then clamps to 0–255, so 235.47 gives 235, -3.2
			// gives 0 and 260.1 gives 255.
			return (byte)System.Math.Min(255, System.Math.Max(0, (int)System.Math.Round(value)));
		}
	}
}
