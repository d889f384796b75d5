/*
 * A polygon measurement that stores its vertices in unrotated image coordinates. It fills them
 * into scan lines and computes statistics and pixel counts from its radiometric source. Update
 * reads the vertices, fills _statistics and _numPixels, and clears the dirty flag. Changing the
 * vertices sets the flag again, and the statistic getters go through UpdateIfNeeded first. Points
 * and the hot and cold spot positions are converted into rotated, mirrored and zoomed view
 * coordinates on the way out. AreaM2 turns the pixel count into a physical area using the field of
 * view and the object distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Measurements
{
	public class Polygon : Measurement, IPolygon, IMeasurement, IMinMaxAvgProperties, IAreaCalculationScalar
	{
		/// <summary>
		/// Vertices held in unrotated coordinates. Points and the base class's rotation code
		/// convert to and from the view.
		/// </summary>
		private List<System.Drawing.Point> _points;

		private ScanLineResolver _scanLineResolver;

		/// <summary>
		/// Pixel count cached by Update as the sum of Items over all scan lines.
		/// </summary>
		private int _numPixels;

		public IRValue Min
		{
			get
			{
				UpdateIfNeeded();
				return _statistics.Min;
			}
		}

		public IRValue Max
		{
			get
			{
				UpdateIfNeeded();
				return _statistics.Max;
			}
		}

		public IRValue Average
		{
			get
			{
				UpdateIfNeeded();
				return _statistics.Avg;
			}
		}

		public IRValue StdDev
		{
			get
			{
				UpdateIfNeeded();
				return _statistics.StdDev;
			}
		}

		public IRValue Sum
		{
			get
			{
				UpdateIfNeeded();
				return _statistics.Sum;
			}
		}

		public int NumPixels
		{
			get
			{
				UpdateIfNeeded();
				return _numPixels;
			}
		}

		/// <summary>
		/// The getter returns a new list of rotated positions, so editing it does not change the
		/// polygon.
		/// </summary>
		public List<System.Drawing.Point> Points
		{
			get
			{
				return new List<System.Drawing.Point>(GetRotateVerticesPosition(_points));
			}
			set
			{
				_points.Clear();
				// A null list or one with fewer than three points leaves the polygon with no
				// vertices. Three or more are mapped back to unrotated coordinates.
				if (value != null && value.Count >= 3)
				{
					List<System.Drawing.Point> originVerticesPositionFromRotated = GetOriginVerticesPositionFromRotated(value);
					_points.AddRange(originVerticesPositionFromRotated);
				}
				_isdirty = true;
			}
		}

		/// <summary>
		/// Runs a full Update on every read, even when nothing changed. It returns new ScanLine
		/// objects that carry Start and Items from the resolver's lines.
		/// </summary>
		public List<ScanLine> ScanLines
		{
			get
			{
				Update();
				List<ScanLine> list = new List<ScanLine>(_scanLineResolver.ScanLines.Count());
				list.AddRange(_scanLineResolver.ScanLines.Select((ScanLine line) => new ScanLine
				{
					Items = line.Items,
					Start = line.Start
				}));
				return list;
			}
		}

		/// <summary>
		/// The stored cold spot goes through rotation, then mirror, then zoom. Changing this order
		/// would place the marker wrongly once both rotation and mirroring are active.
		/// </summary>
		public System.Drawing.Point Coldspot
		{
			get
			{
				UpdateIfNeeded();
				System.Drawing.Point rotatePosition = GetRotatePosition(_statistics.ColdSpot);
				rotatePosition = GetMirrorPosition(rotatePosition, _flipType);
				return GetZoomPosition(rotatePosition);
			}
		}

		public System.Drawing.Point Hotspot
		{
			get
			{
				UpdateIfNeeded();
				System.Drawing.Point rotatePosition = GetRotatePosition(_statistics.HotSpot);
				rotatePosition = GetMirrorPosition(rotatePosition, _flipType);
				return GetZoomPosition(rotatePosition);
			}
		}

		public float AreaDistance
		{
			get;
			set;
		}

		public float ObjectDistance
		{
			get;
			set;
		}

		public short AreaX
		{
			get;
			set;
		}

		public short AreaY
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}

		public short ValiedRadius
		{
			get;
			set;
		}

		public bool IsAreaEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// Estimates the covered area as pixel size squared times pixel count, in the square of the
		/// distance's unit. The setter ignores its value.
		/// </summary>
		public float AreaM2
		{
			get
			{
				double distance = 0.0;
				// A RadiometricData override supplies the distance. Otherwise the source must be
				// an IFrame that also implements IRadiometricData.
				if (base.RadiometricData != null)
				{
					distance = base.RadiometricData.Distance;
				}
				else
				{
					IFrame frame = _radiometric as IFrame;
					distance = (frame as IRadiometricData).Distance;
				}
				// Fov holds tenths of a degree. When it is still unset, the getter fills it from
				// the frame's Fov times 10 and keeps it.
				if (Fov < 0.1f)
				{
					Fov = (float)((_radiometric as IFrame) as IFov).Fov * 10f;
				}
				// The longer image side is used, so the field of view is spread across the larger
				// pixel count.
				int longerSide = (_radiometric as IFrame).Width;
				int height = (_radiometric as IFrame).Height;
				if (height > longerSide)
				{
					longerSide = height;
				}
				// Worked example: Fov 240 means 24°, and tan(12°) ≈ 0.2126. With distance 2 and
				// 640 pixels, pixelSize ≈ 2 × 0.2126 × 2 / 640 ≈ 0.00133. For 1000 pixels the area
				// is about 0.00177.
				double pixelSize = 2.0 * Math.Tan(((double)Fov / 10.0 / 2.0) * Math.PI / 180.0) * distance / (double)longerSide;
				return (float)(pixelSize * pixelSize * (double)CalculateNumberOfPixels());
			}
			set
			{
			}
		}

		public float Fov
		{
			get;
			set;
		}

		public bool IsHotSpotEnabled
		{
			get;
			set;
		}

		public bool IsHotSpotMarkerVisible
		{
			get;
			set;
		}

		public bool IsColdSpotEnabled
		{
			get;
			set;
		}

		public bool IsColdSpotMarkerVisible
		{
			get;
			set;
		}

		public bool IsAverageEnabled
		{
			get;
			set;
		}

		/// <summary>
		/// This constructor and the next leave the radiometric source null, so one must be assigned
		/// before any statistic or value is read.
		/// </summary>
		public Polygon(RotateFlipType? rotationType, MirrorMode flipType, System.Drawing.Rectangle imageRect)
			: base(rotationType, flipType, imageRect)
		{
			_points = new List<System.Drawing.Point>();
			_radiometric = null;
			_name = "";
			_statistics = new StatisticsValues();
			_scanLineResolver = new ScanLineResolver();
			_isdirty = true;
		}

		public Polygon(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, System.Drawing.Rectangle imageRect)
			: base(guid, rotationType, flipType, imageRect)
		{
			_points = new List<System.Drawing.Point>();
			_radiometric = null;
			_name = "";
			_statistics = new StatisticsValues();
			_scanLineResolver = new ScanLineResolver();
			_isdirty = true;
		}

		public Polygon(string name, List<System.Drawing.Point> points, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, System.Drawing.Rectangle imageRect)
			: base(rotationType, flipType, imageRect)
		{
			_points = new List<System.Drawing.Point>(points);
			_statistics = new StatisticsValues();
			_scanLineResolver = new ScanLineResolver();
			_radiometric = radiometric;
			_name = name;
			_isdirty = true;
		}

		public Polygon(string name, Guid guid, List<System.Drawing.Point> points, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, System.Drawing.Rectangle imageRect)
			: base(guid, rotationType, flipType, imageRect)
		{
			_points = new List<System.Drawing.Point>(points);
			_statistics = new StatisticsValues();
			_scanLineResolver = new ScanLineResolver();
			_radiometric = radiometric;
			_name = name;
			_isdirty = true;
		}

		/// <summary>
		/// The statistics overload that takes RadiometricData is used whenever an override is set.
		/// Otherwise the source's own parameters apply.
		/// </summary>
		public override void Update()
		{
			ScanLine[] scanLines = _scanLineResolver.ResolveScanLines(_points);
			_statistics = ((base.RadiometricData != null) ? _radiometric.GetStatistics(scanLines, base.RadiometricData) : _radiometric.GetStatistics(scanLines));
			_numPixels = 0;
			for (int i = 0; i < scanLines.Length; i++)
			{
				_numPixels += scanLines[i].Items;
			}
			_isdirty = false;
		}

		/// <summary>
		/// Resolves the scan lines again instead of using _numPixels, so the count always matches
		/// the current vertices without touching the cached statistics.
		/// </summary>
		private int CalculateNumberOfPixels()
		{
			int count = 0;
			ScanLine[] scanLines = _scanLineResolver.ResolveScanLines(_points);
			for (int i = 0; i < scanLines.Length; i++)
			{
				count += scanLines[i].Items;
			}
			return count;
		}

		/// <summary>
		/// Allocates one IRValue per covered pixel and lets the source fill them in scan-line
		/// order, between PreProcess and PostProcess.
		/// </summary>
		public override IRValue[] GetValues()
		{
			int count = CalculateNumberOfPixels();
			IRValue[] values = new IRValue[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = new IRValue();
			}
			PreProcess();
			ScanLine[] scanLines = _scanLineResolver.ResolveScanLines(_points);
			_radiometric.GetValues(scanLines, values);
			PostProcess();
			return values;
		}

		protected override List<System.Drawing.Point> GetVerticesPosition()
		{
			return _points;
		}

		/// <summary>
		/// Only updates existing vertices in place and requires exactly as many points as the
		/// polygon has, otherwise it throws. It marks the statistics stale.
		/// </summary>
		protected override void SetVerticesPosition(List<System.Drawing.Point> pt)
		{
			if (pt.Count != _points.Count)
			{
				throw new InvalidOperationException("Valvobex.Cronos.Measurements.Line.SetVerticesPosition");
			}
			for (int i = 0; i < _points.Count; i++)
			{
				_points[i] = pt[i];
			}
			_isdirty = true;
		}
	}
}
