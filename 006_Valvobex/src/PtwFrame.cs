/*
 * Wraps one thermal frame held by a native frame source and exposes it through many frame
 * interfaces: size and statistics, radiometric object parameters, palette, isotherms,
 * measurements, segmentation tools, histogram and deltas. Reads go first to an attached pixel
 * image or attached radiometric source and otherwise fall back to the native frame from imageData,
 * returning -1 or 0.0 when there is none. Temperature parameters are converted between the stored
 * kelvin value and the active output unit on every get and set. Palette, isotherm and delta
 * objects are created lazily on first use, while histogram members work directly on the header
 * pointer given to the constructor. Dispose runs through DisposeCore, Destroy and ReleaseBuffers,
 * and only the first release does any work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

[DefaultMember("Item")]
public partial class PtwFrame : IFrame, IRadiometric2, IRadiometricData, IAnnotations, IScale, IPalette, IIsotherms, IMeasurements, IHistogram, IDeltas, ISegmentationTools, IDisposable
{
    /// <summary>
    /// Unit codes compared with the int read through Module1.ᜋ in the temperature properties. Any
    /// other code matches no case, so getters return 0.0 and setters write nothing.
    /// </summary>
    private const int UnitUnconverted = 0;
    private const int UnitCelsius = 24;
    private const int UnitFahrenheit = 28;

    /// <summary>
    /// Stores the collaborators and sets defaults: colour distribution Auto, no attached image, no
    /// attached radiometric source, and fresh source-info and units elements. Segmentation tools
    /// are told about this frame last, so they only see it once every field has been assigned.
    /// histogramHeader is kept as a raw pointer and dereferenced later by the histogram members
    /// without any null check, so it must stay valid for the frame's lifetime.
    /// </summary>
    public unsafe PtwFrame(FrameSource imageData, MeasurementSet measurements, SegmentationToolSet segmentationTools, RadiometricSource radiometricSource, Valvobex.Cronos.IR.Formats.ImageSync imageSync, FrameHeader* histogramHeader, Valvobex.Cronos.Palette Palette, Valvobex.Cronos.Isotherms.Isotherms isotherms)
    {
        colorDistributionMode = ColorDistribution.Auto;
        this.palette = Palette;
        this.isotherms = isotherms;
        disposedValue = false;
        this.imageData = imageData;
        imageSegmentationTools = segmentationTools;
        histogramData = histogramHeader;
        this.imageSync = imageSync;
        image = null;
        sourceStats = null;
        this.radiometricSource = radiometricSource;
        this.measurements = measurements;
        attributes = new XElement(Valvobex.Cronos.IR.Formats.XNames.SourceInfoXName);
        units = new XElement(Valvobex.Cronos.IR.Formats.XNames.UnitsXName);
        imageSegmentationTools.UpdateFrame(this);
    }

    /// <summary>
    /// Managed disposal path: releases buffers with disposing set to true, then stops the
    /// finalizer, since nothing is left for it to do.
    /// </summary>
    private void Destroy()
    {
        ReleaseBuffers(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizer path: passes false, so ReleaseBuffers leaves managed references alone and only
    /// marks the frame as released.
    /// </summary>
    private void FinalizeCore()
    {
        ReleaseBuffers(false);
    }

    /// <summary>
    /// Write-only. Replaces the radiometric source given to the constructor, which is a different
    /// field from the one AttachRadiometry sets.
    /// </summary>
    public RadiometricSource Source
    {
        set
        {
            radiometricSource = value;
        }
    }

    /// <summary>
    /// This frame type has no common settings: the getter always returns null and the setter
    /// ignores its value.
    /// </summary>
    public virtual ICommonFrameSettings CommonFrameSettings
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    /// Comes from the frame source on every read and is not cached here.
    /// </summary>
    public virtual int Index
    {
        get
        {
            return imageData.GetIndex();
        }
    }

    /// <summary>
    /// Always zero for this frame type.
    /// </summary>
    public virtual TimeSpan CreationTimeOffset
    {
        get
        {
            return TimeSpan.Zero;
        }
    }

    /// <summary>
    /// Both overloads accept metadata and discard it.
    /// </summary>
    public virtual void SetMetaData(float temperature, float humidity, float atmosphericTemp)
    {
    }

    public virtual void SetMetaData(XElement metadata)
    {
    }

    /// <summary>
    /// These four lock methods forward to the shared image sync object, so the frame source and any
    /// other holder of that object are coordinated through it. Each Lock must be paired with Unlock
    /// and each LockWrite with UnlockWrite.
    /// </summary>
    public virtual void LockWrite()
    {
        imageSync.LockWrite();
    }

    public virtual void UnlockWrite()
    {
        imageSync.UnlockWrite();
    }

    public virtual void Lock()
    {
        imageSync.Lock();
    }

    public virtual void Unlock()
    {
        imageSync.Unlock();
    }

    /// <summary>
    /// Only the frame data is written to the stream; the bitmap argument takes no part in the
    /// output.
    /// </summary>
    public virtual void Save(Stream saveStream, Bitmap bmp)
    {
        Exception ex = null;
        // The stream position is remembered so that, whether saving succeeds or fails, the caller
        // gets the stream back at the position where the write started. An exception from the
        // frame data is logged and rethrown, so the caller sees the failure.
        long position = saveStream.Position;
        try
        {
            try
            {
                imageData.Save(saveStream);
            }
            catch (Exception exception)
            {
                ex = exception;
                Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Exception while saving", ex);
                throw;
            }
        }
        finally
        {
            saveStream.Flush();
            saveStream.Position = position;
        }
    }

    /// <summary>
    /// An attached IPixels image takes priority. Without one, the value comes from the native frame
    /// through Module1.ᜊ, and -1 means no native frame is available. Height and Stride follow the
    /// same order.
    /// </summary>
    public virtual unsafe int Width
    {
        get
        {
            int result;
            if (image != null)
            {
                result = image.Width;
            }
            else
            {
                NativeFrame* frame = imageData.GetNativeFrame();
                if (frame != null)
                {
                    result = Module1.ᜊ(frame);
                }
                else
                {
                    result = -1;
                }
            }
            return result;
        }
    }

    public virtual unsafe int Height
    {
        get
        {
            int result;
            if (image != null)
            {
                result = image.Height;
            }
            else
            {
                NativeFrame* frame = imageData.GetNativeFrame();
                if (frame != null)
                {
                    result = Module1.ᜉ(frame);
                }
                else
                {
                    result = -1;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Read from the native frame on each call. With no native frame the result is uint.MaxValue,
    /// since a -1 sentinel cannot be held in an unsigned type.
    /// </summary>
    public virtual unsafe uint PixelMask
    {
        get
        {
            uint result;
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                result = (uint)Module1.ᜇ(frame);
            }
            else
            {
                result = uint.MaxValue;
            }
            return result;
        }
    }

    /// <summary>
    /// Without an attached image the stride is twice the value Width reports in that case, so a
    /// width of 640 gives a stride of 1280 bytes. That assumes two bytes per pixel.
    /// </summary>
    public virtual unsafe int Stride
    {
        get
        {
            int result;
            if (image != null)
            {
                result = image.Stride;
            }
            else
            {
                NativeFrame* frame = imageData.GetNativeFrame();
                if (frame != null)
                {
                    result = Module1.ᜊ(frame) * 2;
                }
                else
                {
                    result = -1;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// LockPixelData, UnlockPixelData and SetSize do nothing for this frame type. Pixel access is
    /// guarded through Lock and Unlock instead.
    /// </summary>
    public virtual void LockPixelData()
    {
    }

    public virtual void UnlockPixelData()
    {
    }

    public virtual void SetSize(int width, int height)
    {
    }

    /// <summary>
    /// While an image is attached, Width, Height and Stride report its values instead of the native
    /// frame's. Detach restores the native fallback.
    /// </summary>
    public virtual void Attach(IPixels image)
    {
        this.image = image;
    }

    public virtual void Detach()
    {
        image = null;
    }

    /// <summary>
    /// With an attached radiometric source, the unit is passed on to it and the native frame is
    /// left unchanged. Otherwise the unit is mapped to OutputUnitKind through Module1.ᜀ, and
    /// Module1.ᜀ(frame, unit) is called only when the int read through Module1.ᜋ differs from that
    /// kind, so setting the same unit twice makes no second native call.
    /// </summary>
    public virtual unsafe OutputUnit OutputUnit
    {
        set
        {
            if (sourceStats != null)
            {
                sourceStats.OutputUnit = value;
            }
            else
            {
                NativeFrame* frame = imageData.GetNativeFrame();
                if (frame != null)
                {
                    OutputUnitKind unit = Module1.ᜀ(value);
                    if (*(int*)Module1.ᜋ(frame) != (int)unit)
                    {
                        Module1.ᜀ(frame, unit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This and the next three methods share one pattern: an attached radiometric source answers
    /// first, then the native frame is used, and -1 means neither is available. A caller must
    /// therefore treat -1 as "unknown" and not as a real count or value.
    /// </summary>
    public virtual unsafe int GetOverflowCount()
    {
        int Overflow;
        if (sourceStats != null)
        {
            Overflow = sourceStats.Overflow;
        }
        else
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                Overflow = Module1.ᜇ(frame);
            }
            else
            {
                Overflow = -1;
            }
        }
        return Overflow;
    }

    public virtual unsafe int GetUnderflowCount()
    {
        int Underflow;
        if (sourceStats != null)
        {
            Underflow = sourceStats.Underflow;
        }
        else
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                Underflow = Module1.ᜈ(frame);
            }
            else
            {
                Underflow = -1;
            }
        }
        return Underflow;
    }

    public virtual unsafe int GetMinimumValue()
    {
        int Min;
        if (sourceStats != null)
        {
            Min = sourceStats.Min;
        }
        else
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                Min = Module1.ᜅ(frame);
            }
            else
            {
                Min = -1;
            }
        }
        return Min;
    }

    public virtual unsafe int GetMaximumValue()
    {
        int Max;
        if (sourceStats != null)
        {
            Max = sourceStats.Max;
        }
        else
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                Max = Module1.ᜆ(frame);
            }
            else
            {
                Max = -1;
            }
        }
        return Max;
    }

    /// <summary>
    /// SignalMin and SignalMax ignore any attached radiometric source and always read the native
    /// frame, returning -1 when there is none.
    /// </summary>
    public virtual unsafe int SignalMin
    {
        get
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            int result;
            if (frame != null)
            {
                result = Module1.ᜄ(frame);
            }
            else
            {
                result = -1;
            }
            return result;
        }
    }

    public virtual unsafe int SignalMax
    {
        get
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            int result;
            if (frame != null)
            {
                result = Module1.ᜃ(frame);
            }
            else
            {
                result = -1;
            }
            return result;
        }
    }

    /// <summary>
    /// Four overloads share this flow. An attached radiometric source gets the request together
    /// with objectParameters. Otherwise, when objectParameters is given, the frame's own radiometry
    /// is copied into a snapshot, the caller's parameters are applied, statistics are computed by
    /// the matching overload without parameters, and the snapshot is applied again. The frame
    /// therefore keeps its own settings after a call that used other ones.
    /// </summary>
    public virtual StatisticsValues GetStatistics(Rectangle rect, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters)
    {
        RadiometricSnapshot savedParameters = null;
        StatisticsValues result = null;
        // A snapshot is allocated on every call, even when it ends up unused.
        savedParameters = new RadiometricSnapshot();
        StatisticsValues result2;
        if (sourceStats != null)
        {
            result2 = sourceStats.GetStatistics(rect, mask, maskRoi, maskStride, objectParameters);
        }
        else
        {
            if (objectParameters != null)
            {
                CopyRadiometryTo(savedParameters);
                ApplyRadiometry(objectParameters);
                result = GetStatistics(rect, mask, maskRoi, maskStride);
                ApplyRadiometry(savedParameters);
            }
            else
            {
                result = GetStatistics(rect, mask, maskRoi, maskStride);
            }
            result2 = result;
        }
        return result2;
    }

    /// <summary>
    /// Same flow as the rectangle-and-mask overload, applied to a set of scan lines.
    /// </summary>
    public virtual StatisticsValues GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters)
    {
        RadiometricSnapshot savedParameters = null;
        StatisticsValues result = null;
        savedParameters = new RadiometricSnapshot();
        StatisticsValues result2;
        if (sourceStats != null)
        {
            result2 = sourceStats.GetStatistics(scanLines, objectParameters);
        }
        else
        {
            if (objectParameters != null)
            {
                CopyRadiometryTo(savedParameters);
                ApplyRadiometry(objectParameters);
                result = GetStatistics(scanLines);
                ApplyRadiometry(savedParameters);
            }
            else
            {
                result = GetStatistics(scanLines);
            }
            result2 = result;
        }
        return result2;
    }

    /// <summary>
    /// Same flow, over a plain rectangle.
    /// </summary>
    public virtual StatisticsValues GetStatistics(Rectangle rect, IRadiometricData objectParameters)
    {
        RadiometricSnapshot savedParameters = null;
        StatisticsValues result = null;
        savedParameters = new RadiometricSnapshot();
        StatisticsValues result2;
        if (sourceStats != null)
        {
            result2 = sourceStats.GetStatistics(rect, objectParameters);
        }
        else
        {
            if (objectParameters != null)
            {
                CopyRadiometryTo(savedParameters);
                ApplyRadiometry(objectParameters);
                result = GetStatistics(rect);
                ApplyRadiometry(savedParameters);
            }
            else
            {
                result = GetStatistics(rect);
            }
            result2 = result;
        }
        return result2;
    }

    /// <summary>
    /// Same flow, over a list of points.
    /// </summary>
    public virtual StatisticsValues GetStatistics(System.Drawing.Point[] points, IRadiometricData objectParameters)
    {
        RadiometricSnapshot savedParameters = null;
        StatisticsValues result = null;
        savedParameters = new RadiometricSnapshot();
        StatisticsValues result2;
        if (sourceStats != null)
        {
            result2 = sourceStats.GetStatistics(points, objectParameters);
        }
        else
        {
            if (objectParameters != null)
            {
                CopyRadiometryTo(savedParameters);
                ApplyRadiometry(objectParameters);
                result = GetStatistics(points);
                ApplyRadiometry(savedParameters);
            }
            else
            {
                result = GetStatistics(points);
            }
            result2 = result;
        }
        return result2;
    }

    /// <summary>
    /// While a source is attached, the statistics, extrema, overflow and underflow counts, output
    /// unit and LUT are taken from it and not from the native frame.
    /// </summary>
    public virtual void AttachRadiometry(IRadiometric source)
    {
        sourceStats = source;
    }

    public virtual void DetachRadiometry()
    {
        sourceStats = null;
    }

    /// <summary>
    /// The buffer pointer is handed over as float*, so it must point to writable float storage
    /// large enough for the native call. When there is neither an attached source nor a native
    /// frame, the buffer is left untouched.
    /// </summary>
    public virtual unsafe void GetLUT(IntPtr bufferLut)
    {
        if (sourceStats != null)
        {
            sourceStats.GetLUT(bufferLut);
        }
        else
        {
            NativeFrame* frame = imageData.GetNativeFrame();
            if (frame != null)
            {
                Module1.ᜀ(frame, (float*)bufferLut.ToPointer());
            }
        }
    }

    /// <summary>
    /// Read from the radiometric block that Module1.ᜌ derives from the object parameters, and 0.0
    /// when the frame has none.
    /// </summary>
    public virtual unsafe double Distance
    {
        get
        {
            NativeObjectParameters* objectParameters;
            double num = 0.0;
            objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                num = Module1.ᜉ(parameters);
            }
            return num;
        }
        // The value is narrowed to float and written twice: once to the derived radiometric block
        // and once to the object-parameter block itself, so the two copies stay in step.
        // Emissivity and Transmission write the same two places.
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                Module1.ᜀ(parameters, (float)value);
                Module1.ᜅ(objectParameters, (float)value);
            }
        }
    }

    /// <summary>
    /// Same get and set pattern as Distance, through a different pair of accessors.
    /// </summary>
    public virtual unsafe double Emissivity
    {
        get
        {
            NativeObjectParameters* objectParameters;
            double num = 0.0;
            objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                num = Module1.ᜊ(parameters);
            }
            return num;
        }
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                Module1.ᜁ(parameters, (float)value);
                Module1.ᜆ(objectParameters, (float)value);
            }
        }
    }

    /// <summary>
    /// The stored value is in kelvin and is converted to the unit code read through Module1.ᜋ. For
    /// example, a stored 300 reads as 26.85 in Celsius and as 1.8 × 300 − 459.67 = 80.33 in
    /// Fahrenheit; the unconverted code returns 300 as stored.
    /// </summary>
    public virtual unsafe double ReflectedTemperature
    {
        get
        {
            double result = 0.0;
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            result = Module1.ᜋ(parameters);
                            break;
                        }
                    case UnitCelsius:
                        {
                            result = Module1.ᜋ(parameters) - 273.15;
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            result = 1.8 * Module1.ᜋ(parameters) - 459.67;
                            break;
                        }
                }
            }
            return result;
        }
        // This reverses the getter's conversion before storing, in both the derived block and the
        // object-parameter block. For example, 25 °C becomes 298.15, and 77 °F becomes (77 +
        // 459.67) / 1.8 = 298.15. When the unit code is unknown, nothing is written.
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            Module1.ᜂ(parameters, (float)value);
                            Module1.ᜄ(objectParameters, (float)value);
                            break;
                        }
                    case UnitCelsius:
                        {
                            Module1.ᜂ(parameters, (float)(value + 273.15));
                            Module1.ᜄ(objectParameters, (float)(value + 273.15));
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            Module1.ᜂ(parameters, (float)((value + 459.67) / 1.8));
                            Module1.ᜄ(objectParameters, (float)((value + 459.67) / 1.8));
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as Distance and Emissivity. No unit conversion applies, because the value is a
    /// plain ratio.
    /// </summary>
    public virtual unsafe double Transmission
    {
        get
        {
            NativeObjectParameters* objectParameters;
            double num = 0.0;
            objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                num = Module1.ᜌ(parameters);
            }
            return num;
        }
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                Module1.ᜃ(parameters, (float)value);
                Module1.ᜃ(objectParameters, (float)value);
            }
        }
    }

    /// <summary>
    /// Same kelvin conversion as ReflectedTemperature, read from a different accessor on the
    /// derived radiometric block; for example, a stored 293.15 reads as 20 in Celsius and 68 in
    /// Fahrenheit.
    /// </summary>
    public virtual unsafe double AtmosphericTemperature
    {
        get
        {
            double result = 0.0;
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            result = Module1.ᜍ(parameters);
                            break;
                        }
                    case UnitCelsius:
                        {
                            result = Module1.ᜍ(parameters) - 273.15;
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            result = 1.8 * Module1.ᜍ(parameters) - 459.67;
                            break;
                        }
                }
            }
            return result;
        }
        // This converts the value back to kelvin and writes it to both blocks, as the
        // reflected-temperature setter does. With an unknown unit code nothing is stored.
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                NativeRadiometricParameters* parameters = Module1.ᜌ(objectParameters);
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            Module1.ᜄ(parameters, (float)value);
                            Module1.ᜂ(objectParameters, (float)value);
                            break;
                        }
                    case UnitCelsius:
                        {
                            Module1.ᜄ(parameters, (float)(value + 273.15));
                            Module1.ᜂ(objectParameters, (float)(value + 273.15));
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            Module1.ᜄ(parameters, (float)((value + 459.67) / 1.8));
                            Module1.ᜂ(objectParameters, (float)((value + 459.67) / 1.8));
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// This frame type has no humidity value: reads give 0.0 and writes are ignored.
    /// </summary>
    public virtual double RelativeHumidity
    {
        get
        {
            return 0.0;
        }
        set
        {
        }
    }

    /// <summary>
    /// This value lives only in the object-parameter block, without a derived radiometric copy. It
    /// is otherwise converted to and from kelvin like the other temperatures.
    /// </summary>
    public virtual unsafe double ExternalOpticsTemperature
    {
        get
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            double result = 0.0;
            if (objectParameters != null)
            {
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            result = Module1.ᜁ(objectParameters);
                            break;
                        }
                    case UnitCelsius:
                        {
                            result = Module1.ᜁ(objectParameters) - 273.15;
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            result = 1.8 * Module1.ᜁ(objectParameters) - 459.67;
                            break;
                        }
                }
            }
            return result;
        }
        // Writes only the object-parameter block after converting the value to kelvin; with an
        // unknown unit code nothing is written.
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                switch (*(int*)Module1.ᜋ((NativeFrame*)objectParameters))
                {
                    case UnitUnconverted:
                        {
                            Module1.ᜁ(objectParameters, (float)value);
                            break;
                        }
                    case UnitCelsius:
                        {
                            Module1.ᜁ(objectParameters, (float)(value + 273.15));
                            break;
                        }
                    case UnitFahrenheit:
                        {
                            Module1.ᜁ(objectParameters, (float)((value + 459.67) / 1.8));
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// A plain ratio kept only in the object-parameter block, with no unit conversion; the getter
    /// returns 0.0 when there are no object parameters.
    /// </summary>
    public virtual unsafe double ExternalOpticsTransmission
    {
        get
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            double result = 0.0;
            if (objectParameters != null)
            {
                result = Module1.ᜀ(objectParameters);
            }
            return result;
        }
        set
        {
            NativeObjectParameters* objectParameters = imageData.GetObjectParameters();
            if (objectParameters != null)
            {
                Module1.ᜀ(objectParameters, (float)value);
            }
        }
    }

    /// <summary>
    /// ReferenceTemperature, IsComputableTransmission, ObjectParameterCount and RadiometricDataRaw
    /// are fixed values: no reference temperature, no computable transmission, zero extra object
    /// parameters and no raw dictionary.
    /// </summary>
    public virtual double ReferenceTemperature
    {
        get
        {
            return 0.0;
        }
        set
        {
        }
    }

    public virtual bool IsComputableTransmission
    {
        get
        {
            return false;
        }
    }

    public virtual int ObjectParameterCount
    {
        get
        {
            return 0;
        }
    }

    public virtual Dictionary<string, string> RadiometricDataRaw
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Write-only, and any requested mode is replaced by Auto, so the stored mode is always Auto.
    /// </summary>
    public virtual ColorDistribution ColorDistribution
    {
        set
        {
            if (value != ColorDistribution.Auto)
            {
                value = ColorDistribution.Auto;
            }
            colorDistributionMode = value;
        }
    }

    /// <summary>
    /// This makes sure a palette exists, creating grey if needed, before copying the given palette
    /// into it.
    /// </summary>
    public virtual void SetPalette(IPalette p0)
    {
        EnsurePalette();
        palette.Set(p0);
    }

    /// <summary>
    /// This explicit implementation sends interface callers through the virtual SetPalette, so an
    /// override of SetPalette also covers them.
    /// </summary>
    void IPalette.Set(IPalette p0)
    {
        SetPalette(p0);
    }

    public virtual string PaletteIdentifier
    {
        get
        {
            EnsurePalette();
            string PaletteIdentifier = palette.PaletteIdentifier;
            return PaletteIdentifier;
        }
        // A different identifier makes EnsurePalette(value) build a new palette object from that
        // id, so colours and flags set on the previous object are no longer used. The same
        // identifier keeps the current object.
        set
        {
            EnsurePalette(value);
            palette.PaletteIdentifier = value;
        }
    }

    /// <summary>
    /// This and the colour and inversion properties below all ensure a palette first, so on a frame
    /// with none they read and write a default grey palette.
    /// </summary>
    public virtual string PaletteVersion
    {
        get
        {
            EnsurePalette();
            string PaletteVersion = palette.PaletteVersion;
            return PaletteVersion;
        }
        set
        {
            EnsurePalette();
            palette.PaletteVersion = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorUnderflow
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorUnderflow = palette.SpecialColorUnderflow;
            return specialColorUnderflow;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorUnderflow = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorOverflow
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorOverflow = palette.SpecialColorOverflow;
            return specialColorOverflow;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorOverflow = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorBelowSpan
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorBelowSpan = palette.SpecialColorBelowSpan;
            return specialColorBelowSpan;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorBelowSpan = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorAboveSpan
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorAboveSpan = palette.SpecialColorAboveSpan;
            return specialColorAboveSpan;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorAboveSpan = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorIsotherm1
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorIsotherm = palette.SpecialColorIsotherm1;
            return specialColorIsotherm;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorIsotherm1 = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorIsotherm2
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color specialColorIsotherm = palette.SpecialColorIsotherm2;
            return specialColorIsotherm;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorIsotherm2 = value;
        }
    }

    public virtual System.Windows.Media.Color SpecialColorDefaultMeasurement
    {
        get
        {
            EnsurePalette();
            System.Windows.Media.Color defaultMeasurementColor = palette.SpecialColorDefaultMeasurement;
            return defaultMeasurementColor;
        }
        set
        {
            EnsurePalette();
            palette.SpecialColorDefaultMeasurement = value;
        }
    }

    public virtual bool Inverted
    {
        get
        {
            EnsurePalette();
            bool inverted = palette.Inverted;
            return inverted;
        }
        set
        {
            EnsurePalette();
            palette.Inverted = value;
        }
    }

    /// <summary>
    /// The list comes from the palette and is not copied here.
    /// </summary>
    public virtual List<System.Windows.Media.Color> PaletteColors
    {
        get
        {
            EnsurePalette();
            List<System.Windows.Media.Color> paletteColors = palette.PaletteColors;
            return paletteColors;
        }
        set
        {
            EnsurePalette();
            palette.PaletteColors = value;
        }
    }

    /// <summary>
    /// Replaces the palette whenever none exists or its identifier differs from value, so the
    /// palette built from the id becomes current.
    /// </summary>
    private void EnsurePalette(string value)
    {
        if (palette == null || value != palette.PaletteIdentifier)
        {
            palette = new Valvobex.Cronos.Palette(Valvobex.Cronos.Palettes.PaletteFromId(value));
        }
    }

    /// <summary>
    /// Lazily creates a grey palette so palette members never see a null palette.
    /// </summary>
    private void EnsurePalette()
    {
        if (palette == null)
        {
            palette = new Valvobex.Cronos.Palette(Valvobex.Cronos.Palettes.Grey);
        }
    }

    /// <summary>
    /// This creates an empty isotherm set on first use when the constructor received null, so the
    /// returned list is never taken from a null object.
    /// </summary>
    public virtual List<IIsotherm> IsothermCollection
    {
        get
        {
            if (isotherms == null)
            {
                isotherms = new Valvobex.Cronos.Isotherms.Isotherms();
            }
            List<IIsotherm> list = isotherms.IsothermCollection;
            return list;
        }
    }

    /// <summary>
    /// This and the segmentation members below forward to the segmentation tool set passed to the
    /// constructor, without keeping any state of their own.
    /// </summary>
    public virtual List<IMagicWand> MagicWands
    {
        get
        {
            List<IMagicWand> magicWands = imageSegmentationTools.GetMagicWands();
            return magicWands;
        }
    }

    public virtual List<IMagneticLasso> MagneticLassos
    {
        get
        {
            List<IMagneticLasso> magneticLassos = imageSegmentationTools.GetMagneticLassos();
            return magneticLassos;
        }
    }

    /// <summary>
    /// Explicit implementations: Rotate can be read and written, while Flip is write-only and
    /// forwards to SetFlip.
    /// </summary>
    System.Nullable<Valvobex.Cronos.IR.RotateFlipType> ISegmentationTools.Rotate
    {
        get
        {
            System.Nullable<Valvobex.Cronos.IR.RotateFlipType> rotate = imageSegmentationTools.GetRotate();
            return rotate;
        }
        set
        {
            imageSegmentationTools.SetRotate(value);
        }
    }

    MirrorMode ISegmentationTools.Flip
    {
        set
        {
            imageSegmentationTools.SetFlip(value);
        }
    }

    public virtual IMagicWand AddMagicWand(string name)
    {
        IMagicWand result = imageSegmentationTools.AddMagicWand(name);
        return result;
    }

    public virtual IMagicWand AddMagicWand()
    {
        IMagicWand result = imageSegmentationTools.AddMagicWand();
        return result;
    }

    public virtual IMagneticLasso AddMagneticLasso(string name)
    {
        IMagneticLasso result = imageSegmentationTools.AddMagneticLasso(name);
        return result;
    }

    public virtual IMagneticLasso AddMagneticLasso()
    {
        IMagneticLasso result = imageSegmentationTools.AddMagneticLasso();
        return result;
    }

    /// <summary>
    /// Public Update refreshes the segmentation tools. IMeasurements.Update is a separate explicit
    /// method that refreshes measurements, so which one runs depends on the reference type the
    /// caller uses.
    /// </summary>
    public virtual void Update()
    {
        imageSegmentationTools.Update();
    }

    /// <summary>
    /// Re-binds the segmentation tools to the given frame; the constructor makes the same call with
    /// this frame.
    /// </summary>
    public virtual void UpdateFrame(IFrame frame)
    {
        imageSegmentationTools.UpdateFrame(frame);
    }

    public virtual void ResetRotation()
    {
        imageSegmentationTools.ResetRotation();
    }

    /// <summary>
    /// Explicit implementation that refreshes the measurement set, kept apart from the public
    /// Update used for segmentation.
    /// </summary>
    void IMeasurements.Update()
    {
        measurements.Update();
    }

    /// <summary>
    /// Each AddX pair forwards to the measurement set. The overload without arguments leaves the
    /// new measurement's values to that set.
    /// </summary>
    public virtual void AddArea(string areaName, Rectangle rect, IRadiometric radiometric)
    {
        measurements.AddArea(areaName, rect, radiometric);
    }

    public virtual void AddArea()
    {
        measurements.AddArea();
    }

    public virtual void AddLine(string lineName, System.Drawing.Point from, System.Drawing.Point to, IRadiometric radiometric)
    {
        measurements.AddLine(lineName, from, to, radiometric);
    }

    public virtual void AddLine()
    {
        measurements.AddLine();
    }

    public virtual void AddEllipse(string ellipseName, Rectangle rect, IRadiometric radiometric)
    {
        measurements.AddEllipse(ellipseName, rect, radiometric);
    }

    public virtual void AddEllipse()
    {
        measurements.AddEllipse();
    }

    public virtual void AddSpot(string spotName, System.Drawing.Point position, IRadiometric spotRadiometric)
    {
        measurements.AddSpot(spotName, position, spotRadiometric);
    }

    public virtual void AddSpot()
    {
        measurements.AddSpot();
    }

    /// <summary>
    /// This passes one radiometric source to the measurement set, so its measurements can use it.
    /// </summary>
    public virtual void UpdateRadiometry(IRadiometric General)
    {
        measurements.UpdateRadiometry(General);
    }

    public virtual void ResetMeasurementRotation()
    {
        measurements.ResetRotation();
    }

    /// <summary>
    /// Routes the interface method to the public ResetMeasurementRotation, because the public name
    /// ResetRotation already belongs to the segmentation tools.
    /// </summary>
    void IMeasurements.ResetRotation()
    {
        ResetMeasurementRotation();
    }

    /// <summary>
    /// The setter casts to MeasurementSet, so assigning any other IMeasurements implementation
    /// throws InvalidCastException.
    /// </summary>
    public IMeasurements Measurements
    {
        get
        {
            IMeasurements result = measurements;
            return result;
        }
        set
        {
            measurements = (MeasurementSet)value;
        }
    }

    /// <summary>
    /// Write-only and ignored: the histogram scale is changed through ScaleMin, ScaleMax or
    /// SetScale.
    /// </summary>
    public virtual HistogramScale Scale
    {
        set
        {
        }
    }

    /// <summary>
    /// Read straight from the histogram header without conversion.
    /// </summary>
    public virtual unsafe double SampleCount
    {
        get
        {
            double num = histogramData->SampleCount;
            return num;
        }
    }

    /// <summary>
    /// The header stores the limit as a signal value. SignalToOutput turns it into the current
    /// output unit, and a null result reads as 0.0. The setter converts back through
    /// OutputToSignal, so a get after a set may differ slightly from the given value.
    /// </summary>
    public virtual unsafe double ScaleMin
    {
        get
        {
            IRValue iRObject = null;
            iRObject = SignalToOutput(histogramData->ScaleMin);
            double result;
            if (iRObject != null)
            {
                result = iRObject.Value;
            }
            else
            {
                result = 0.0;
            }
            return result;
        }
        set
        {
            IRValue iRObject = new IRValue(value);
            histogramData->ScaleMin = OutputToSignal(iRObject);
        }
    }

    public virtual unsafe double ScaleMax
    {
        get
        {
            IRValue iRObject = null;
            iRObject = SignalToOutput(histogramData->ScaleMax);
            double result;
            if (iRObject != null)
            {
                result = iRObject.Value;
            }
            else
            {
                result = 0.0;
            }
            return result;
        }
        set
        {
            IRValue iRObject = new IRValue(value);
            histogramData->ScaleMax = OutputToSignal(iRObject);
        }
    }

    /// <summary>
    /// Setting Count goes through Resize, so zero or a negative value clears the histogram instead
    /// of storing that number.
    /// </summary>
    public virtual unsafe int Count
    {
        get
        {
            int count = histogramData->Count;
            return count;
        }
        set
        {
            try
            {
                Resize(value);
            }
            finally
            {
            }
        }
    }

    /// <summary>
    /// Percentage of samples below the range, taken from element 0 of the under/overflow pair. For
    /// example, 50 of 1000 samples gives 5.0. The result is 0.0 when there are no samples, which
    /// avoids dividing by zero.
    /// </summary>
    public virtual unsafe double Underflow
    {
        get
        {
            double num = 0.0;
            if (histogramData->SampleCount != 0)
            {
                num = 100.0 * ((double)histogramData->HistogramUnderflowOverflow[0] / (double)histogramData->SampleCount);
            }
            double result = num;
            return result;
        }
    }

    /// <summary>
    /// Same as Underflow, using element 1 of the pair for samples above the range.
    /// </summary>
    public virtual unsafe double Overflow
    {
        get
        {
            double num = 0.0;
            if (histogramData->SampleCount != 0)
            {
                num = 100.0 * ((double)histogramData->HistogramUnderflowOverflow[1] / (double)histogramData->SampleCount);
            }
            double result = num;
            return result;
        }
    }

    /// <summary>
    /// Only indices from 0 to Count − 1 are allowed. The value is the bin's share of all samples in
    /// percent, and it is 0.0 when there are no samples or no raw statistics array; for example,
    /// 200 of 4000 samples gives 5.0.
    /// </summary>
    unsafe double IHistogram.this[int index]
    {
        get
        {
            if (index < 0 || index >= histogramData->Count)
            {
                throw new IndexOutOfRangeException("The current item must be accessed within the range of available histogram items");
            }
            double num = 0.0;
            if (histogramData->SampleCount != 0 && HistogramRawStatistics != null)
            {
                num = 100.0 * ((double)HistogramRawStatistics[index] / (double)histogramData->SampleCount);
            }
            double result = num;
            return result;
        }
    }

    /// <summary>
    /// Both limits are converted from output units to signal values before they are stored, the
    /// same way the ScaleMin and ScaleMax setters do it.
    /// </summary>
    public virtual unsafe void SetScale(double _ScaleMin, double _ScaleMax)
    {
        histogramData->ScaleMin = OutputToSignal(new IRValue(_ScaleMin));
        histogramData->ScaleMax = OutputToSignal(new IRValue(_ScaleMax));
    }

    /// <summary>
    /// A positive count is written to the header as is. Otherwise Clear resets the count to zero
    /// and drops both arrays.
    /// </summary>
    public virtual unsafe void Resize(int Count)
    {
        if (Count > 0)
        {
            histogramData->Count = Count;
        }
        else
        {
            Clear();
        }
    }

    /// <summary>
    /// Guarded by disposedValue, so only the first call does any work. Managed references are
    /// released only when disposing is true, but the flag is set either way, so a finalizer run
    /// after Dispose finds nothing left to do.
    /// </summary>
    protected void ReleaseBuffers(bool disposing)
    {
        if (!disposedValue)
        {
            try
            {
                if (disposing)
                {
                    if (HistogramRawStatistics != null)
                    {
                        HistogramRawStatistics = null;
                    }
                    if (HistogramPixelCounts != null)
                    {
                        HistogramPixelCounts = null;
                    }
                    if (attributes != null)
                    {
                        IDisposable disposable = attributes as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        attributes = null;
                    }
                    if (units != null)
                    {
                        IDisposable disposable = units as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        units = null;
                    }
                }
            }
            finally
            {
            }
            disposedValue = true;
        }
    }

    /// <summary>
    /// Zeroes the header count and drops both histogram arrays. The indexer then throws for every
    /// index, and the percentages fall back to 0.0 only where SampleCount is zero.
    /// </summary>
    public virtual unsafe void Clear()
    {
        histogramData->Count = 0;
        if (HistogramRawStatistics != null)
        {
            HistogramRawStatistics = null;
        }
        if (HistogramPixelCounts != null)
        {
            HistogramPixelCounts = null;
        }
    }

    /// <summary>
    /// Enumerates the raw bin counts together with the sample count, for conversion to percentages.
    /// </summary>
    public unsafe IEnumerator GetEnumerator()
    {
        return new HistogramEnumerator(HistogramRawStatistics, histogramData->SampleCount);
    }

    /// <summary>
    /// Assigning here replaces the collection that Deltas and the Add overloads use.
    /// </summary>
    public DeltaCollection FrameDeltas
    {
        get
        {
            return frameDeltas;
        }
        set
        {
            frameDeltas = value;
        }
    }

    /// <summary>
    /// This creates a delta collection bound to this frame on first read, so later Add calls have a
    /// collection to use.
    /// </summary>
    public virtual List<IDeltaT> Deltas
    {
        get
        {
            if (frameDeltas == null)
            {
                frameDeltas = new DeltaCollection(this);
            }
            List<IDeltaT> deltas = frameDeltas.Deltas;
            return deltas;
        }
    }

    /// <summary>
    /// These Add overloads forward to the current delta collection, created by Deltas or assigned
    /// through FrameDeltas.
    /// </summary>
    public virtual IDeltaT Add(ValueMember imageMember1, ValueMember imageMember2)
    {
        return frameDeltas.Add(imageMember1, imageMember2);
    }

    public virtual IDeltaT Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
    {
        return frameDeltas.Add(imageMember, measurement, member);
    }

    public virtual IDeltaT Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
    {
        return frameDeltas.Add(measurement, member, imageMember);
    }

    public virtual IDeltaT Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
    {
        return frameDeltas.Add(measurement1, member1, measurement2, member2);
    }

    public virtual void Add(IDeltaT deltaT)
    {
        frameDeltas.Add(deltaT);
    }

    /// <summary>
    /// Backing for the histogram's per-bin counts, read by the indexer and the enumerator and
    /// cleared by Clear and ReleaseBuffers.
    /// </summary>
    protected int[] HistogramRawStatistics
    {
        get
        {
            return rawStatistics;
        }
        set
        {
            rawStatistics = value;
        }
    }

    /// <summary>
    /// Chooses the path: true comes from Dispose and runs Destroy, while false runs FinalizeCore,
    /// which leaves managed objects alone.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            Destroy();
        }
        else
        {
            FinalizeCore();
        }
    }

    /// <summary>
    /// Public dispose entry: DisposeCore(true) already stops the finalizer through Destroy, and the
    /// second SuppressFinalize call has no further effect.
    /// </summary>
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
