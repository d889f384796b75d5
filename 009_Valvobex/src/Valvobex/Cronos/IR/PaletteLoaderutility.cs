namespace Valvobex.Cronos.IR
{
	using System;
	using System.Drawing;

	using System.IO;

	/// <summary>
	/// Read/write information about a palette from/to a file (FFF palettes).
	/// </summary>
	internal class PaletteLoaderUtility
	{
		private const string tagComment = "#";

		/// <summary>
		/// Hide the contructor so no one can instantiate this.
		/// </summary>
		private PaletteLoaderUtility() { }

		/// <summary>
		/// Return the next valid line or null if we couldn't do it gracefully.
		/// </summary>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="System.OutOfMemoryException"></exception>
		/// <exception cref="System.ObjectDisposedException"></exception>
		/// <exception cref="System.ArgumentOutOfRangeException"></exception>
		public static string ReadNextValidLine(TextReader reader)
		{
			try
			{
				string line = reader.ReadLine();
				// This skips blank lines and lines starting with '#'. At end of stream line
				// becomes null and the loop stops.
				while (IsTagWithoutData(line) && (line != null))
				{
					line = reader.ReadLine();
				}

				// return a valid line or null
				return line;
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

			// Read errors are reported as null, the same as end of stream.
			return null;
		}

		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="OutOfMemoryException"></exception>
		/// <exception cref="System.ObjectDisposedException"></exception>
		public static int ParseNumber(TextReader reader, string tag)
		{
			int num = 0;
			// The number has to be alone on the line directly after the tag. Comments are not
			// skipped here.
			if (!int.TryParse(reader.ReadLine(), out num))
			{
				throw new ArgumentException(tag);
			}

			return num;
		}

		/// <summary>
		/// Returns true for a null or empty line and for a comment line. Both kinds carry no data.
		/// </summary>
		public static bool IsTagWithoutData(string line)
		{
			if (string.IsNullOrEmpty(line))
			{
				return true;
			}
			if (line.StartsWith(tagComment))
			{
				return true;
			}
			if (line.Length == 0)
			{
				return true;
			}

			return false;
		}

		public static void ParseLineColorValuesToRGBColor(TextReader reader, ref Color color)
		{
			ParseLineColorValuesToRGBColor(reader, ref color, ColorType.RGB);
		}

		public enum ColorType
		{
			RGB,
			YCrCb,
			YCbCr,
		}

		/// <exception cref="System.ArgumentException"></exception>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.IO.IOException"></exception>
		/// <exception cref="System.OutOfMemoryException"></exception>
		/// <exception cref="System.ObjectDisposedException"></exception>
		/// <exception cref="System.OverflowException"></exception>
		public static void ParseLineColorValuesToRGBColor(TextReader reader, ref Color color, ColorType valuesColorType)
		{
			try
			{
				string line = ReadNextValidLine(reader);

				// Values may be separated by commas, tabs or spaces. The empty pieces that runs of
				// separators produce are ignored.
				char[] tokens = new char[] { ',', '\t', ' ' };
				if (line == null)
				{
					throw new FormatException("No valid color information found.");
				}

				string[] numStr = line.Split(tokens);

				byte[] branch = new byte[3];
				int i = 0;
				foreach (string num in numStr)
				{
					// Only the first three numbers count, and any extra fields are ignored.
					if (i == 3)
					{
						break;
					}

					if (!string.IsNullOrEmpty(num))
					{
						// The cast wraps values outside 0 to 255, so 256 becomes 0. int.Parse uses
						// the current culture.
						branch[i] = (byte)int.Parse(num);
						i++;
					}
				}

				// Check so that we are not at fault in the above code.
				if (3 != i)
				{
					// This case will be handled by the outer catch clause.
					throw new FormatException("No valid color information found.");
				}

				switch (valuesColorType)
				{
					case ColorType.RGB:
						{
							color = Color.FromArgb(branch[0], branch[1], branch[2]);
						}
						break;
					case ColorType.YCrCb:
						{
							byte Y = branch[0];
							// In YCrCb the second field is Cr and the third is Cb. YCbCr below has
							// them the other way round.
							byte Cb = branch[2];
							byte Cr = branch[1];

							// This is the limited-range conversion, with Y offset by 16 and chroma
							// centred on 128. For example Y=16, Cr=Cb=128 gives black, and Y=235
							// gives about 255.
							float temp = 1.164f * (Y - 16);
							// The result is clamped to the range 0 to 255 before the byte cast, so
							// strong chroma saturates instead of wrapping.
							byte R = (byte)System.Math.Min(255, System.Math.Max(0, temp + 1.596f * (Cr - 128)));
							byte G = (byte)System.Math.Min(255, System.Math.Max(0, temp - 0.813f * (Cr - 128) - 0.392f * (Cb - 128)));
							byte B = (byte)System.Math.Min(255, System.Math.Max(0, temp + 2.017f * (Cb - 128)));

							color = Color.FromArgb(R, G, B);
						}
						break;
					case ColorType.YCbCr:
						{
							byte Y = branch[0];
							byte Cb = branch[1];
							byte Cr = branch[2];

							float temp = 1.164f * (Y - 16);
							byte R = (byte)System.Math.Min(255, System.Math.Max(0, temp + 1.596f * (Cr - 128)));
							byte G = (byte)System.Math.Min(255, System.Math.Max(0, temp - 0.813f * (Cr - 128) - 0.392f * (Cb - 128)));
							byte B = (byte)System.Math.Min(255, System.Math.Max(0, temp + 2.017f * (Cb - 128)));

							color = Color.FromArgb(R, G, B);
						}
						break;
				}

				return;
			}
			catch (ArgumentNullException)
			{
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}

			// Every parse failure is reported as a single FormatException to the caller.
			throw new FormatException("Error while parsing color, no valid color information found.");
		}
	}
}
