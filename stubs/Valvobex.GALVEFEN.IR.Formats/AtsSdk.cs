// Stand-in for the native ATS SDK that 006 (Valvobex.GALVEFEN.IR.Formats) links: the PTW reader object
// `PTW`, the JPEG-PTW reader `IRImagePTWIO`, the radiometric and histogram tables, the `Module1` entry
// points and the correction/calibration files. The repo describes no PTW layout and no calibration, so
// the stand-in holds no image data: whatever needs the SDK's decoding or calibration is refused with
// AtsSdkUnavailableException.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native PTW reader. The stand-in keeps the rotation and object parameters written to it and
/// answers them back; it decodes no header or frame, so the image size stays 0 and no pixels exist.
/// </summary>
public unsafe struct PTW
{
    private double _rotation;

    public double Distance;
    public double Emissivity;
    public double ReflectedTemperature;
    public double Transmission;
    public double AtmosphericTemperature;

    public void Construct()
    {
        this = default;
    }

    public void SetRotate(double deg)
    {
        _rotation = deg;
    }

    public int Width => 0;

    public int Height => 0;

    public IntPtr Pixels => IntPtr.Zero;

    /// <summary>Reads the sequence header: offset to the first frame, frame size, frame and channel counts.</summary>
    public void ReadHeader(byte[] header, out int offsetToFirstFrame, out int imageSize, out int images, out int channels)
    {
        throw new AtsSdkUnavailableException("Reading a PTW header");
    }

    /// <summary>Decodes the frame read into the buffer.</summary>
    public void DecodeFrame(byte[] image)
    {
        throw new AtsSdkUnavailableException("Decoding a PTW frame");
    }

    /// <summary>Writes a sequence header for the given frame count and crop.</summary>
    public void WriteHeader(byte[] header, System.IO.Stream destination, int frameCount, System.Drawing.Rectangle? crop)
    {
        throw new AtsSdkUnavailableException("Writing a PTW header");
    }

    /// <summary>Cuts the crop rectangle out of a frame.</summary>
    public byte[] CropFrame(byte[] image, System.Drawing.Rectangle crop)
    {
        throw new AtsSdkUnavailableException("Cropping a PTW frame");
    }

    /// <summary>Encodes the current frame as a radiometric JPEG.</summary>
    public void SaveRadiometricJpeg(System.IO.Stream stream, System.Drawing.Bitmap thumbnail)
    {
        throw new AtsSdkUnavailableException("Writing a radiometric JPEG");
    }

    public DateTime CreationTime()
    {
        throw new AtsSdkUnavailableException("The frame time");
    }
}

/// <summary>The native JPEG-PTW reader object (stand-in: an empty block).</summary>
public struct IRImagePTWIO
{
    private int _state;

    /// <summary>Takes the PTW data out of a JPEG that carries it.</summary>
    public byte[] ExtractPtw(byte[] jpeg, int length)
    {
        throw new AtsSdkUnavailableException("Reading the PTW data of a JPEG");
    }
}

/// <summary>Thrown where a value needs the ATS SDK's PTW decoding or calibration.</summary>
public class AtsSdkUnavailableException : NotSupportedException
{
    public AtsSdkUnavailableException(string what)
        : base(what + " needs the ATS SDK's PTW decoding and calibration, which is not available.")
    {
    }
}

/// <summary>The native entry points 006 calls.</summary>
public static unsafe class Module1
{
    public static void* @new(ulong size)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
    }

    public static void delete(void* p, ulong size)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    public static IRImagePTWIO* ConstructIRImagePTWIO(IRImagePTWIO* p)
    {
        *p = default;
        return p;
    }

    /// <summary>Signal-to-temperature table: needs the calibration.</summary>
    public static void adl(Valvobex.Utilities.IRRadiometric* rad, float* lut)
    {
        throw new AtsSdkUnavailableException("The temperature table");
    }

    /// <summary>External optics temperature (set/get) and transmission (set/get): calibration values.</summary>
    public static void yh(PTW* ptw, float value)
    {
        throw new AtsSdkUnavailableException("The external optics temperature");
    }

    public static float yi(PTW* ptw)
    {
        throw new AtsSdkUnavailableException("The external optics temperature");
    }

    public static void yj(PTW* ptw, float value)
    {
        throw new AtsSdkUnavailableException("The external optics transmission");
    }

    public static float yk(PTW* ptw)
    {
        throw new AtsSdkUnavailableException("The external optics transmission");
    }
}

namespace Valvobex.Utilities
{
    /// <summary>The native radiometric object of a PTW reader: every conversion needs the calibration.</summary>
    public struct IRRadiometric
    {
        private int _state;

        public double SignalToTemperature(int signal)
        {
            throw new AtsSdkUnavailableException("A temperature");
        }

        public int TemperatureToSignal(double value)
        {
            throw new AtsSdkUnavailableException("A signal for a temperature");
        }

        public double ConvertUnit(int inUnit, double value, int outUnit)
        {
            throw new AtsSdkUnavailableException("A unit conversion");
        }

        /// <summary>Lowest/highest signal and over/underflow counts of the decoded frame.</summary>
        public int SignalRange(int which)
        {
            throw new AtsSdkUnavailableException("The frame's signal range");
        }

        public int SignalAt(int x, int y)
        {
            throw new AtsSdkUnavailableException("A pixel signal");
        }
    }

    /// <summary>The native histogram table.</summary>
    public struct HistogramTable
    {
        private int _state;
    }
}

namespace Valvobex.GALVEFEN.Formats
{
    /// <summary>The SDK's correction and calibration container file.</summary>
    public class GalvefenFile
    {
    }
}

namespace Valvobex.GALVEFEN.Formats.Utilities.IR
{
    /// <summary>The SDK's frame recomposer (high-speed data).</summary>
    public class CRecomposer
    {
    }
}

namespace Valvobex.GALVEFEN.Formats.Utilities.IR.Radiometry.UserCal
{
    /// <summary>A user non-uniformity correction file.</summary>
    public class NormFile
    {
    }

    /// <summary>A user calibration file.</summary>
    public class CalFile
    {
    }

    /// <summary>A user calibration converter.</summary>
    public class UserConverter
    {
    }
}
