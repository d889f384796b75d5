/*
 * Samples temperature values from the image through the RadioMetric3 interface of an IrsdkWrapper,
 * for a rectangle, a set of points or a set of scan lines, each with optional radiometric
 * settings. Each GetValues overload checks its input and turns the nullable RadiometricSettings
 * into RadiometricData, or passes null when none are given. It then hands the caller's buffers to
 * the wrapper. CreateLine is a static helper that yields the points along a line between two
 * points, which suits the point overload.
 */
using System;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Measurements;

namespace Valvobex.Atlas.Image.Measurements
{
    public struct ScanLineFloat
    {
        public Point Start { get; set; }
        public float[] Items { get; set; }
    }

    public struct RadiometricSettings
    {
        /// <summary>
        /// Distance to object in meter unit.
        /// </summary>
        public double Distance { get; set; }
        /// <summary>
        /// Emissivity between 0.01 and 1.0.
        /// </summary>
        public double Emissivity { get; set; }
        /// <summary>
        /// Reflected temperature in Celsius.
        /// </summary>
        public double ReflectedTemperature { get; set; }
    }

    public class Calculator
    {
        private readonly IrsdkWrapper irsdkWrapper;

        internal Calculator(IrsdkWrapper irsdkWrapper)
        {
            this.irsdkWrapper = irsdkWrapper;
        }

        /// <summary>
        /// Distance and emissivity pass through unchanged. Only the reflected temperature is
        /// converted, by the wrapper, from the Celsius value in the settings to Kelvin.
        /// </summary>
        private RadiometricData CreateRadiometricData(RadiometricSettings radiometricSettings)
        {
            return new RadiometricData()
            {
                Distance = radiometricSettings.Distance,
                Emissivity = radiometricSettings.Emissivity,
                ReflectedTemperature = irsdkWrapper.ConvertToKelvin(radiometricSettings.ReflectedTemperature),
            };
        }

        public void GetValues(Rectangle rectangle, ref float[] values, RadiometricSettings? radiometricSettings = null)
        {
            // The buffer holds one value per pixel, so a 10 by 20 rectangle needs at least 200
            // entries; a larger array is accepted.
            if (values.Length < rectangle.Width * rectangle.Height)
            {
                throw new ArgumentOutOfRangeException("The array of values need to be at least Width * Height of the Rectangle in size");
            }
            irsdkWrapper.RadioMetric3.GetValues(ref values, rectangle, radiometricSettings != null ? CreateRadiometricData(radiometricSettings.Value) : null);
        }

        public void GetValues(Point[] points, ref float[] values, RadiometricSettings? radiometricSettings = null)
        {
            if(values.Length<points.Length)
            {
                throw new ArgumentOutOfRangeException("The array of values need to be at least the same size as the length of points");
            }
            irsdkWrapper.RadioMetric3.GetValues(ref values, points, radiometricSettings != null ? CreateRadiometricData(radiometricSettings.Value) : null);
        }

        public void GetValues(ScanLineFloat[] lines, RadiometricSettings? radiometricSettings = null)
        {
            if (lines == null) throw new ArgumentNullException("lines");
            var tmpLines = new Cronos.IR.Formats.ScanLineFloat[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                // Items is an array, so both structs refer to the same array object, and whatever
                // is written into it is seen through the caller's lines.
                tmpLines[i] = new Cronos.IR.Formats.ScanLineFloat {Start = lines[i].Start, Items = lines[i].Items };
            }

            irsdkWrapper.RadioMetric3.GetValues(tmpLines, radiometricSettings != null ? CreateRadiometricData(radiometricSettings.Value) : null);

        }

        public static Point[] CreateLine(Point start, Point end)
        {
            LineConstruction line = new LineConstruction(start, end);
            return line.Points;
        }


    }
}
