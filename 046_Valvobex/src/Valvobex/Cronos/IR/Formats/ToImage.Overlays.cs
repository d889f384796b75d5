namespace Valvobex.Cronos.IR.Formats
{
    using System.Collections.Generic;
    using System.Drawing;
    using Valvobex.IRSdk;

    /// <summary>
    /// Writes a frame's overlays into the decoded image for saving. The stand-in image holds the
    /// spots (the FFF measurement functions 009 describes); for the palette, isotherms, text
    /// annotations, other measurement shapes, alarms, delta T and markers the repository describes
    /// no record, so they are not kept.
    /// </summary>
    public partial class ToImage
    {
        public static unsafe void Palette(IImage* image, Frame frame) { }
        public static unsafe void Isotherms(IImage* image, Frame frame) { }
        public static unsafe void TextAnnotations(IImage* image, Frame frame) { }
        public static unsafe void Measurements(IImage* image, Frame frame)
        {
            List<KeyValuePair<int, Point>> spots = new List<KeyValuePair<int, Point>>();
            foreach (ISpot spot in ((IMeasurements)frame).Spots)
                spots.Add(new KeyValuePair<int, Point>(((Valvobex.Cronos.Measurements.Measurement)spot).Identifier, spot.Point));
            IImage.SetSpots(image, spots);
        }
        public static unsafe void Alarms(IImage* image, Frame frame) { }
        public static unsafe void DeltaT(IImage* image, Frame frame) { }
        public static unsafe void Markers(IImage* image, Frame frame) { }
    }
}
