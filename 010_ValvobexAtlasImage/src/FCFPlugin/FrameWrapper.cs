/*
 * Wraps one existing frame object and exposes it through a broad set of frame, pixel, radiometric,
 * scale, palette, measurement and annotation interfaces, with each member passed straight through
 * to the wrapped frame. The constructor casts the frame once to every optional interface and keeps
 * each result in its own field; every later call uses those fields. The members fall into three
 * groups. Pixel, radiometric, scale, palette, annotation and measurement members forward with no
 * null check. Histogram, GPS, correction, alarm, delta, marker and sensor members return defaults
 * when the frame lacks that interface. Fusion members mostly throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IO;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.FCFPlugin
{
  /// <summary>
  /// Implements many interfaces, mostly explicitly, so those members are reachable only through an
  /// interface-typed reference. The few public members (the alarm updates, GetAutoAdjustMinMax, the
  /// correction flags, the AGC rectangle and the span-colour flags) can also be called on a
  /// FrameWrapper directly. The wrapper holds no data of its own except FrameNumber. Reads and
  /// writes all act on the wrapped frame, so changes made through the wrapper are visible to anyone
  /// else holding that frame.
  /// </summary>
  internal class FrameWrapper : IFrame, IPixels, IRadiometric2, IRadiometric, IRadiometricData, IScale2, IScale, IPalette, IIsotherms, IHistogram, IEnumerable, IAnnotations, IMeasurements, IExternalSensors, IFusion, IAlarms, IGPS, IDeltas, IMarkers, ICorrection, IAGC
  {
    /// <summary>
    /// The wrapped frame. Every forwarding member, and every cast field below, refers to this one
    /// object for the wrapper's whole lifetime.
    /// </summary>
    private IFrame _internalFrame;
    /// <summary>
    /// This field and the ones after it hold the wrapped frame cast with "as". Each is null when
    /// the frame does not implement that interface. Members that use a field without checking it
    /// throw NullReferenceException for such a frame.
    /// </summary>
    private IRadiometric2 _radiometric;
    private IRadiometricData _radiometricData;
    private IHistogram _histogram;
    private IScale2 _scale;
    private IFusion _fusion;
    private IGPS _gps;
    private IPixels _pixels;
    private IPalette _palette;
    private IIsotherms _isos;
    private IEnumerable _enum;
    private IAnnotations _annotations;
    private IMeasurements _measurements;
    private IDeltas _deltas;
    private IMarkers _markers;
    private ICorrection _correction;
    private IAGC _agc;

    /// <summary>
    /// Takes the frame to wrap plus a frame number supplied by the caller. The casts are done once
    /// here, so a frame's interface set is fixed at construction.
    /// </summary>
    public FrameWrapper(IFrame frame, int frameNumber)
    {
      _internalFrame = frame;
      _radiometric = _internalFrame as IRadiometric2;
      _radiometricData = _internalFrame as IRadiometricData;
      _histogram = _internalFrame as IHistogram;
      _scale = _internalFrame as IScale2;
      _fusion = _internalFrame as IFusion;
      _gps = _internalFrame as IGPS;
      // No cast is needed here because IFrame converts implicitly to IPixels. So unlike the other
      // fields, this one is only null if the frame itself is null.
      _pixels = _internalFrame;
      _palette = _internalFrame as IPalette;
      _isos = _internalFrame as IIsotherms;
      _enum = _internalFrame as IEnumerable;
      _annotations = _internalFrame as IAnnotations;
      _measurements = _internalFrame as IMeasurements;
      _deltas = _internalFrame as IDeltas;
      _markers = _internalFrame as IMarkers;
      _correction = _internalFrame as ICorrection;
      _agc = _internalFrame as IAGC;
      // The number comes from the caller, not from the frame. It can differ from IFrame.Index,
      // which is read from the wrapped frame.
      this.FrameNumber = frameNumber;
    }

    /// <summary>
    /// Read-only to callers. It is assigned once in the constructor and has no other setter use in
    /// this class.
    /// </summary>
    public int FrameNumber { get; private set; }

    /// <summary>
    /// The IPixels members forward one-to-one to the wrapped frame's pixel buffer description. The
    /// DebuggerStepThrough attribute used throughout makes the debugger step over these
    /// pass-through bodies.
    /// </summary>
    int IPixels.Width
    {
      [DebuggerStepThrough] get
      {
        return _pixels.Width;
      }
    }

    int IPixels.Height
    {
      [DebuggerStepThrough] get
      {
        return _pixels.Height;
      }
    }

    PixelFormat IPixels.PixelFormat
    {
      [DebuggerStepThrough] get
      {
        return _pixels.PixelFormat;
      }
    }

    uint IPixels.PixelMask
    {
      [DebuggerStepThrough] get
      {
        return _pixels.PixelMask;
      }
    }

    int IPixels.Stride
    {
      [DebuggerStepThrough] get
      {
        return _pixels.Stride;
      }
    }

    /// <summary>
    /// Returns the wrapped frame's pointer unchanged. The wrapper neither allocates nor copies
    /// pixel memory, so this pointer addresses the wrapped frame's buffer.
    /// </summary>
    IntPtr IPixels.PixelData
    {
      [DebuggerStepThrough] get
      {
        return _pixels.PixelData;
      }
    }

    /// <summary>
    /// The wrapper adds no lock of its own. A LockPixelData call here must be paired with an
    /// UnlockPixelData on this wrapper or on the wrapped frame, because both reach the same object.
    /// </summary>
    [DebuggerStepThrough]
    void IPixels.LockPixelData()
    {
      _pixels.LockPixelData();
    }

    [DebuggerStepThrough]
    void IPixels.UnlockPixelData()
    {
      _pixels.UnlockPixelData();
    }

    /// <summary>
    /// Resizing goes to the wrapped frame. Width, Height and Stride read afterwards through the
    /// wrapper report the new values, since they are not cached here.
    /// </summary>
    [DebuggerStepThrough]
    void IPixels.SetSize(int width, int height)
    {
      _pixels.SetSize(width, height);
    }

    /// <summary>
    /// Forwards the attach request. Whatever linkage results is held by the wrapped frame, not by
    /// the wrapper.
    /// </summary>
    [DebuggerStepThrough]
    void IPixels.Attach(IPixels pix)
    {
      _pixels.Attach(pix);
    }

    /// <summary>
    /// IRadiometric members are reached by casting the IRadiometric2 field. A frame without
    /// IRadiometric2 therefore leaves this field null, and every radiometric call fails.
    /// </summary>
    OutputUnit IRadiometric.OutputUnit
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).OutputUnit;
      }
      [DebuggerStepThrough] set
      {
        ((IRadiometric) _radiometric).OutputUnit = value;
      }
    }

    /// <summary>
    /// The setter passes the incoming flag through unchanged; both branches assign the same value
    /// the caller gave.
    /// </summary>
    bool IRadiometric.IsDiff
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).IsDiff;
      }
      [DebuggerStepThrough] set
      {
        if (value)
          ((IRadiometric) _radiometric).IsDiff = true;
        else
          ((IRadiometric) _radiometric).IsDiff = false;
      }
    }

    /// <summary>
    /// The histogram members check for a missing histogram. Without one, numeric reads return 0 and
    /// the void operations below do nothing, so callers see an empty histogram instead of an
    /// exception.
    /// </summary>
    double IHistogram.Underflow
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.Underflow;
        else
          return 0;
      }
    }

    double IHistogram.Overflow
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.Overflow;
        else
          return 0;
      }
    }

    /// <summary>
    /// The index is passed through unchecked. Range handling belongs to the wrapped histogram, and
    /// without a histogram every index yields 0.
    /// </summary>
    double IHistogram.this[int index]
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram[index];
        else
          return 0;
      }
    }

    /// <summary>
    /// Without a histogram, Calculate returns silently. Later reads of Count, SampleCount or the
    /// indexer then still return 0.
    /// </summary>
    [DebuggerStepThrough]
    void IHistogram.Calculate()
    {
      if (_histogram == null)
        return;
      _histogram.Calculate();
    }

    [DebuggerStepThrough]
    void IHistogram.SetScale(double min, double max)
    {
      if (_histogram == null)
        return;
      _histogram.SetScale(min, max);
    }

    [DebuggerStepThrough]
    void IHistogram.Resize(int size)
    {
      if (_histogram == null)
        return;
      _histogram.Resize(size);
    }

    /// <summary>
    /// This is public and implements the IAlarms member implicitly. The "is" check means a frame
    /// without alarms ignores the call instead of failing, for any id.
    /// </summary>
    [DebuggerStepThrough]
    public void UpdateInsulationAlarm(int id)
    {
      if (!(_internalFrame is IAlarms))
        return;
      (_internalFrame as IAlarms).UpdateInsulationAlarm(id);
    }

    [DebuggerStepThrough]
    void IHistogram.Clear()
    {
      if (_histogram == null)
        return;
      _histogram.Clear();
    }

    [DebuggerStepThrough]
    double IHistogram.Frequency(int index)
    {
      if (_histogram != null)
        return _histogram.Frequency(index);
      else
        return 0;
    }

    /// <summary>
    /// This is the radiometric overflow count as an int, separate from the histogram's double
    /// Overflow above. Explicit implementation keeps the two same-named members apart.
    /// </summary>
    int IRadiometric.Overflow
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).Overflow;
      }
    }

    /// <summary>
    /// Without a histogram, the scale reads as LINEAR and writes are dropped. So setting LOG then
    /// reading it back still returns LINEAR for such a frame.
    /// </summary>
    HistogramScale IHistogram.Scale
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.Scale;
        else
          return HistogramScale.LINEAR;
      }
      [DebuggerStepThrough] set
      {
        if (_histogram == null)
          return;
        _histogram.Scale = value;
      }
    }

    double IHistogram.SampleCount
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.SampleCount;
        else
          return 0;
      }
    }

    double IHistogram.ScaleMin
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.ScaleMin;
        else
          return 0;
      }
      [DebuggerStepThrough] set
      {
        if (_histogram == null)
          return;
        _histogram.ScaleMin = value;
      }
    }

    double IHistogram.ScaleMax
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.ScaleMax;
        else
          return 0;
      }
      [DebuggerStepThrough] set
      {
        if (_histogram == null)
          return;
        _histogram.ScaleMax = value;
      }
    }

    /// <summary>
    /// Count has the same guard on both accessors. Setting 256 on a frame without a histogram is
    /// ignored, and the next read returns 0.
    /// </summary>
    int IHistogram.Count
    {
      [DebuggerStepThrough] get
      {
        if (_histogram != null)
          return _histogram.Count;
        else
          return 0;
      }
      [DebuggerStepThrough] set
      {
        if (_histogram == null)
          return;
        _histogram.Count = value;
      }
    }

    int IRadiometric.Underflow
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).Underflow;
      }
    }

    int IRadiometric.Min
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).Min;
      }
    }

    /// <summary>
    /// The IScale members go through a cast of the IScale2 field. A frame lacking IScale2 makes
    /// each of them throw NullReferenceException.
    /// </summary>
    double IScale.Max
    {
      [DebuggerStepThrough] get
      {
        return ((IScale) _scale).Max;
      }
    }

    ScaleType IScale.ScaleType
    {
      [DebuggerStepThrough] get
      {
        return ((IScale) _scale).ScaleType;
      }
    }

    ColorDistribution IScale.ColorDistribution
    {
      [DebuggerStepThrough] get
      {
        return ((IScale) _scale).ColorDistribution;
      }
      [DebuggerStepThrough] set
      {
        ((IScale) _scale).ColorDistribution = value;
      }
    }

    /// <summary>
    /// The two Set overloads forward either an explicit min/max range or a scale type. Any clamping
    /// or validation of min against max is done by the wrapped scale.
    /// </summary>
    [DebuggerStepThrough]
    void IScale.Set(double min, double max)
    {
      ((IScale) _scale).Set(min, max);
    }

    [DebuggerStepThrough]
    void IScale.Set(ScaleType type)
    {
      ((IScale) _scale).Set(type);
    }

    double IScale.Min
    {
      [DebuggerStepThrough] get
      {
        return ((IScale) _scale).Min;
      }
    }

    /// <summary>
    /// Both ConvertIRValue overloads call IRadiometric2 directly. They convert a value from inUnit
    /// to outUnit using the wrapped frame's radiometric model.
    /// </summary>
    [DebuggerStepThrough]
    IRValue IRadiometric2.ConvertIRValue(OutputUnit inUnit, IRValue value, OutputUnit outUnit)
    {
      return _radiometric.ConvertIRValue(inUnit, value, outUnit);
    }

    [DebuggerStepThrough]
    double IRadiometric2.ConvertIRValue(OutputUnit inUnit, double value, OutputUnit outUnit)
    {
      return _radiometric.ConvertIRValue(inUnit, value, outUnit);
    }

    int IRadiometric.Max
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).Max;
      }
    }

    int IRadiometric.Precision
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).Precision;
      }
    }

    /// <summary>
    /// This is one of the few radiometric members without DebuggerStepThrough, so a debugger will
    /// step into it. Its behaviour is otherwise the same plain forward.
    /// </summary>
    IRValue IRadiometric.SignalToOutput(int signal)
    {
      return ((IRadiometric) _radiometric).SignalToOutput(signal);
    }

    [DebuggerStepThrough]
    int IRadiometric.OutputToSignal(IRValue value)
    {
      return ((IRadiometric) _radiometric).OutputToSignal(value);
    }

    /// <summary>
    /// The wrapped object fills the caller's array. The caller supplies an array sized for the
    /// signal range from min to max, and its contents are overwritten.
    /// </summary>
    [DebuggerStepThrough]
    void IRadiometric.SignalsToOutput(int min, int max, IRValue[] values)
    {
      ((IRadiometric) _radiometric).SignalsToOutput(min, max, values);
    }

    /// <summary>
    /// The GetStatistics overloads select pixels by point list, rectangle, scan lines or mask. Each
    /// comes in a variant that also takes object parameters, which are passed on as given.
    /// </summary>
    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Point[] points)
    {
      return ((IRadiometric) _radiometric).GetStatistics(points);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Point[] points, IRadiometricData objectParameters)
    {
      return ((IRadiometric) _radiometric).GetStatistics(points, objectParameters);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Rectangle rect)
    {
      return ((IRadiometric) _radiometric).GetStatistics(rect);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Rectangle rect, IRadiometricData objectParameters)
    {
      return ((IRadiometric) _radiometric).GetStatistics(rect, objectParameters);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(ScanLine[] scanLines)
    {
      return ((IRadiometric) _radiometric).GetStatistics(scanLines);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters)
    {
      return ((IRadiometric) _radiometric).GetStatistics(scanLines, objectParameters);
    }

    /// <summary>
    /// The mask is a raw pointer with its own region and stride. The wrapper does not inspect it,
    /// so its size and layout must match what the wrapped frame expects.
    /// </summary>
    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride)
    {
      return ((IRadiometric) _radiometric).GetStatistics(roi, mask, maskRoi, maskStride);
    }

    [DebuggerStepThrough]
    StatisticsValues IRadiometric.GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters)
    {
      return ((IRadiometric) _radiometric).GetStatistics(roi, mask, maskRoi, maskStride, objectParameters);
    }

    /// <summary>
    /// ExtrapOutputFromSignal and ExtrapSignalFromOutput form a forward and reverse pair. Both are
    /// computed entirely by the wrapped frame.
    /// </summary>
    double IRadiometric.ExtrapOutputFromSignal(int signal)
    {
      return ((IRadiometric) _radiometric).ExtrapOutputFromSignal(signal);
    }

    int IRadiometric.ExtrapSignalFromOutput(double output)
    {
      return ((IRadiometric) _radiometric).ExtrapSignalFromOutput(output);
    }

    IRValue IRadiometric.GetValue(Point point)
    {
      return ((IRadiometric) _radiometric).GetValue(point);
    }

    /// <summary>
    /// GetValues comes in two styles. Some overloads fill a caller-provided IRValue array, and
    /// others return a new double array; all are computed by the wrapped frame.
    /// </summary>
    void IRadiometric.GetValues(Point[] points, IRValue[] values)
    {
      ((IRadiometric) _radiometric).GetValues(points, values);
    }

    double[] IRadiometric.GetValues(Point[] points)
    {
      return ((IRadiometric) _radiometric).GetValues(points);
    }

    double[] IRadiometric.GetValues(Rectangle rect)
    {
      return ((IRadiometric) _radiometric).GetValues(rect);
    }

    void IRadiometric.GetValues(Rectangle rect, IRValue[] values)
    {
      ((IRadiometric) _radiometric).GetValues(rect, values);
    }

    void IRadiometric.GetValues(ScanLine[] scanLines, IRValue[] values)
    {
      ((IRadiometric) _radiometric).GetValues(scanLines, values);
    }

    /// <summary>
    /// Returns the wrapped frame's XML description of the output units. The wrapper does not copy
    /// or alter it.
    /// </summary>
    XElement IRadiometric.AvailableUnits
    {
      [DebuggerStepThrough] get
      {
        return ((IRadiometric) _radiometric).AvailableUnits;
      }
    }

    [DebuggerStepThrough]
    void IRadiometric.Attach(IRadiometric rad)
    {
      ((IRadiometric) _radiometric).Attach(rad);
    }

    /// <summary>
    /// Both emissivity helpers forward their arguments unchanged. The temperature and emissivity
    /// maths lives in the wrapped frame.
    /// </summary>
    double IRadiometric.CalcTempFromEmiss(double emiss, double knownTemp)
    {
      return ((IRadiometric) _radiometric).CalcTempFromEmiss(emiss, knownTemp);
    }

    double IRadiometric.EmissCalc(double image, double known)
    {
      return ((IRadiometric) _radiometric).EmissCalc(image, known);
    }

    /// <summary>
    /// The lookup table is written through the caller's pointer by the wrapped frame. The caller
    /// must supply a buffer large enough for it.
    /// </summary>
    void IRadiometric.GetLUT(IntPtr lut)
    {
      ((IRadiometric) _radiometric).GetLUT(lut);
    }

    /// <summary>
    /// Fusion is never reported as valid or attached. This is independent of the wrapped frame,
    /// because IsValid and IsAttached return false without consulting the _fusion field.
    /// </summary>
    bool IFusion.IsValid
    {
      [DebuggerStepThrough] get
      {
        return false;
      }
    }

    bool IFusion.IsAttached
    {
      [DebuggerStepThrough] get
      {
        return false;
      }
    }

    /// <summary>
    /// Without GPS, the string members return an empty string and the numeric members return 0.
    /// </summary>
    string IGPS.LatitudeRef
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.LatitudeRef;
        else
          return "";
      }
    }

    double IGPS.Latitude
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.Latitude;
        else
          return 0;
      }
    }

    string IGPS.LongitudeRef
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.LongitudeRef;
        else
          return "";
      }
    }

    double IGPS.Longitude
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.Longitude;
        else
          return 0;
      }
    }

    long IGPS.AltitudeRef
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.AltitudeRef;
        else
          return 0;
      }
    }

    double IGPS.Altitude
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.Altitude;
        else
          return 0;
      }
    }

    /// <summary>
    /// The timestamp is a raw long from the wrapped GPS data. Without GPS it is 0.
    /// </summary>
    long IGPS.Time
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.Time;
        else
          return 0;
      }
    }

    double IGPS.DOP
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.DOP;
        else
          return 0;
      }
    }

    string IGPS.Satellites
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.Satellites;
        else
          return "";
      }
    }

    string IGPS.MapDatum
    {
      [DebuggerStepThrough] get
      {
        if (_gps != null)
          return _gps.MapDatum;
        else
          return "";
      }
    }

    /// <summary>
    /// Almost every fusion property throws NotSupportedException on both get and set. Code must
    /// check IsValid first instead of probing these properties.
    /// </summary>
    Rectangle IFusion.RegionOfInterest
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    bool IFusion.UseBlending
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    double IFusion.Blending
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    short IFusion.ContourHeight
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    short IFusion.ContourWidth
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    double IFusion.ZoomFactor
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    double IFusion.Rotation
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    short IFusion.PanX
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    short IFusion.PanY
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    ColorMode IFusion.ColorMode
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    FusionMode IFusion.Mode
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    FusionLevelSpanMode IFusion.LevelSpanMode
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
      [DebuggerStepThrough] set
      {
        throw new NotSupportedException();
      }
    }

    double IFusion.ThresholdMax
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
    }

    double IFusion.ThresholdMin
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Setting thresholds always throws, regardless of mode or range.
    /// </summary>
    [DebuggerStepThrough]
    void IFusion.SetThreshold(FusionLevelSpanMode mode, double min, double max)
    {
      throw new NotSupportedException();
    }

    IPixels IFusion.VisualImage
    {
      get
      {
        throw new NotSupportedException();
      }
    }

    [DebuggerStepThrough]
    void IFusion.Attach(IFusion fusion)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Detach is an empty method, not a throwing one, so detaching fusion through the wrapper
    /// always succeeds and has no effect.
    /// </summary>
    void IFusion.Detach()
    {
    }

    float IFusion.Alpha
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    List<FusionMode> IFusion.ValidModes
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
    }

    FusionMode IFusion.OriginalMode
    {
      [DebuggerStepThrough] get
      {
        throw new NotSupportedException();
      }
    }

    [DebuggerStepThrough]
    XElement IFusion.GetFusion()
    {
      throw new NotSupportedException();
    }

    [DebuggerStepThrough]
    void IFusion.SetFusion(XElement xmlFusion)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// This detach forwards to the radiometric object. It is separate from the empty IFusion.Detach
    /// above and the IPixels.Detach that follows.
    /// </summary>
    [DebuggerStepThrough]
    void IRadiometric.Detach()
    {
      ((IRadiometric) _radiometric).Detach();
    }

    [DebuggerStepThrough]
    void IPixels.Detach()
    {
      _pixels.Detach();
    }

    /// <summary>
    /// The getter throws, but the setter silently discards the list. Assigning reference points
    /// therefore never fails and never takes effect; the same holds for ReferencePointsDC.
    /// </summary>
    List<Point> IFusion.ReferencePointsIR
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
      }
    }

    List<Point> IFusion.ReferencePointsDC
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
      }
    }

    /// <summary>
    /// Index comes from the wrapped frame. It is independent of the FrameNumber passed to the
    /// constructor.
    /// </summary>
    int IFrame.Index
    {
      [DebuggerStepThrough] get
      {
        return _internalFrame.Index;
      }
    }

    DateTime IFrame.CreationTime
    {
      [DebuggerStepThrough] get
      {
        return _internalFrame.CreationTime;
      }
    }

    TimeSpan IFrame.CreationTimeOffset
    {
      [DebuggerStepThrough] get
      {
        return _internalFrame.CreationTimeOffset;
      }
    }

    /// <summary>
    /// Metadata is read from the wrapped frame. Neither SetMetaData overload below writes anything
    /// back, so reads through the wrapper never reflect values set through it.
    /// </summary>
    [DebuggerStepThrough]
    XElement IFrame.MetaData()
    {
      return _internalFrame.MetaData();
    }

    /// <summary>
    /// Pan and zoom values passed here are discarded. The XML overload that follows is also empty.
    /// </summary>
    [DebuggerStepThrough]
    void IFrame.SetMetaData(float panX, float panY, float zoomFactor)
    {
    }

    void IFrame.SetMetaData(XElement element)
    {
    }

    /// <summary>
    /// Write locking and the plain Lock/Unlock pair forward to the wrapped frame. Each lock taken
    /// through the wrapper must be released, either through the wrapper or directly on the wrapped
    /// frame.
    /// </summary>
    [DebuggerStepThrough]
    void IFrame.LockWrite()
    {
      _internalFrame.LockWrite();
    }

    [DebuggerStepThrough]
    void IFrame.UnlockWrite()
    {
      _internalFrame.UnlockWrite();
    }

    [DebuggerStepThrough]
    void IFrame.Lock()
    {
      _internalFrame.Lock();
    }

    [DebuggerStepThrough]
    void IFrame.Unlock()
    {
      _internalFrame.Unlock();
    }

    /// <summary>
    /// Saving writes the wrapped frame to the stream together with the given thumbnail.
    /// </summary>
    [DebuggerStepThrough]
    void IFrame.Save(Stream stream, Bitmap thumbnail)
    {
      _internalFrame.Save(stream, thumbnail);
    }

    /// <summary>
    /// The IRadiometricData members use the cast field with no null check. Getting or setting any
    /// object parameter on a frame without IRadiometricData throws NullReferenceException.
    /// </summary>
    double IRadiometricData.Distance
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.Distance;
      }
      set
      {
        _radiometricData.Distance = value;
      }
    }

    double IRadiometricData.Emissivity
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.Emissivity;
      }
      set
      {
        _radiometricData.Emissivity = value;
      }
    }

    double IRadiometricData.ReflectedTemperature
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.ReflectedTemperature;
      }
      set
      {
        _radiometricData.ReflectedTemperature = value;
      }
    }

    double IRadiometricData.Transmission
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.Transmission;
      }
      set
      {
        _radiometricData.Transmission = value;
      }
    }

    /// <summary>
    /// This flag is read-only. Whether transmission can be computed is decided by the wrapped
    /// frame.
    /// </summary>
    bool IRadiometricData.IsComputableTransmission
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.IsComputableTransmission;
      }
    }

    double IRadiometricData.AtmosphericTemperature
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.AtmosphericTemperature;
      }
      set
      {
        _radiometricData.AtmosphericTemperature = value;
      }
    }

    double IRadiometricData.RelativeHumidity
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.RelativeHumidity;
      }
      set
      {
        _radiometricData.RelativeHumidity = value;
      }
    }

    double IRadiometricData.ExternalOpticsTemperature
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.ExternalOpticsTemperature;
      }
      set
      {
        _radiometricData.ExternalOpticsTemperature = value;
      }
    }

    double IRadiometricData.ExternalOpticsTransmission
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.ExternalOpticsTransmission;
      }
      set
      {
        _radiometricData.ExternalOpticsTransmission = value;
      }
    }

    double IRadiometricData.ReferenceTemperature
    {
      [DebuggerStepThrough] get
      {
        return _radiometricData.ReferenceTemperature;
      }
      set
      {
        _radiometricData.ReferenceTemperature = value;
      }
    }

    /// <summary>
    /// The palette members forward without a null check. A frame that lacks IPalette makes every
    /// one of them throw.
    /// </summary>
    string IPalette.PaletteIdentifier
    {
      [DebuggerStepThrough] get
      {
        return _palette.PaletteIdentifier;
      }
      [DebuggerStepThrough] set
      {
        _palette.PaletteIdentifier = value;
      }
    }

    string IPalette.PaletteVersion
    {
      [DebuggerStepThrough] get
      {
        return _palette.PaletteVersion;
      }
      [DebuggerStepThrough] set
      {
        _palette.PaletteVersion = value;
      }
    }

    Color IPalette.SpecialColorUnderflow
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorUnderflow;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorUnderflow = value;
      }
    }

    Color IPalette.SpecialColorOverflow
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorOverflow;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorOverflow = value;
      }
    }

    Color IPalette.SpecialColorBelowSpan
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorBelowSpan;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorBelowSpan = value;
      }
    }

    Color IPalette.SpecialColorAboveSpan
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorAboveSpan;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorAboveSpan = value;
      }
    }

    Color IPalette.SpecialColorIsotherm1
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorIsotherm1;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorIsotherm1 = value;
      }
    }

    Color IPalette.SpecialColorIsotherm2
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorIsotherm2;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorIsotherm2 = value;
      }
    }

    Color IPalette.SpecialColorDefaultMeasurement
    {
      [DebuggerStepThrough] get
      {
        return _palette.SpecialColorDefaultMeasurement;
      }
      [DebuggerStepThrough] set
      {
        _palette.SpecialColorDefaultMeasurement = value;
      }
    }

    bool IPalette.Inverted
    {
      [DebuggerStepThrough] get
      {
        return _palette.Inverted;
      }
      [DebuggerStepThrough] set
      {
        _palette.Inverted = value;
      }
    }

    /// <summary>
    /// The list is handed through as-is in both directions. Any changes a caller makes to it act on
    /// whatever list the wrapped palette returns or accepts.
    /// </summary>
    List<Color> IPalette.PaletteColors
    {
      [DebuggerStepThrough] get
      {
        return _palette.PaletteColors;
      }
      [DebuggerStepThrough] set
      {
        _palette.PaletteColors = value;
      }
    }

    /// <summary>
    /// Passes the source palette to the wrapped palette. How much of it is copied is decided there.
    /// </summary>
    [DebuggerStepThrough]
    void IPalette.Set(IPalette palette)
    {
      _palette.Set(palette);
    }

    /// <summary>
    /// Unlike the marker and delta lists, a missing isotherm interface yields null here, not an
    /// empty list. Callers must check before iterating.
    /// </summary>
    List<IIsotherm> IIsotherms.IsothermCollection
    {
      [DebuggerStepThrough] get
      {
        if (_isos == null)
          return null;
        else
          return _isos.IsothermCollection;
      }
    }

    /// <summary>
    /// Enumeration forwards to the cast field with no check. A frame that is not IEnumerable throws
    /// NullReferenceException here.
    /// </summary>
    [DebuggerStepThrough]
    IEnumerator IEnumerable.GetEnumerator()
    {
      return _enum.GetEnumerator();
    }

    /// <summary>
    /// The sound annotation is a raw pointer. Its format and byte length come from the next two
    /// properties, also read from the wrapped frame.
    /// </summary>
    IntPtr IAnnotations.SoundAnnotationData
    {
      [DebuggerStepThrough] get
      {
        return _annotations.SoundAnnotationData;
      }
      [DebuggerStepThrough] set
      {
        _annotations.SoundAnnotationData = value;
      }
    }

    SoundFormat IAnnotations.SoundAnnotationFormat
    {
      [DebuggerStepThrough] get
      {
        return _annotations.SoundAnnotationFormat;
      }
    }

    int IAnnotations.SoundAnnotationDataLength
    {
      [DebuggerStepThrough] get
      {
        return _annotations.SoundAnnotationDataLength;
      }
    }

    /// <summary>
    /// Returns the wrapped frame's text annotation dictionary. Edits made through it act on
    /// whatever dictionary the wrapped frame returned.
    /// </summary>
    Dictionary<string, string> IAnnotations.TextAnnotations
    {
      [DebuggerStepThrough] get
      {
        return _annotations.TextAnnotations;
      }
    }

    /// <summary>
    /// The measurement members forward without a null check. Both the shape lists and the add and
    /// remove operations require the frame to implement IMeasurements.
    /// </summary>
    List<IArea> IMeasurements.Areas
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Areas;
      }
    }

    List<IPolygon> IMeasurements.Polygons
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Polygons;
      }
    }

    List<IEllipse> IMeasurements.Ellipses
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Ellipses;
      }
    }

    List<ILine> IMeasurements.Lines
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Lines;
      }
    }

    List<ISpot> IMeasurements.Spots
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Spots;
      }
    }

    /// <summary>
    /// Rotate is nullable. Null is stored and returned exactly as the wrapped measurements handle
    /// it.
    /// </summary>
    Valvobex.Cronos.IR.RotateFlipType? IMeasurements.Rotate
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Rotate;
      }
      [DebuggerStepThrough] set
      {
        _measurements.Rotate = value;
      }
    }

    MirrorMode IMeasurements.Flip
    {
      [DebuggerStepThrough] get
      {
        return _measurements.Flip;
      }
      [DebuggerStepThrough] set
      {
        _measurements.Flip = value;
      }
    }

    /// <summary>
    /// Each shape kind has four add overloads: no arguments, with name/geometry/radiometric, with a
    /// Guid, and with name plus Guid. All of them forward their arguments unchanged.
    /// </summary>
    [DebuggerStepThrough]
    void IMeasurements.AddArea()
    {
      _measurements.AddArea();
    }

    [DebuggerStepThrough]
    void IMeasurements.AddArea(string name, Rectangle rectangle, IRadiometric radiometric)
    {
      _measurements.AddArea(name, rectangle, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddPolygon()
    {
      _measurements.AddPolygon();
    }

    [DebuggerStepThrough]
    void IMeasurements.AddPolygon(string name, List<Point> points, IRadiometric radiometric)
    {
      _measurements.AddPolygon(name, points, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddEllipse()
    {
      _measurements.AddEllipse();
    }

    [DebuggerStepThrough]
    void IMeasurements.AddEllipse(string name, Rectangle rectangle, IRadiometric radiometric)
    {
      _measurements.AddEllipse(name, rectangle, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddLine()
    {
      _measurements.AddLine();
    }

    [DebuggerStepThrough]
    void IMeasurements.AddLine(string name, Point start, Point end, IRadiometric radiometric)
    {
      _measurements.AddLine(name, start, end, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddSpot()
    {
      _measurements.AddSpot();
    }

    [DebuggerStepThrough]
    void IMeasurements.AddSpot(string name, Point position, IRadiometric radiometric)
    {
      _measurements.AddSpot(name, position, radiometric);
    }

    /// <summary>
    /// Removes a shape by its Guid. What happens for an unknown id is left to the wrapped
    /// measurements.
    /// </summary>
    [DebuggerStepThrough]
    void IMeasurements.RemoveShape(Guid id)
    {
      _measurements.RemoveShape(id);
    }

    /// <summary>
    /// The Guid-taking overloads let a caller choose the new shape's id. The Guid is then the key
    /// that RemoveShape uses to find it.
    /// </summary>
    [DebuggerStepThrough]
    void IMeasurements.AddArea(Guid guid)
    {
      _measurements.AddArea(guid);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddArea(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
    {
      _measurements.AddArea(name, guid, rectangle, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddPolygon(Guid guid)
    {
      _measurements.AddPolygon(guid);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddPolygon(string name, Guid guid, List<Point> points, IRadiometric radiometric)
    {
      _measurements.AddPolygon(name, guid, points, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddEllipse(Guid guid)
    {
      _measurements.AddEllipse(guid);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddEllipse(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
    {
      _measurements.AddEllipse(name, guid, rectangle, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddLine(Guid guid)
    {
      _measurements.AddLine(guid);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddLine(string name, Guid guid, Point start, Point end, IRadiometric radiometric)
    {
      _measurements.AddLine(name, guid, start, end, radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddSpot(Guid guid)
    {
      _measurements.AddSpot(guid);
    }

    [DebuggerStepThrough]
    void IMeasurements.AddSpot(string name, Guid guid, Point position, IRadiometric radiometric)
    {
      _measurements.AddSpot(name, guid, position, radiometric);
    }

    /// <summary>
    /// Update and UpdateRadiometry both forward. The second passes on the radiometric source the
    /// caller gives.
    /// </summary>
    [DebuggerStepThrough]
    void IMeasurements.Update()
    {
      _measurements.Update();
    }

    [DebuggerStepThrough]
    void IMeasurements.UpdateRadiometry(IRadiometric radiometric)
    {
      _measurements.UpdateRadiometry(radiometric);
    }

    [DebuggerStepThrough]
    void IMeasurements.ResetRotation()
    {
      _measurements.ResetRotation();
    }

    /// <summary>
    /// The cast is made on every read, not stored in a field. Without IExternalSensors, each read
    /// returns a new empty list, so items added to it are not kept.
    /// </summary>
    List<IExternalSensor> IExternalSensors.ExternalSensors
    {
      [DebuggerStepThrough] get
      {
        IExternalSensors externalSensors = _internalFrame as IExternalSensors;
        if (externalSensors != null)
          return externalSensors.ExternalSensors;
        else
          return new List<IExternalSensor>();
      }
    }

    /// <summary>
    /// Without IAlarms, each read returns a fresh empty list. Adding to that list affects nothing,
    /// and a second read returns another empty list.
    /// </summary>
    List<IAlarm> IAlarms.Alarms
    {
      [DebuggerStepThrough] get
      {
        if (_internalFrame is IAlarms)
          return (_internalFrame as IAlarms).Alarms;
        else
          return new List<IAlarm>();
      }
    }

    /// <summary>
    /// A frame without alarms ignores the request. It throws no error and returns no result, so the
    /// caller cannot tell the alarm was dropped.
    /// </summary>
    [DebuggerStepThrough]
    void IAlarms.AddHumidityAlarm(string name, double atmosphericTemperature, double relativeAirHumidity, double relativeHumidityAlarmLevel, int isothermId)
    {
      if (!(_internalFrame is IAlarms))
        return;
      (_internalFrame as IAlarms).AddHumidityAlarm(name, atmosphericTemperature, relativeAirHumidity, relativeHumidityAlarmLevel, isothermId);
    }

    /// <summary>
    /// Public like UpdateInsulationAlarm, and guarded the same way: ids are ignored when the frame
    /// has no alarms.
    /// </summary>
    [DebuggerStepThrough]
    public void UpdateHumidityAlarm(int id)
    {
      if (!(_internalFrame is IAlarms))
        return;
      (_internalFrame as IAlarms).UpdateHumidityAlarm(id);
    }

    [DebuggerStepThrough]
    void IAlarms.AddInsulationAlarm(string name, double indoorAirTemperature, double outdoorAirTemperature, double insulationFactor, int isothermId)
    {
      if (!(_internalFrame is IAlarms))
        return;
      (_internalFrame as IAlarms).AddInsulationAlarm(name, indoorAirTemperature, outdoorAirTemperature, insulationFactor, isothermId);
    }

    /// <summary>
    /// Clears alarms. This is a separate member from IHistogram.Clear, and explicit implementation
    /// keeps the two same-named members apart.
    /// </summary>
    [DebuggerStepThrough]
    void IAlarms.Clear()
    {
      if (!(_internalFrame is IAlarms))
        return;
      (_internalFrame as IAlarms).Clear();
    }

    /// <summary>
    /// A frame without GPS reports false here. This tells absent data apart from the zero
    /// coordinates that the other GPS members return in that case.
    /// </summary>
    bool IGPS.IsValid
    {
      [DebuggerStepThrough] get
      {
        if (_gps == null)
          return false;
        else
          return _gps.IsValid;
      }
    }

    /// <summary>
    /// Without IDeltas, reads return a fresh empty list, and the Add overloads either do nothing or
    /// return null.
    /// </summary>
    List<IDeltaT> IDeltas.Deltas
    {
      [DebuggerStepThrough] get
      {
        if (_deltas != null)
          return _deltas.Deltas;
        else
          return new List<IDeltaT>();
      }
    }

    [DebuggerStepThrough]
    void IDeltas.Add(IDeltaT deltaT)
    {
      if (_deltas == null)
        return;
      _deltas.Add(deltaT);
    }

    /// <summary>
    /// Each IDeltaT-returning Add yields null when the frame has no deltas. Callers must check the
    /// result before using it.
    /// </summary>
    [DebuggerStepThrough]
    IDeltaT IDeltas.Add(IMeasurement measurement1, ValueMember member1, IMeasurement measurement2, ValueMember member2)
    {
      if (_deltas != null)
        return _deltas.Add(measurement1, member1, measurement2, member2);
      else
        return null;
    }

    [DebuggerStepThrough]
    IDeltaT IDeltas.Add(IMeasurement measurement, ValueMember member, ValueMember imageMember)
    {
      if (_deltas != null)
        return _deltas.Add(measurement, member, imageMember);
      else
        return null;
    }

    [DebuggerStepThrough]
    IDeltaT IDeltas.Add(ValueMember imageMember, IMeasurement measurement, ValueMember member)
    {
      if (_deltas != null)
        return _deltas.Add(imageMember, measurement, member);
      else
        return null;
    }

    [DebuggerStepThrough]
    IDeltaT IDeltas.Add(ValueMember imageMember1, ValueMember imageMember2)
    {
      if (_deltas != null)
        return _deltas.Add(imageMember1, imageMember2);
      else
        return null;
    }

    /// <summary>
    /// Public and unguarded. It needs a frame implementing IScale2, and it fills both out values
    /// from the wrapped scale.
    /// </summary>
    [DebuggerStepThrough]
    public void GetAutoAdjustMinMax(out double min, out double max)
    {
      _scale.GetAutoAdjustMinMax(out min, out max);
    }

    /// <summary>
    /// Line and spot markers fall back to a new empty list when markers are unavailable.
    /// </summary>
    List<ILineMarker> IMarkers.LineMarkers
    {
      [DebuggerStepThrough] get
      {
        if (_markers != null)
          return _markers.LineMarkers;
        else
          return new List<ILineMarker>();
      }
    }

    List<ISpotMarker> IMarkers.SpotMarkers
    {
      [DebuggerStepThrough] get
      {
        if (_markers != null)
          return _markers.SpotMarkers;
        else
          return new List<ISpotMarker>();
      }
    }

    /// <summary>
    /// Area markers differ from the two lists above: without IMarkers this returns null, so callers
    /// must check before iterating.
    /// </summary>
    List<IAreaMarker> IMarkers.AreaMarkers
    {
      [DebuggerStepThrough] get
      {
        if (_markers != null)
          return _markers.AreaMarkers;
        else
          return null;
      }
    }

    /// <summary>
    /// The correction flags read false when the frame has no ICorrection. So HasNUC and HasBP
    /// cannot tell "no correction data" apart from "no correction interface".
    /// </summary>
    public bool HasNUC
    {
      get
      {
        if (_correction != null)
          return _correction.HasNUC;
        else
          return false;
      }
    }

    public bool HasBP
    {
      get
      {
        if (_correction != null)
          return _correction.HasBP;
        else
          return false;
      }
    }

    /// <summary>
    /// Setting ApplyNUC or ApplyBP on a frame without ICorrection is ignored, and the getter keeps
    /// returning false.
    /// </summary>
    public bool ApplyNUC
    {
      get
      {
        if (_correction != null)
          return _correction.ApplyNUC;
        else
          return false;
      }
      set
      {
        if (_correction == null)
          return;
        _correction.ApplyNUC = value;
      }
    }

    public bool ApplyBP
    {
      get
      {
        if (_correction != null)
          return _correction.ApplyBP;
        else
          return false;
      }
      set
      {
        if (_correction == null)
          return;
        _correction.ApplyBP = value;
      }
    }

    /// <summary>
    /// The getter returns Rectangle.Empty when the frame has no IAGC. The setter has no guard, so
    /// setting a rectangle requires a frame that implements IAGC.
    /// </summary>
    public Rectangle AGCRectangle
    {
      get
      {
        if (_agc != null)
          return _agc.AGCRectangle;
        else
          return Rectangle.Empty;
      }
      set
      {
        _agc.AGCRectangle = value;
      }
    }

    /// <summary>
    /// Both span-colour flags read and write the IScale2 field directly. They require a frame that
    /// implements IScale2.
    /// </summary>
    public bool UseUnderflowAndOverflowColors
    {
      get
      {
        return _scale.UseUnderflowAndOverflowColors;
      }
      set
      {
        _scale.UseUnderflowAndOverflowColors = value;
      }
    }

    public bool UseBelowAndAboveSpanColors
    {
      get
      {
        return _scale.UseBelowAndAboveSpanColors;
      }
      set
      {
        _scale.UseBelowAndAboveSpanColors = value;
      }
    }
  }
}
