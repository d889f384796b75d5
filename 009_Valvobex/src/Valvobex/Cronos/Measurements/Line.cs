/*
 * Represents a measurement polyline over a thermal image. It keeps the vertices in original image
 * coordinates and converts them to and from the rotated, mirrored and zoomed view on reads and
 * writes. Each consecutive vertex pair has a LineConstruction that rasterises the segment into
 * pixels. Update and GetValues rebuild those pixel runs from the current vertices, then pass the
 * pixels to the radiometric source for statistics or per-pixel values. The Start and End setters
 * and SetVerticesPosition set _isdirty, and the statistic and spot getters call UpdateIfNeeded
 * before reading the cached values.
 */
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using System;
using System.Collections.Generic;
using System.Drawing;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Measurements
{
	public class Line : Measurement, ILine, IMinMaxAvgProperties, IAreaCalculationScalar
	{
		/// <summary>
		/// Vertices in original image coordinates; AppendLine chains segments so that segment i
		/// runs from entry i to entry i+1, which Update and GetValues index by.
		/// </summary>
		List<Point> _points;									// points of current line
		/// <summary>
		/// One rasteriser per segment, in the same order as the vertex pairs; their pixel runs are
		/// recomputed from _points before sampling.
		/// </summary>
		List<LineConstruction> _lineConstructions;

		#region Constructor
		public Line(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) :
			base(rotationType, flipType, imageRect)
		{
			_points = new List<Point>();
			_lineConstructions = new List<LineConstruction>();

			_radiometric = null;
			_name = "";
			_statistics = new StatisticsValues();
			CursorIndex = -1;

			// A zero-length line at the view origin, mapped back into original image coordinates
			// by undoing zoom first, then mirror, then rotation, the reverse of the order the
			// Start getter applies them.
			Point start = new Point(0, 0); 
			Point end = new Point(0, 0);

			start = GetFromZoomToOriginalPosition(start);
			start = GetOriginRotatePosition(GetOriginMirrorPosition(start, _flipType));

			end = GetFromZoomToOriginalPosition(end);
			end = GetOriginRotatePosition(GetOriginMirrorPosition(end, _flipType));

			// Equal start and end still give two stored vertices, because the start is added when
			// the list is empty and the end is always added.
			AppendLine(start, end);

			_isdirty = true;
		}

		public Line(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) :
			base(guid, rotationType, flipType, imageRect)
		{
			_points = new List<Point>();
			_lineConstructions = new List<LineConstruction>();

			_radiometric = null;
			_name = "";
			_statistics = new StatisticsValues();
			CursorIndex = -1;

			Point start = new Point(0, 0);
			Point end = new Point(0, 0);

			start = GetFromZoomToOriginalPosition(start);
			start = GetOriginRotatePosition(GetOriginMirrorPosition(start, _flipType));

			end = GetFromZoomToOriginalPosition(end);
			end = GetOriginRotatePosition(GetOriginMirrorPosition(end, _flipType));

			AppendLine(start, end);

			_isdirty = true;
		}

		public Line(string name, Point start, Point end, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) :
			base(rotationType, flipType, imageRect)
		{
			_points = new List<Point>();

			_lineConstructions = new List<LineConstruction>();

			_statistics = new StatisticsValues();
			
			CursorIndex = -1;

			_radiometric = radiometric;
			_name = name;

			// Start and end arrive in view coordinates and are converted the same way before being
			// stored.
			start = GetFromZoomToOriginalPosition(start);
			start = GetOriginRotatePosition(GetOriginMirrorPosition(start, _flipType));
			
			end = GetFromZoomToOriginalPosition(end);
			end = GetOriginRotatePosition(GetOriginMirrorPosition(end, _flipType));
			
			AppendLine(start, end);

			_isdirty = true;
		}

		public Line(string name, Guid guid, Point start, Point end, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) :
			base(guid, rotationType, flipType, imageRect)
		{
			_points = new List<Point>();
			
			_lineConstructions = new List<LineConstruction>();

			_statistics = new StatisticsValues();
			
			CursorIndex = -1;

			_radiometric = radiometric;
			_name = name;

			start = GetFromZoomToOriginalPosition(start);
			start = GetOriginRotatePosition(GetOriginMirrorPosition(start, _flipType));

			end = GetFromZoomToOriginalPosition(end);
			end = GetOriginRotatePosition(GetOriginMirrorPosition(end, _flipType));

			AppendLine(start, end);

			_isdirty = true;
		}

		#endregion

		/// <summary>
		/// Adds a segment while sharing vertices: after AppendLine(a, b), a call to AppendLine(b,
		/// c) skips b because it is already present, so the stored vertices are a, b, c. Every call
		/// adds a LineConstruction, and the end is always appended.
		/// </summary>
		public void AppendLine(Point start, Point end)
		{
			if (!_points.Contains(start))
			{
				_points.Add(start);
			}
			_points.Add(end);

			_lineConstructions.Add(new LineConstruction(start, end));
		}

		#region ILine Members

		public Point Start
		{
			get
			{
				// Forward mapping for display: rotate, then mirror, then zoom.
				Point po = GetMirrorPosition(GetRotatePosition(_points[0]), _flipType);
				return GetZoomPosition(po);
			}

			set
			{
				// Only the stored vertex changes; the pixel run of its segment is rebuilt on the
				// next Update or GetValues.
				Point pt = GetFromZoomToOriginalPosition(value);
				_points[0] = GetOriginRotatePosition(GetOriginMirrorPosition(pt, _flipType));
				_isdirty = true;
			}
		}

		public Point End
		{
			get
			{
				// The last stored vertex is the end of the final segment.
				Point po = GetMirrorPosition(GetRotatePosition(_points[_points.Count - 1]), _flipType);
				return GetZoomPosition(po);
			}

			set
			{
				Point pt = GetFromZoomToOriginalPosition(value);
				_points[_points.Count - 1] = GetOriginRotatePosition(GetOriginMirrorPosition(pt, _flipType));
				_isdirty = true;
			}
		}

		public List<Point> Points
		{
			get
			{
				List<Point> rotateVertices = GetRotateVerticesPosition(_points);

				return GetZoomedVerticesPosition(rotateVertices);
			}

			set
			{
				// Both lists are cleared first, so a null or single-point value leaves the line
				// with no vertices or segments.
				_points.Clear();
				_lineConstructions.Clear();

				if (value == null)
					return;
				if (value.Count < 2)
					return;

				_needToReadZoomInfo = true;

				List<Point> mirrorVertices = GetOriginVerticesPositionFromZoom(value);

				mirrorVertices = GetOriginVerticesPositionFromRotated(mirrorVertices);

				// Each consecutive pair becomes one segment: for a, b, c this appends (a, b) then
				// (b, c), and AppendLine drops the repeated b.
				for (int i = 1; i < mirrorVertices.Count; i++)
				{
					if (i > 0)
					{
						AppendLine(mirrorVertices[i - 1], mirrorVertices[i]);
					}
				}
			}
		}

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

		/// <summary>
		/// GetColdspot
		/// </summary>
		public Point Coldspot
		{
			get
			{
				UpdateIfNeeded();
				// Spot positions come back in original image coordinates and are mapped to the
				// view the same way as Start.
				Point po = GetRotatePosition(_statistics.ColdSpot);
				po = GetMirrorPosition(po, _flipType);
				return GetZoomPosition(po);
			}
		}

		/// <summary>
		/// GetHotspot
		/// </summary>
		public Point Hotspot
		{
			get
			{
				UpdateIfNeeded();
				Point po = GetRotatePosition(_statistics.HotSpot);
				po = GetMirrorPosition(po, _flipType);
				return GetZoomPosition(po);
			}
		}

		public int CursorIndex { get; set; }

		public float AreaDistance { get; set; }

		public float ObjectDistance { get; set; }

		public short AreaX { get; set; }

		public short AreaY { get; set; }

		public bool Valid { get; set; }

		public short ValiedRadius { get; set; }

		public bool IsAreaEnabled { get; set; }

		public float AreaM2
		{
			get
			{
				// Sums the polyline length scaled by the footprint one pixel covers at the object
				// distance.
				double distance = 0;
				if (this.RadiometricData != null)
				{
					distance = this.RadiometricData.Distance;
				}
				else
				{
					// Without explicit radiometric data, the distance is read from _radiometric
					// viewed as a frame.
					distance = (_radiometric as IFrame as IRadiometricData).Distance; // get Distance from IR image
				}
				// Fov is kept in tenths of a degree. A value below 0.1 counts as unset and is
				// filled from the frame, so this getter also writes Fov.
				if (this.Fov < 0.1)
				{
					this.Fov = (float)(_radiometric as IFrame as IFov).Fov * 10.0f;
				}
				// The larger image dimension is taken as the pixel span of the field of view.
				int widthHeight = (_radiometric as IFrame).Width;
				int max = (_radiometric as IFrame).Height;
				if (max > widthHeight)
				{
					widthHeight = max;
				}
				// Footprint = 2·tan(fov/2)·distance / pixels. For example, Fov 240 (24°), distance
				// 2 and 640 pixels give 2·tan(12°)·2/640 ≈ 0.00133 per pixel.
				double one_pixel_size = (2.0 * Math.Tan(((double)this.Fov / 10.0) / 2.0 * Math.PI / 180.0) * distance) / widthHeight;
				float area = 0.0f;

				// Segment lengths are taken between the view-coordinate vertices that Points
				// returns.
				List<Point> pointArray = this.Points;
				for (int i = 0; i < pointArray.Count - 1; i++)
				{
					// Each segment adds its Euclidean pixel length times the footprint; a segment
					// from (0,0) to (3,4) adds 5 · 0.00133 ≈ 0.0067.
					area += (float)(one_pixel_size * Math.Sqrt(Math.Pow(pointArray[i + 1].X-pointArray[i].X,2) + Math.Pow(pointArray[i + 1].Y-pointArray[i].Y,2)));
				}
				return area;
			}
			// Assignments are ignored; the value is always derived.
			set
			{
			}
		}

		public float Fov { get; set; }

		public bool IsHotSpotEnabled { get; set; }

		public bool IsHotSpotMarkerVisible { get; set; }

		public bool IsColdSpotEnabled { get; set; }

		public bool IsColdSpotMarkerVisible { get; set; }

		public bool IsAverageEnabled { get; set; }

		#endregion

		#region Measurement Members

		/// <summary>
		/// Rebuilds the pixel run of every segment from the current vertices and asks the
		/// radiometric source for statistics over all of them; a vertex shared by two segments
		/// appears in both runs.
		/// </summary>
		public override void Update()
		{
			try
			{
				List<Point> arr = new List<Point>();
				int i = 0;
				foreach (LineConstruction lc in _lineConstructions)
				{
					lc.Update(_points[i], _points[i + 1]);
					arr.AddRange(lc.Points);
					i++;
				}

				// With no segments, the previous statistics are kept.
				if (arr.Count > 0)
				{
					// If RadiometricData is not null, use this instead of looking it up in the ThermalImageFile.
					_statistics = (this.RadiometricData == null) ? _radiometric.GetStatistics(arr.ToArray()) : _radiometric.GetStatistics(arr.ToArray(), this.RadiometricData);
				}

				// An exception skips this assignment, so _isdirty stays set.
				_isdirty = false;
			}
			catch
			{
			}
		}

		public override IRValue[] GetValues()
		{
			List<Point> arr = new List<Point>();
			int i = 0;
			int k = 0;
			// Each segment's run is rebuilt from the current vertices, as in Update, and contributes
			// in full, so a vertex shared by two segments is sampled twice.
			foreach (LineConstruction lc in _lineConstructions)
			{
				lc.Update(_points[k], _points[k + 1]);
				k++;
				i += lc.Points.Length;
				arr.AddRange(lc.Points);
			}

			// With no segments there are no samples, and null is returned instead of an empty
			// array.
			if (i != 0)
			{
				// One IRValue is preallocated per sampled pixel, in the same order as arr, and
				// handed to the radiometric source.
				IRValue[] vals = new IRValue[i];
				for (int j = 0; j < i; j++)
				{
					vals[j] = new IRValue();
				}

				PreProcess();

				_radiometric.GetValues(arr.ToArray(), vals);

				PostProcess();

				return vals;
			}

			return null;
		}

		/// <summary>
		/// Returns the internal list itself, so base-class code sees the stored vertices directly
		/// and can change them.
		/// </summary>
		protected override List<Point> GetVerticesPosition()
		{
			return _points;
		}

		/// <summary>
		/// Replaces vertices one for one; a different count throws because segments are tied to
		/// vertex positions. Pixel runs are not rebuilt here; they are rebuilt on the next Update
		/// or GetValues.
		/// </summary>
		protected override void SetVerticesPosition(List<Point> pt)
		{
			if (pt.Count != _points.Count)
				throw new InvalidOperationException("Valvobex.Cronos.Measurements.Line.SetVerticesPosition");

			for (int i = 0; i < _points.Count; i++)
			{
				_points[i] = pt[i];
			}

			_isdirty = true;
		}

		#endregion

	}
}
