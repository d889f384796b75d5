/*
 * Converts between a ColorLinearization curve and palette data. GeneratePalette samples the curve
 * at evenly spaced positions from 0 to 100 and writes a text .pal file with a header, seven named
 * color rows and one padded R G B row per sample. ImportPalette reduces each color channel of a
 * Palette to the indices where straight-line interpolation stops fitting within ±3, then merges
 * them into one sorted list of parameters placed on 0..100. Palette must be set, through the
 * constructor or the property, before GeneratePalette runs, since it reads the curve directly.
 */
using System;
using System.Collections.Generic;

using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Palettes;
using System.IO;
using ValvobexLeptonInterface;
using System.Text;

namespace Palette_Generator
{
    public class PaletteGenerator
    {
        #region Variables
        /// <summary>
        /// Curve that GeneratePalette samples; stays null after the parameterless constructor until
        /// Palette is assigned.
        /// </summary>
        private ColorLinearization palette;
        #endregion

        #region Properties
        public ColorLinearization Palette
        {
            get
            {
                return palette;
            }
            set { palette = value; }
        }
        #endregion

        #region Constructor
        public PaletteGenerator()
        {
            
        }

        public PaletteGenerator(ColorLinearization palette)
        {
            this.palette = palette;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns 1 without writing anything when the target directory does not exist; otherwise
        /// writes paletteName.pal into it, overwriting any existing file, and returns 0.
        /// </summary>
        public int GeneratePalette(String paletteName, String path)
        {
            StringBuilder content = new StringBuilder();
            int resolution = Settings.PaletteResolution;

            if (!Directory.Exists(path))
            {
                return 1;
            }

            content.AppendLine("#" + paletteName);
            content.AppendLine("# Palette made using FenroMex Palette Generator");
            content.AppendLine();
            // The 7 matches the count of named color rows written next, and the resolution is the
            // number of sample rows at the end.
            content.AppendLine("7, " + resolution.ToString());
            content.AppendLine();

            String line = "";

            line = palette.ShaderIsoterm1.R + "," + palette.ShaderIsoterm1.G + "," + palette.ShaderIsoterm1.B;
            // Pads the color text to 16 characters so the tag starts in a fixed column, and the
            // description starts at 32; text already longer is left unchanged.
            AddWhiteSpaces(ref line, 16);
            line += "#ISOTERM1";
            AddWhiteSpaces(ref line, 32);
            line += "Isotherm 1";
            content.AppendLine(line);

            line = "";

            line = palette.ShaderIsoterm2.R + "," + palette.ShaderIsoterm2.G + "," + palette.ShaderIsoterm2.B;
            AddWhiteSpaces(ref line, 16);
            line += "#ISOTERM2";
            AddWhiteSpaces(ref line, 32);
            line += "Isotherm 2";
            content.AppendLine(line);

            line = "";
            line = palette.ShaderMarker.R + "," + palette.ShaderMarker.G + "," + palette.ShaderMarker.B;
            AddWhiteSpaces(ref line, 16);
            line += "#MARKER";
            AddWhiteSpaces(ref line, 32);
            line += "IR window Area, Line, Spot";
            content.AppendLine(line);

            line = "";
            line = "128,128,128";
            AddWhiteSpaces(ref line, 16);
            line += "#RESERVED1";

            content.AppendLine(line);
            line = "200,0,0";
            AddWhiteSpaces(ref line, 16);
            line += "#RESERVED2";
            content.AppendLine(line);

            line = "";
            line = palette.ShaderUnderflow.R + "," + palette.ShaderUnderflow.G + "," + palette.ShaderUnderflow.B;
            AddWhiteSpaces(ref line, 16);
            line += "#UNDERFLOW";
            AddWhiteSpaces(ref line, 32);
            line += "Image underflow";
            content.AppendLine(line);

            line = "";
            line = palette.ShaderOverflow.R + "," + palette.ShaderOverflow.G + "," + palette.ShaderOverflow.B;
            AddWhiteSpaces(ref line, 16);
            line += "#OVERFLOW";
            AddWhiteSpaces(ref line, 32);
            line += "Image overflow";
            content.AppendLine(line);

            content.AppendLine();

            for (int i = 0; i < resolution; i++)
            {
                // Spreads the samples over 0..100 inclusive: with resolution 256 the step is
                // 100/255 ≈ 0.392, so i = 255 gives exactly 100.
                float index = (100f / ((float)resolution - 1)) * i;
                RGBColor result = palette.LinearizedColor(index);
                String row = "";
                // R and G each get an 8-character field; B gets no padding because it ends the
                // row.
                AddWhiteSpaces(ref row, result.R, 8);
                AddWhiteSpaces(ref row, result.G, 8);
                AddWhiteSpaces(ref row, result.B, 0);

                content.AppendLine(row);
            }

            File.WriteAllText(Path.Combine(path, paletteName + ".pal"), content.ToString());
            return 0;
        }

        /// <summary>
        /// On a missing file returns 1 with parameterList null; otherwise opens the file through
        /// PaletteManager and delegates to the Palette overload.
        /// </summary>
        public int ImportPalette(String path, out List<ColorLinearizationParameter> parameterList)
        {
            parameterList = null;

            if (!File.Exists(path))
            {
                return 1;
            }

            Palette valvobexPalette = PaletteManager.Open(path);
            return ImportPalette(valvobexPalette, out parameterList);
        }

        /// <summary>
        /// Takes the breakpoints of all three channels, red first and then only new green and blue
        /// indices, and sorts them ascending. Each parameter therefore copies one palette entry, in
        /// index order.
        /// </summary>
        public int ImportPalette(Palette valvobexPalette, out List<ColorLinearizationParameter> parameterList)
        {
            parameterList = null;
            List<int> pointsInCurveR = new List<int>();
            List<int> pointsInCurveG = new List<int>();
            List<int> pointsInCurveB = new List<int>();
            List<int> pointsInCurveRGB = new List<int>();
            List<byte> colorR = new List<byte>();
            List<byte> colorG = new List<byte>();
            List<byte> colorB = new List<byte>();

            for (int i = 0; i < valvobexPalette.PaletteColors.Count; i++)
            {
                colorR.Add(valvobexPalette.PaletteColors[i].R);
                colorG.Add(valvobexPalette.PaletteColors[i].G);
                colorB.Add(valvobexPalette.PaletteColors[i].B);
            }

            
            FindPointsInCurve(colorR, ref pointsInCurveR);
            FindPointsInCurve(colorG, ref pointsInCurveG);
            FindPointsInCurve(colorB, ref pointsInCurveB);

            for (int i = 0; i < pointsInCurveR.Count; i++)
            {
                pointsInCurveRGB.Add(pointsInCurveR[i]);
            }

            for (int i = 0; i < pointsInCurveG.Count; i++)
            {
                if(pointsInCurveRGB.IndexOf(pointsInCurveG[i]) == -1)
                {
                    pointsInCurveRGB.Add(pointsInCurveG[i]);
                }
            }

            for (int i = 0; i < pointsInCurveB.Count; i++)
            {
                if (pointsInCurveRGB.IndexOf(pointsInCurveB[i]) == -1)
                {
                    pointsInCurveRGB.Add(pointsInCurveB[i]);
                }
            }

            pointsInCurveRGB.Sort();

            parameterList = new List<ColorLinearizationParameter>();

            for(int i = 0; i < pointsInCurveRGB.Count; i++)
            {
                RGBColor tempRGB = new RGBColor(valvobexPalette.PaletteColors[pointsInCurveRGB[i]].R, 
                    valvobexPalette.PaletteColors[pointsInCurveRGB[i]].G, 
                    valvobexPalette.PaletteColors[pointsInCurveRGB[i]].B);

                // Maps the entry index from 0..Count-1 onto the 0..100 range that GeneratePalette
                // samples, so the first and last entries land at 0 and 100.
                float tempT = Scaling.Scale(pointsInCurveRGB[i], 0, valvobexPalette.PaletteColors.Count - 1, 0, 100);

                parameterList.Add(new ColorLinearizationParameter(tempT, tempRGB));
            }

            return 0;
        }

        /// <summary>
        /// Works backward from the last index. For the current end point it scans from the start
        /// and moves anchor a to any index lying more than 3 off the line from a to the end. When
        /// the scan reaches the end, a is recorded and becomes the new end. Example
        /// [0,10,20,30,100]: the anchor moves to 1, 2, then 3, which fits; then 0..3 fits as one
        /// line, giving points 0, 3 and 4. The list must hold at least one entry.
        /// </summary>
        private void FindPointsInCurve(List<byte> colorList, ref List<int> parameterPoints)
        {

            parameterPoints.Add(colorList.Count - 1);
            int lastIdx = colorList.Count - 1;
            int a = 0;
            int i = 0;
            // Stops once the end index is 0 and i has been reset to 0; for a single-entry list it
            // never runs and only index 0 is recorded.
            while (i != lastIdx || lastIdx != 0)
            {
                int valueA = a;
                int valueB = lastIdx;
                int estA = colorList[a];
                int estB = colorList[lastIdx];

                // Compares the value interpolated at i between the anchor and end entries with the
                // actual value, with a tolerance of 3.
                if (DeadBandCheck((byte)Scaling.Scale(i, valueA, valueB, estA, estB), colorList[i], 3))
                {
                    if (i == lastIdx)
                    {
                        parameterPoints.Add(a);
                        lastIdx = a;
                        a = 0;
                        i = 0;
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    a = i;
                    i = i + 1;
                }
            }

            parameterPoints.Sort();
        }

        /// <summary>
        /// Appends spaces until source reaches totalStringLength characters.
        /// </summary>
        private void AddWhiteSpaces(ref String source, int totalStringLength)
        {
            for (int i = source.Length; i < totalStringLength; i++)
            {
                source += " ";
            }
        }

        /// <summary>
        /// Appends the number, then pads it by its decimal digit count. For example, 42 has
        /// floor(log10(42)+1) = 2 digits, so 6 spaces fill a width of 8. Zero counts as one digit,
        /// and a width at or below the digit count adds nothing.
        /// </summary>
        private void AddWhiteSpaces(ref String source, int valueToAdd, int totalStringLength)
        {
            int amountOfChars = 1;
            if (valueToAdd > 0)
            {
                amountOfChars = (int)Math.Floor(Math.Log10(valueToAdd) + 1);
            }

            source += valueToAdd;

            for (int i = 0; i < totalStringLength - amountOfChars; i++)
            {
                source += " ";
            }
        }

        /// <summary>
        /// True when input lies in the inclusive band comperator ± deadband; for example,
        /// comperator 20 with deadband 3 accepts 17 to 23.
        /// </summary>
        public static bool DeadBandCheck(int input, int comperator, int deadband)
        {
            int upperbond = comperator + deadband;
            int lowerbond = comperator - deadband;

            if (input > upperbond)
            {
                return false;
            }
            else if (input < lowerbond)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
