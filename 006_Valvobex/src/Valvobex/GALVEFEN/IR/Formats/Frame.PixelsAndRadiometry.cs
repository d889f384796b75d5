/*
 * Exposes one frame's pixels, radiometry, measurement parameters, display scale and a histogram.
 * Pixel and radiometric members forward to the attached external object when _externalPixels or
 * _externalRadiometric is set. Otherwise they read the PTW structures that m_io returns. Without
 * external radiometry, region values and statistics turn rectangles, scan lines or a byte mask
 * into point lists. Those lists pass through GetValue, so each value comes from SignalToOutput.
 * Calculate fills the histogram from the raw 16-bit pixels, and Frequency and the enumerator read
 * its counts; Resize must allocate bins first, or Calculate returns without counting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Utilities;

namespace Valvobex.GALVEFEN.IR.Formats
{
	public partial class Frame
	{
		/// <summary>
		/// The OutputUnit setter writes this even when external radiometry is attached, so it
		/// always holds the last unit set.
		/// </summary>
		private OutputUnit _outputUnit;
		private double _histogramScaleMin;
		private double _histogramScaleMax;
		/// <summary>
		/// Counts of pixels below ScaleMin and at or above ScaleMax from the last Calculate; Clear
		/// zeroes them.
		/// </summary>
		private double _histogramUnderflow;
		private double _histogramOverflow;

		#region Pixels Implementation

		public virtual unsafe int Width => _externalPixels != null ? _externalPixels.Width : m_io.GetPtw()->Width;

		public virtual unsafe int Height => _externalPixels != null ? _externalPixels.Height : m_io.GetPtw()->Height;

		/// <summary>16-bit grey rows without padding, unless external pixels are attached.</summary>
		public virtual int Stride => _externalPixels != null ? _externalPixels.Stride : Width * 2;

		/// <summary>
		/// 0xFFFF keeps all 16 bits of each native pixel.
		/// </summary>
		public virtual uint PixelMask => _externalPixels != null ? _externalPixels.PixelMask : 0xFFFF;

		/// <summary>
		/// Calculate reads through this pointer, so it must address Height rows, Stride bytes
		/// apart, of unsigned 16-bit values.
		/// </summary>
		public virtual unsafe IntPtr PixelData => _externalPixels != null ? _externalPixels.PixelData : m_io.GetPtw()->Pixels;

		#endregion Pixels Implementation

		#region Radiometric Implementation

		private unsafe IRRadiometric* Radiometric => m_io.GetRadiometric();

		public virtual OutputUnit OutputUnit
		{
			get => _externalRadiometric != null ? _externalRadiometric.OutputUnit : _outputUnit;
			set
			{
				if (_externalRadiometric != null)
					_externalRadiometric.OutputUnit = value;
				_outputUnit = value;
			}
		}

		/// <summary>
		/// The four native signal-range values are picked by index: 0 Min, 1 Max, 2 Overflow, 3
		/// Underflow.
		/// </summary>
		int IRadiometric.Min => _externalRadiometric != null ? _externalRadiometric.Min : SignalRange(0);

		int IRadiometric.Max => _externalRadiometric != null ? _externalRadiometric.Max : SignalRange(1);

		public virtual int Overflow => _externalRadiometric != null ? _externalRadiometric.Overflow : SignalRange(2);

		public virtual int Underflow => _externalRadiometric != null ? _externalRadiometric.Underflow : SignalRange(3);

		private unsafe int SignalRange(int which) => Radiometric->SignalRange(which);

		public virtual unsafe IRValue SignalToOutput(int signal)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.SignalToOutput(signal);
			// The native path always reports IRValueState.Ok, and _outputUnit is not passed to
			// SignalToTemperature.
			return new IRValue(Radiometric->SignalToTemperature(signal), IRValueState.Ok);
		}

		public virtual unsafe int OutputToSignal(IRValue value)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.OutputToSignal(value);
			return Radiometric->TemperatureToSignal(value.Value);
		}

		/// <summary>
		/// Signal min lands in values[0], so values needs max - min + 1 slots; min 100 and max 103
		/// write four entries, and max below min writes none.
		/// </summary>
		public virtual void SignalsToOutput(int min, int max, IRValue[] values)
		{
			for (int signal = min; signal <= max; signal++)
				values[signal - min] = SignalToOutput(signal);
		}

		public virtual double ExtrapOutputFromSignal(int signal)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.ExtrapOutputFromSignal(signal);
			// Without external radiometry there is no separate extrapolation; the ordinary
			// conversion result is returned.
			return SignalToOutput(signal).Value;
		}

		public virtual int ExtrapSignalFromOutput(double output)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.ExtrapSignalFromOutput(output);
			return OutputToSignal(new IRValue(output));
		}

		public virtual unsafe IRValue GetValue(Point point)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.GetValue(point);
			// SignalAt takes x then y in frame coordinates, and the point is not bounds-checked
			// here.
			return SignalToOutput(Radiometric->SignalAt(point.X, point.Y));
		}

		public virtual void GetValues(Point[] points, IRValue[] values)
		{
			if (_externalRadiometric != null)
			{
				_externalRadiometric.GetValues(points, values);
				return;
			}
			// values must be at least as long as points; entry i belongs to points[i].
			for (int i = 0; i < points.Length; i++)
				values[i] = GetValue(points[i]);
		}

		public virtual void GetValues(Rectangle rect, IRValue[] values)
		{
			if (_externalRadiometric != null)
			{
				_externalRadiometric.GetValues(rect, values);
				return;
			}
			GetValues(RectanglePoints(rect), values);
		}

		public virtual void GetValues(ScanLine[] scanLines, IRValue[] values)
		{
			if (_externalRadiometric != null)
			{
				_externalRadiometric.GetValues(scanLines, values);
				return;
			}
			GetValues(ScanLinePoints(scanLines), values);
		}

		public virtual StatisticsValues GetStatistics(Point[] points)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.GetStatistics(points);
			// Values are gathered into a new array the size of points, and StatisticsValues.Of
			// combines them with the points.
			var values = new IRValue[points.Length];
			GetValues(points, values);
			return StatisticsValues.Of(points, values);
		}

		public virtual StatisticsValues GetStatistics(Rectangle rect)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.GetStatistics(rect);
			return GetStatistics(RectanglePoints(rect));
		}

		public virtual StatisticsValues GetStatistics(ScanLine[] scanLines)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.GetStatistics(scanLines);
			return GetStatistics(ScanLinePoints(scanLines));
		}

		/// <summary>Statistics of the pixels of roi whose mask byte (mask origin at maskRoi) is set.</summary>
		public virtual unsafe StatisticsValues GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride)
		{
			if (_externalRadiometric != null)
				return _externalRadiometric.GetStatistics(roi, mask, maskRoi, maskStride);
			// The mask byte for pixel (x,y) sits at row y - maskRoi.Y and column x - maskRoi.X,
			// with rows maskStride bytes apart. For roi at (10,5), maskRoi at (8,4) and stride 32,
			// pixel (10,5) reads byte 1*32+2 = 34. Any nonzero byte selects the pixel, and the
			// mask must cover every pixel of roi.
			var points = new List<Point>();
			byte* bytes = (byte*)mask;
			for (int y = roi.Top; y < roi.Bottom; y++)
				for (int x = roi.Left; x < roi.Right; x++)
					if (bytes[(y - maskRoi.Y) * maskStride + (x - maskRoi.X)] != 0)
						points.Add(new Point(x, y));
			return GetStatistics(points.ToArray());
		}

		private static Point[] RectanglePoints(Rectangle rect)
		{
			// Points are in row-major order at index y * Width + x: a 3x2 rectangle at (5,7) gives
			// (5,7), (6,7), (7,7), (5,8) and so on. An empty rectangle gives an empty array.
			var points = new Point[rect.Width * rect.Height];
			for (int y = 0; y < rect.Height; y++)
				for (int x = 0; x < rect.Width; x++)
					points[y * rect.Width + x] = new Point(rect.X + x, rect.Y + y);
			return points;
		}

		private static Point[] ScanLinePoints(ScanLine[] scanLines)
		{
			var points = new List<Point>();
			// Each scan line adds Items consecutive points going right from Start along one row.
			foreach (ScanLine line in scanLines)
				for (int i = 0; i < line.Items; i++)
					points.Add(new Point(line.Start.X + i, line.Start.Y));
			return points.ToArray();
		}


		public virtual XElement AvailableUnits => _externalRadiometric != null ? _externalRadiometric.AvailableUnits : _unitsAvailable;

		void IRadiometric.Attach(IRadiometric rad)
		{
			IRadiometric_Attach(rad);
		}

		public virtual IRValue ConvertIRValue(OutputUnit inUnit, IRValue value, OutputUnit outUnit)
		{
			// The input State is kept; only the number is converted.
			return new IRValue(ConvertIRValue(inUnit, value.Value, outUnit), value.State);
		}

		public virtual unsafe double ConvertIRValue(OutputUnit inUnit, double value, OutputUnit outUnit)
		{
			// Equal units return the value unchanged without a native call.
			if (inUnit == outUnit)
				return value;
			return Radiometric->ConvertUnit((int)inUnit, value, (int)outUnit);
		}

		#endregion Radiometric Implementation

		#region RadiometricData Implementation

		/// <summary>
		/// These five parameters read and write the PTW structure directly and are not forwarded to
		/// external radiometry.
		/// </summary>
		public virtual unsafe double Distance
		{
			get => m_io.GetPtw()->Distance;
			set => m_io.GetPtw()->Distance = value;
		}

		public virtual unsafe double Emissivity
		{
			get => m_io.GetPtw()->Emissivity;
			set => m_io.GetPtw()->Emissivity = value;
		}

		public virtual unsafe double ReflectedTemperature
		{
			get => m_io.GetPtw()->ReflectedTemperature;
			set => m_io.GetPtw()->ReflectedTemperature = value;
		}

		public virtual unsafe double Transmission
		{
			get => m_io.GetPtw()->Transmission;
			set => m_io.GetPtw()->Transmission = value;
		}

		public virtual unsafe double AtmosphericTemperature
		{
			get => m_io.GetPtw()->AtmosphericTemperature;
			set => m_io.GetPtw()->AtmosphericTemperature = value;
		}

		#endregion RadiometricData Implementation

		#region Scale Implementation

		public virtual double Min => _scale.Min;

		public virtual double Max => _scale.Max;

		public virtual void Set(double min, double max)
		{
			_scale.Set(min, max);
		}

		public virtual void Set(ScaleType type)
		{
			_scale.Set(type);
		}

		/// <summary>
		/// Reports the scale's RangeMin and RangeMax, not its current Min and Max.
		/// </summary>
		public virtual void GetAutoAdjustMinMax(out double min, out double max)
		{
			min = _scale.RangeMin;
			max = _scale.RangeMax;
		}

		#endregion Scale Implementation

		#region Frame Implementation

		public virtual unsafe DateTime CreationTime => m_io.GetPtw()->CreationTime();

		/// <summary>Writes the frame as a radiometric JPEG, which the PTW reader encodes.</summary>
		private unsafe void IFrame_RadiometricSave(System.IO.Stream stream, Bitmap thumbnail)
		{
			m_io.GetPtw()->SaveRadiometricJpeg(stream, thumbnail);
		}

		public virtual XElement MetaData()
		{
			return m_frameMetaData;
		}

		public virtual IntPtr SoundAnnotationData
		{
			// Frames carry no sound annotation: the getter always returns IntPtr.Zero and the
			// setter ignores its value.
			get => IntPtr.Zero;
			set { }
		}

		#endregion Frame Implementation

		#region Histogram Implementation

		int IHistogram.Count
		{
			// Count is 0 until Resize has allocated bins.
			get => _histogram?.Length ?? 0;
			set => Count = value;
		}

		/// <summary>
		/// Sum of the bin counts only; Underflow and Overflow pixels are left out, so Frequency
		/// percentages are of in-range pixels.
		/// </summary>
		public virtual double SampleCount
		{
			get
			{
				double sum = 0;
				if (_histogram != null)
					foreach (int n in _histogram)
						sum += n;
				return sum;
			}
		}

		public virtual double ScaleMin { get => _histogramScaleMin; set => _histogramScaleMin = value; }

		public virtual double ScaleMax { get => _histogramScaleMax; set => _histogramScaleMax = value; }

		double IHistogram.Underflow => _histogramUnderflow;

		double IHistogram.Overflow => _histogramOverflow;

		/// <summary>
		/// The indexer returns a percentage, not the raw bin count.
		/// </summary>
		public virtual double this[int index] => Frequency(index);

		public virtual void SetScale(double min, double max)
		{
			_histogramScaleMin = min;
			_histogramScaleMax = max;
		}

		public virtual void Resize(int size)
		{
			// Resize replaces the bins with zeroed ones and discards their counts, but leaves
			// Underflow and Overflow as they were.
			_histogram = new int[size];
		}

		public virtual void Clear()
		{
			if (_histogram != null)
				Array.Clear(_histogram, 0, _histogram.Length);
			_histogramUnderflow = 0;
			_histogramOverflow = 0;
		}

		/// <summary>
		/// Counts the 16-bit signals of the frame's pixels into the bins spread evenly over
		/// ScaleMin..ScaleMax; signals outside go to Underflow and Overflow.
		/// </summary>
		public virtual unsafe void Calculate()
		{
			Clear();
			IntPtr data = PixelData;
			int bins = _histogram?.Length ?? 0;
			// Nothing is counted without pixel data, bins, or a scale with ScaleMax strictly above
			// ScaleMin. The negated comparison also rejects NaN, and the counters stay at zero
			// from Clear.
			if (data == IntPtr.Zero || bins == 0 || !(_histogramScaleMax > _histogramScaleMin))
				return;
			// With ScaleMin 1000, ScaleMax 2000 and 4 bins, width is 250. Signal 1600 goes to bin
			// 600/250 = 2, 999 goes to Underflow, and 2000 goes to Overflow. Math.Min keeps
			// rounding near ScaleMax from producing index bins.
			double width = (_histogramScaleMax - _histogramScaleMin) / bins;
			int height = Height, w = Width, stride = Stride;
			for (int y = 0; y < height; y++)
			{
				// The row offset is computed as a long so y * stride cannot overflow int; stride
				// may be wider than Width * 2 for external pixels.
				ushort* row = (ushort*)((byte*)data + (long)y * stride);
				for (int x = 0; x < w; x++)
				{
					double signal = row[x];
					if (signal < _histogramScaleMin)
						_histogramUnderflow++;
					else if (signal >= _histogramScaleMax)
						_histogramOverflow++;
					else
						_histogram[Math.Min(bins - 1, (int)((signal - _histogramScaleMin) / width))]++;
				}
			}
		}

		/// <summary>The share of the samples in a bin, in percent.</summary>
		public virtual double Frequency(int index)
		{
			// A bin of 25 out of 200 samples gives 12.5. When no samples are counted, 0 is
			// returned before any division or array access.
			double samples = SampleCount;
			return samples == 0 ? 0 : _histogram[index] * 100.0 / samples;
		}

		public IEnumerator GetEnumerator()
		{
			// Null bins enumerate as an empty array, and the sample sum is truncated to int.
			return new HistogramEnumerator(_histogram ?? new int[0], (int)SampleCount);
		}

		#endregion Histogram Implementation
	}
}
