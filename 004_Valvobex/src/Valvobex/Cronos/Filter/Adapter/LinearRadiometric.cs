/*
 * Maps raw sensor signals linearly onto a radiometric range (output unit KELVIN10 by default) and
 * renders a float image into its own unmanaged 16-bit output buffer. CalcOutPixWithLUT runs
 * UpdateLut, which through Alloc fixes the signal window, stores the radiometric range and slope
 * and fills a lookup table, and then converts the image with those values. OffsetLut shifts the
 * signal window, and OuputToSignal maps a value back to a signal. Once another IRadiometric or
 * IPixels is attached, most properties and calls are forwarded to it instead of using local state.
 * The table and buffer are counted as GC memory pressure and freed by _deallocate.
 */
using System;
using System.Linq;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.IRSdk.IRImageProcessing;
using System.Drawing;
using System.Xml.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class LinearRadiometric : IRadiometric, IPixels, IDisposable
    {
        #region member

        /// <summary>
        /// Signal window covered by the lookup table; set by Alloc and shifted by OffsetLut. When
        /// nothing is attached it is reported as Min/Underflow and Max/Overflow.
        /// </summary>
        int _signalMin;
        int _signalMax;
        /// <summary>
        /// Radiometric values that the ends of the signal window map to; only UpdateLut sets them.
        /// </summary>
        double _radMin;
        double _radMax;
        /// <summary>
        /// Unmanaged float table with _lutSize entries, one per signal from _signalMin to
        /// _signalMax, counted as 4 bytes per entry of GC memory pressure.
        /// </summary>
        unsafe float* _lut;
        int _lutSize;
        /// <summary>
        /// Slope in signals per radiometric unit, (_signalMax - _signalMin) / (_radMax - _radMin).
        /// It is zero until UpdateLut runs, and zero disables the linear paths in
        /// ExtrapOutputFromSignal and OuputToSignal.
        /// </summary>
        double _extrapolate;
        /// <summary>
        /// Unmanaged 16-bit output image exposed through PixelData when no pixels are attached; its
        /// GC pressure is counted as _stride * _height.
        /// </summary>
        unsafe ushort* _outPix;
        int _width;
        int _height;
        int _stride;
        /// <summary>
        /// Attached sources; while non-null they take precedence over the local fields for the
        /// IPixels and IRadiometric members respectively.
        /// </summary>
        IPixels _externalPixels;
        IRadiometric _externalRadiometric;
        OutputUnit _outputUnit;
        bool _isDiff;

        #endregion

        #region construction/destruction

        /// <summary>
        /// Starts with no table or buffer and a zero slope. Width and height are -1, which Width
        /// and Height report while no pixels are attached.
        /// </summary>
        public unsafe LinearRadiometric()
        {
            _signalMin = 0;
            _signalMax = 0;
            _radMin = 0.0;
            _radMax = 0.0;
            _lut = null;
            _lutSize = 0;
            _extrapolate = 0.0;
            _outPix = null;
            _width = -1;
            _height = -1;
            _stride = 0;
            _externalPixels = null;
            _externalRadiometric = null;
            _outputUnit = OutputUnit.KELVIN10;
            _isDiff = false;
        }

        void _clear()
        {
            _deallocate();
        }

        /// <summary>
        /// Frees the table and the output buffer if present and nulls each pointer, so a repeated
        /// call does nothing. It removes memory pressure computed from the current _lutSize, or
        /// from _stride and _height.
        /// </summary>
        unsafe void _deallocate()
        {
            float* lut = _lut;
            if (lut != null)
            {
                Module1.LinearRadiometric_DeleteLut(lut);
                _lut = null;
                GC.RemoveMemoryPressure((Int64)(_lutSize * 4));
            }
            ushort* outPix = _outPix;
            if (outPix != null)
            {
                Module1.LinearRadiometric_DestroyOutPix(outPix);
                _outPix = null;
                GC.RemoveMemoryPressure((Int64)(_stride * _height));
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Stores inputUnit as OutputUnit even when the table update fails, and returns false if
        /// UpdateLut rejects the ranges. In DIGITS mode with radiometric limits equal to the signal
        /// limits (e.g. 1000..5000 on both sides) the slope is 1 and the mapping is identity, so a
        /// direct conversion call replaces CalcOutPix.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool CalcOutPixWithLUT(IPixels output, float radMin, float radMax, int SignalMin, int SignalMax, OutputUnit inputUnit)
        {
            bool result = false;
            _outputUnit = inputUnit;
            if (UpdateLut(radMin, radMax, SignalMin, SignalMax))
            {
                AllocateImage(output.Width, output.Height);
                if (inputUnit == OutputUnit.DIGITS)
                {
                    if (radMin == (float)SignalMin && radMax == (float)SignalMax)
                    {
                        Module1.Convert_I32_to_I32((float*)output.PixelData.ToPointer(), output.Stride, _outPix, _stride, output.Width, output.Height);
                        result = true;
                    }
                    else
                    {
                        result = CalcOutPix(output);
                    }
                }
                else
                {
                    result = CalcOutPix(output);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the float pixels of output into _outPix. It takes the size from the stored
        /// _width, _height and _stride, not from output, and uses the stored limits and slope; it
        /// always reports success.
        /// </summary>
        unsafe bool CalcOutPix(IPixels output)
        {
            Module1.LinearRadiometric_CalculateImagesFloat_U16_DoubleMinMax((float*)output.PixelData.ToPointer(), output.Stride, _outPix, _stride, _width, _height, _radMin, _radMax, _signalMin, _signalMax, _extrapolate);
            return true;
        }

        /// <summary>
        /// Rejects an empty or inverted radiometric range and a negative SignalMin, and Alloc
        /// rejects SignalMax &lt;= SignalMin. Example: signals 1000..5000 over 250..350 give a
        /// slope of 4000 / 100 = 40, and InitLutTemps receives radMin 250 and the reciprocal 0.025.
        /// </summary>
        unsafe bool UpdateLut(double radMin, double radMax, int SignalMin, int SignalMax)
        {
            if ((radMax <= radMin) || (SignalMin < 0))
            {
                return false;
            }
            if (!Alloc(SignalMin, SignalMax))
            {
                return false;
            }
            _radMax = radMax;
            _radMin = radMin;
            // Uses the fields Alloc just set, so the slope matches the table's signal window.
            double extrapolate = ((double)(_signalMax - _signalMin)) / (radMax - radMin);
            _extrapolate = extrapolate;
            Module1.InitLutTemps(_lut, _lutSize, (float)radMin, (float)(1.0 / ((float)extrapolate)));
            return true;
        }

        /// <summary>
        /// Shifts both signal limits by nOffset and clamps each into [nMinValue, nMaxValue],
        /// keeping the radiometric range and slope; always returns true. Example: window 100..200,
        /// offset 50 and bounds 0..220 give 150..220 and 71 entries; the old 101-entry table is
        /// kept because 71 &lt;= 101 &lt;= 142.
        /// </summary>
        unsafe bool OffsetLut(int nOffset, int nMinValue, int nMaxValue)
        {
            int allocSize;
            int lutSize = _lutSize;
            _signalMin = Math.Max(nMinValue, Math.Min(nMaxValue, _signalMin + nOffset));
            _signalMax = Math.Max(nMinValue, Math.Min(nMaxValue, _signalMax + nOffset));
            int newLutSize = _signalMax - _signalMin + 1;
            _lutSize = newLutSize;
            // Reallocates only when the old table is too small or more than twice the needed
            // length. Clamping can collapse both limits to one value, giving a one-entry table.
            if ((lutSize < newLutSize) || (lutSize > (newLutSize * 2)))
            {
                float* lut = _lut;
                if (lut != null)
                {
                    Module1.LinearRadiometric_DeleteLut(lut);
                    _lut = null;
                    GC.RemoveMemoryPressure((Int64)(lutSize * 4));
                }
                if ((allocSize = _lutSize) > 0)
                {
                    _lut = Module1.LinearRadiometric_CreateLut(allocSize);
                    GC.AddMemoryPressure((Int64)(_lutSize * 4));
                }
            }
            int newSize = _lutSize;
            if (newSize > 0)
            {
                Module1.InitLutTemps(_lut, newSize, (float)_radMin, (float)(1.0 / (float)_extrapolate));
            }
            return true;
        }
        #endregion

        #region IRadiometric Members

        /// <summary>
        /// Forwarded to the attached radiometric source when there is one, otherwise stored
        /// locally; IsDiff below works the same way.
        /// </summary>
        public virtual OutputUnit OutputUnit
        {
            get
            {
                return (_externalRadiometric != null) ? _externalRadiometric.OutputUnit : _outputUnit;
            }
            set
            {
                if (_externalRadiometric != null)
                {
                    _externalRadiometric.OutputUnit = value;
                }
                else
                {
                    _outputUnit = value;
                }
            }
        }

        public virtual bool IsDiff
        {
            get
            {
                return (_externalRadiometric != null) ? _externalRadiometric.IsDiff : _isDiff;
            }
            set
            {
                if (_externalRadiometric != null)
                {
                    _externalRadiometric.IsDiff = value;
                }
                else
                {
                    _isDiff = value;
                }
            }
        }

        /// <summary>
        /// With no source attached, Overflow and Max report _signalMax and Underflow and Min report
        /// _signalMin; OuputToSignal uses Underflow and Overflow as its clamp limits.
        /// </summary>
        public virtual int Overflow
        {
            get
            {
                return (_externalRadiometric != null) ? _externalRadiometric.Overflow : _signalMax;
            }
        }

        public virtual int Underflow
        {
            get
            {
                return (_externalRadiometric != null) ? _externalRadiometric.Underflow : _signalMin;
            }
        }

        public virtual int Min { get { return _externalRadiometric != null ? _externalRadiometric.Min : _signalMin; } }

        public virtual int Max { get { return _externalRadiometric != null ? _externalRadiometric.Max : _signalMax; } }
        /// <summary>
        /// MinHisto and MaxHisto always report the local signal window, even when a source is
        /// attached.
        /// </summary>
        public virtual int MinHisto { get { return _signalMin; } }


        public virtual int MaxHisto { get { return _signalMax; } }


        public virtual int Precision { get { return _externalRadiometric != null ? _externalRadiometric.Max : 1; } }


        /// <summary>
        /// With no source attached, lists a single unit named Kelvin mapped to KELVIN10.
        /// </summary>
        public virtual XElement AvailableUnits
        {
            get
            {
                if (_externalRadiometric != null)
                {
                    return _externalRadiometric.AvailableUnits;
                }
                XElement ret = new XElement(XNames.UnitsXName);
                XElement unit = new XElement(XNames.UnitXName);
                unit.SetAttributeValue(XNames.NameAttributeXName, "Kelvin");
                unit.SetAttributeValue(XNames.OutputUnitXName, OutputUnit.KELVIN10);
                ret.Add(unit);
                return ret;
            }
        }

        /// <summary>
        /// Fills values with one entry per signal from min to max, at index signal - min, so values
        /// needs at least max - min + 1 slots; e.g. min 10 and max 12 write values[0..2]. With no
        /// table each slot gets 0.0 in DEFAULT state, and min &gt; max writes nothing.
        /// </summary>
        public virtual unsafe void SignalsToOutput(int min, int max, IRValue[] values)
        {
            if (_externalRadiometric != null)
            {
                _externalRadiometric.SignalsToOutput(min, max, values);
            }
            else
            {
                int index = 0;
                if (_lut != null)
                {
                    int i = min;
                    if (min <= max)
                    {
                        int offset = -min;
                        do
                        {
                            values[offset + i] = SignalToOutput(i);
                            i = i + 1;
                        }
                        while (i <= max);
                    }
                }
                else if (min <= max)
                {
                    int j = (max - min) + 1;
                    do
                    {
                        values[index] = new IRValue(0.0, IRValueState.DEFAULT);
                        index = index + 1;
                        j = j - 1;
                    }
                    while (j > 0);
                }
            }
        }

        /// <summary>
        /// Inside the table window the table value is returned. Example of the linear extension:
        /// radMin 250, _signalMin 1000, slope 40 and signal 6000 give 250 + 5000 / 40 = 375.
        /// </summary>
        public virtual double ExtrapOutputFromSignal(int signal)
        {
            if (_externalRadiometric != null)
            {
                return _externalRadiometric.ExtrapOutputFromSignal(signal);
            }
            if ((signal >= _signalMin) && (signal <= _signalMax))
            {
                return SignalToOutput(signal).Value;
            }
            // Outside the table the value is extended linearly from _signalMin using the slope;
            // zero or negative signals give 0.
            if (signal > 0 && _extrapolate != 0.0)
            {
                return _radMin + (signal - _signalMin) / _extrapolate;
            }
            return 0.0;
        }

        public virtual double EmissCalc(double image, double known) { return _externalRadiometric != null ? _externalRadiometric.EmissCalc(image, known) : 0.0; }

        public virtual double CalcTempFromEmiss(double emiss, double knownTemp) { return _externalRadiometric != null ? _externalRadiometric.CalcTempFromEmiss(emiss, knownTemp) : 0.0; }

        /// <summary>
        /// Without a source these overloads fall back to the GetStatistics overloads that take no
        /// object parameters, so objectParameters is ignored locally.
        /// </summary>
        public virtual StatisticsValues GetStatistics(Rectangle rect, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters) { return _externalRadiometric != null ? _externalRadiometric.GetStatistics(rect, mask, maskRoi, maskStride, objectParameters) : GetStatistics(rect, mask, maskRoi, maskStride); }

        public virtual StatisticsValues GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters) { return _externalRadiometric != null ? _externalRadiometric.GetStatistics(scanLines, objectParameters) : GetStatistics(scanLines); }

        public virtual StatisticsValues GetStatistics(Rectangle rect, IRadiometricData objectParameters) { return _externalRadiometric != null ? _externalRadiometric.GetStatistics(rect, objectParameters) : GetStatistics(rect); }

        public virtual StatisticsValues GetStatistics(Point[] points, IRadiometricData objectParameters) { return _externalRadiometric != null ? _externalRadiometric.GetStatistics(points, objectParameters) : GetStatistics(points); }

        /// <summary>
        /// Locally this is a one-point statistics query whose Max is taken as the point's value.
        /// </summary>
        public virtual IRValue GetValue(Point point) { return _externalRadiometric != null ? _externalRadiometric.GetValue(point) : GetStatistics(new Point[] { point }).Max; }

        /// <summary>
        /// Only stores or clears the reference; nothing is copied or released.
        /// </summary>
        public virtual void Attach(IRadiometric rad) { _externalRadiometric = rad; }

        public virtual void Detach() { _externalRadiometric = null; }

        #endregion

        #region IPixels Members

        /// <summary>
        /// Without attached pixels these report the local buffer: the stored size and stride, U16
        /// format, a pixel mask equal to _signalMax and a pointer to _outPix.
        /// </summary>
        public virtual int Width { get { return _externalPixels != null ? _externalPixels.Width : _width; } }

        public virtual int Height { get { return _externalPixels != null ? _externalPixels.Height : _height; } }

        public virtual PixelFormat PixelFormat { get { return _externalPixels != null ? _externalPixels.PixelFormat : PixelFormat.U16; } }

        public virtual uint PixelMask { get { return _externalPixels != null ? _externalPixels.PixelMask : (uint)_signalMax; } }

        public virtual int Stride { get { return _externalPixels != null ? _externalPixels.Stride : _stride; } }

        public virtual unsafe IntPtr PixelData { get { return _externalPixels != null ? _externalPixels.PixelData : new IntPtr(_outPix); } }

        /// <summary>
        /// Lock, unlock and SetSize do nothing here.
        /// </summary>
        public virtual void LockPixelData() { }

        public virtual void UnlockPixelData() { }

        public virtual void SetSize(int width, int height) { }

        /// <summary>
        /// The explicit interface Attach and Detach forward to these virtual methods, so derived
        /// classes can override them.
        /// </summary>
        public virtual void IPixels_Attach(IPixels pix) { _externalPixels = pix; }

        void IPixels.Attach(IPixels pix) { IPixels_Attach(pix); }

        public virtual void IPixels_Detach() { _externalPixels = null; }

        void IPixels.Detach() { IPixels_Detach(); }
        #endregion

        #region protected methods

        /// <summary>
        /// Sets the signal window and sizes the table at SignalMax - SignalMin + 1 entries. It
        /// reuses the existing buffer when that buffer holds between one and two times that many
        /// entries; otherwise it frees it and creates a new one with matching pressure. Fails with
        /// nothing changed when SignalMax &lt;= SignalMin.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe protected bool Alloc(int SignalMin, int SignalMax)
        {
            if (SignalMax <= SignalMin)
            {
                return false;
            }
            _signalMin = SignalMin;
            _signalMax = SignalMax;
            float* lut;
            int oldSize = _lutSize;
            int newSize = SignalMax - SignalMin + 1;
            _lutSize = newSize;
            if ((lut = _lut) != null && oldSize >= newSize && oldSize <= newSize * 2)
            {
                Module1.ResizeLut(lut, oldSize);
            }
            else
            {
                if (lut != null)
                {
                    Module1.LinearRadiometric_DeleteLut(lut);
                    _lut = null;
                    GC.RemoveMemoryPressure((Int64)(oldSize * 4));
                }
                _lut = Module1.LinearRadiometric_CreateLut(_lutSize);
                GC.AddMemoryPressure((Int64)(_lutSize * 4));
                Module1.ResizeLut(_lut, _lutSize);
            }
            return true;
        }

        /// <summary>
        /// Inverse of the linear mapping. When the output lies in [_radMin, _radMax] or bExtrap is
        /// set, and the slope is non-zero, it computes (output - _radMin) * slope + _signalMin,
        /// adds 0.5 and truncates, then clamps the result. Example: 300 with radMin 250, slope 40
        /// and signal min 1000 gives 3000.5, stored as 3000.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe protected bool OuputToSignal(double output, int* signal, [MarshalAs(UnmanagedType.U1)] bool bExtrap)
        {   
            bool result = true;
            double extrapolate;
            int temp;

            if (bExtrap == true || (output >= _radMin && output <= _radMax))
            {
                extrapolate = _extrapolate;

                if (extrapolate != 0.0)
                {
                    *signal = (int)((((output - _radMin) * extrapolate) + _signalMin) + 0.5);

                    // The clamp limits come from Underflow and Overflow, so an attached source's
                    // limits apply instead of the local window.
                    temp = Math.Max(Underflow, *signal);

                    *signal = temp < Overflow ? temp : Overflow;

                    return result;
                }
            }

            // Otherwise values below or above the range are pinned to Underflow or Overflow with a
            // true result. Only an in-range value with zero slope, or NaN without bExtrap, returns
            // false and leaves signal unchanged.
            if(output < _radMin)
            {
                *signal = Underflow;
            }
            else if(output > _radMax)
            {
                *signal = Overflow;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Frees the unmanaged buffers whatever the value of disposing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            _deallocate();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
