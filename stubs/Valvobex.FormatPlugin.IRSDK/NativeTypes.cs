// Stands in for the native imaging engine's objects (Valvobex.IRSdk, its IO and Exif parts, the
// histogram table, the DC overlay, the GPS block, the measurement-function kinds) that the plugin's
// classes hold pointers to. The engine is not in the repository: these are opaque handles; the
// only image the stand-in makes is IImage (see FffImage.cs).
namespace Valvobex.IRSdk
{
    public struct IIRSDKPtr { }
    public struct ISignal { }
    public struct IObjectParameter { }
    public struct FffBase { }
    public struct IIRImageIO { }

    /// <summary>Measurement-function kinds as the plugin's ToImage/FromImage name them.</summary>
    public enum MFUNC_TYPE_T
    {
        MFUNC_TYPE_SPOT, MFUNC_TYPE_RECT, MFUNC_TYPE_ELLIPSE, MFUNC_TYPE_POLYGON, MFUNC_TYPE_LINE, MFUNC_TYPE_POLYLINE,
        MFUNC_SPOT = MFUNC_TYPE_SPOT, MFUNC_AREA = MFUNC_TYPE_RECT, MFUNC_ELLIPSE = MFUNC_TYPE_ELLIPSE,
        MFUNC_POLYGON = MFUNC_TYPE_POLYGON, MFUNC_LINE = MFUNC_TYPE_LINE,
        MFUNC_SCANAREA = 100, MFUNC_PALETTE, MFUNC_ISOTHERM, MFUNC_DELTAT, MFUNC_HISTOGRAM, MFUNC_SCANSPOT
    }

    /// <summary>The engine's FFF file functions; no engine file is ever opened here.</summary>
    public static unsafe class ManagedFFF
    {
        static System.InvalidOperationException NoFile() { return new System.InvalidOperationException("No FFF loaded"); }
        public static float fff_GetRotation(FffBase* f) { throw NoFile(); }
        public static bool fff_IsCropped(FffBase* f) { throw NoFile(); }
        public static void fff_SetCrop(FffBase* f, int x, int y, int w, int h, bool b) { throw NoFile(); }
        public static void fff_ResetCrop(FffBase* f) { throw NoFile(); }
        public static void fff_SetTag(FffBase* f, int tag, int v) { throw NoFile(); }
        public static bool fff_IsSketchEnabled(FffBase* f) { throw NoFile(); }
        public static void fff_SetSketchEnabled(FffBase* f, bool v) { throw NoFile(); }
        public static void fff_RemoveSketchImage(FffBase* f) { throw NoFile(); }
        public static void fff_DisableYCbCr(FffBase* f) { throw NoFile(); }
        public static void fff_EnableYCbCr(FffBase* f) { throw NoFile(); }
    }
}

namespace Valvobex.IRSdk.IO
{
    public struct IIO { }
    public struct IRImageIOFactoryPtr { }
}

namespace Valvobex.IRSdk.IO.Exif
{
    public struct IExif { }
}

namespace Valvobex.Utilities
{
    public struct HistogramTable { }
}

namespace std
{
    public struct cn { }
}

/// <summary>The engine's GPS block; the plugin reads GPS from the image's EXIF instead.</summary>
public struct _gps_data_t { }

/// <summary>The engine's DC image overlay; the engine is not here, so it holds nothing.</summary>
public class DCImageOverlay
{
    public unsafe DCImageOverlay(Valvobex.IRSdk.IO.IIO* iio) { }
}
