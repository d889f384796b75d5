namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.IRSdk;

    /// <summary>
    /// Writes a frame's overlays into the decoded image for saving. The stand-in image cannot
    /// hold them, so each is refused rather than silently dropped.
    /// </summary>
    public partial class ToImage
    {
        public static unsafe void Palette(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.Palette"); }
        public static unsafe void Isotherms(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.Isotherms"); }
        public static unsafe void TextAnnotations(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.TextAnnotations"); }
        public static unsafe void Measurements(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.Measurements"); }
        public static unsafe void Alarms(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.Alarms"); }
        public static unsafe void DeltaT(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.DeltaT"); }
        public static unsafe void Markers(IImage* image, Frame frame) { throw ImagingEngine.NotAvailable("ToImage.Markers"); }
    }
}
