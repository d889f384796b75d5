/*
 * Reads the cold-spot, hot-spot and average flags from a MeasurementShape, with one method for
 * each flag. Each method tests the shape against MeasurementRectangle, MeasurementEllipse and
 * MeasurementLine in that order and returns the flag of the first match. Any other shape, and a
 * null measurement, yields false, so callers need no type checks of their own.
 */
using Valvobex.Atlas.Image.Measurements;

namespace Valvobex.Atlas.Wpf.UI.Common.Extensions
{
    internal static class MeasurementShapeExtensions
    {
        public static bool IsColdSpotEnabled(this MeasurementShape measurement)
        {
            var rectangle = measurement as MeasurementRectangle;
            if (rectangle != null)
            {
                return rectangle.IsColdSpotEnabled;
            }
            var ellipse = measurement as MeasurementEllipse;
            if (ellipse != null)
            {
                return ellipse.IsColdSpotEnabled;
            }
            // The && short-circuits, so a shape that is none of the three kinds returns false
            // instead of dereferencing null.
            var line = measurement as MeasurementLine;
            return line != null && line.IsColdSpotEnabled;
        }

        /// <summary>
        /// Uses the same cast order and false fallback as IsColdSpotEnabled. A new shape type must
        /// be added to all three methods before its flags are reported.
        /// </summary>
        public static bool IsHotSpotEnabled(this MeasurementShape measurement)
        {
            var rectangle = measurement as MeasurementRectangle;
            if (rectangle != null)
            {
                return rectangle.IsHotSpotEnabled;
            }
            var ellipse = measurement as MeasurementEllipse;
            if (ellipse != null)
            {
                return ellipse.IsHotSpotEnabled;
            }
            var line = measurement as MeasurementLine;
            return line != null && line.IsHotSpotEnabled;
        }

        public static bool IsAverageEnabled(this MeasurementShape measurement)
        {
            var rectangle = measurement as MeasurementRectangle;
            if (rectangle != null)
            {
                return rectangle.IsAverageEnabled;
            }
            var ellipse = measurement as MeasurementEllipse;
            if (ellipse != null)
            {
                return ellipse.IsAverageEnabled;
            }
            var line = measurement as MeasurementLine;
            return line != null && line.IsAverageEnabled;
        }
    }
}
