/*
 * Models a polyline measurement over an infrared image. Inputs are converted with
 * GetOriginMirrorPosition and then GetOriginRotatePosition before being stored in _points. Outputs
 * are turned back with GetRotatePosition and then GetMirrorPosition, so callers and the stored
 * data use different coordinate frames. Each consecutive vertex pair owns a LineConstruction that
 * rasterizes its pixels, and Update gathers those pixels and asks _radiometric for statistics. The
 * getters read those statistics after UpdateIfNeeded, while the Start, End and Points setters mark
 * _isdirty.
 */
using Valvobex.GALVEFEN.IR.Formats;
using Valvobex.GALVEFEN.IR.Formats.Measurement;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.SegmentationTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
	/// <summary>
	/// Summary description for Line.
	/// </summary>
	[DefaultMember("Item")]
	public class Line : Measurement, ILine
	{
		// Methods
		public Line(string name, Guid guid, Point start, Point end, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
		{
			this._isHotSpotEnabled = true;
			this._isHotSpotMarkerVisible = true;
			this._isColdSpotEnabled = true;
			this._isColdSpotMarkerVisible = true;
			this._isAverageEnabled = true;
			// If any step throws, the finally block disposes the base before the exception
			// propagates.
			bool constructed = false;
			try
			{
				this._points = new List<Point>();
				this._lineConstructions = new List<LineConstruction>();
				this._valuesList = new List<IRValue>();
				this._radiometric = null;
				this._name = "";
				this._statistics = new StatisticsValues();
				this.Line_CursorIndex = -1;
				this._isdirty = true;
				// Start and end are converted to stored coordinates, mirror first and rotation
				// second, before the first segment is appended; radiometric and name are assigned
				// afterwards.
				Point origin = this.GetOriginMirrorPosition(start, this._flipType);
				this.AppendLine(this.GetOriginRotatePosition(origin), this.GetOriginRotatePosition(this.GetOriginMirrorPosition(end, this._flipType)));
				this._radiometric = radiometric;
				this._name = name;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		public Line(Guid guid, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(guid, rotationType, flipType, imageRect)
		{
			this._isHotSpotEnabled = true;
			this._isHotSpotMarkerVisible = true;
			this._isColdSpotEnabled = true;
			this._isColdSpotMarkerVisible = true;
			this._isAverageEnabled = true;
			bool constructed = false;
			try
			{
				this._points = new List<Point>();
				this._lineConstructions = new List<LineConstruction>();
				this._valuesList = new List<IRValue>();
				this._radiometric = null;
				this._name = "";
				this._statistics = new StatisticsValues();
				this.Line_CursorIndex = -1;
				Point pt = new Point(0, 0);
				Point end = new Point(0, 0);
				// With no endpoints given, a degenerate segment from the converted origin to
				// itself is appended, so _points holds two equal entries and Start and End can be
				// read.
				Point point3 = this.GetOriginMirrorPosition(pt, this._flipType);
				pt = this.GetOriginRotatePosition(point3);
				point3 = this.GetOriginMirrorPosition(end, this._flipType);
				end = this.GetOriginRotatePosition(point3);
				this.AppendLine(pt, end);
				this._isdirty = true;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Same steps as the first constructor, with no Guid passed to the base.
		/// </summary>
		public Line(string name, Point start, Point end, IRadiometric radiometric, RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(rotationType, flipType, imageRect)
		{
			this._isHotSpotEnabled = true;
			this._isHotSpotMarkerVisible = true;
			this._isColdSpotEnabled = true;
			this._isColdSpotMarkerVisible = true;
			this._isAverageEnabled = true;
			bool constructed = false;
			try
			{
				this._points = new List<Point>();
				this._lineConstructions = new List<LineConstruction>();
				this._valuesList = new List<IRValue>();
				this._radiometric = null;
				this._name = "";
				this._statistics = new StatisticsValues();
				this.Line_CursorIndex = -1;
				this._isdirty = true;
				Point origin = this.GetOriginMirrorPosition(start, this._flipType);
				this.AppendLine(this.GetOriginRotatePosition(origin), this.GetOriginRotatePosition(this.GetOriginMirrorPosition(end, this._flipType)));
				this._radiometric = radiometric;
				this._name = name;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		public Line(RotateFlipType? rotationType, MirrorMode flipType, Rectangle imageRect) : base(rotationType, flipType, imageRect)
		{
			this._isHotSpotEnabled = true;
			this._isHotSpotMarkerVisible = true;
			this._isColdSpotEnabled = true;
			this._isColdSpotMarkerVisible = true;
			this._isAverageEnabled = true;
			bool constructed = false;
			try
			{
				this._points = new List<Point>();
				this._lineConstructions = new List<LineConstruction>();
				this._valuesList = new List<IRValue>();
				this._radiometric = null;
				this._name = "";
				this._statistics = new StatisticsValues();
				this.Line_CursorIndex = -1;
				Point pt = new Point(0, 0);
				Point end = new Point(0, 0);
				Point point3 = this.GetOriginMirrorPosition(pt, this._flipType);
				pt = this.GetOriginRotatePosition(point3);
				point3 = this.GetOriginMirrorPosition(end, this._flipType);
				end = this.GetOriginRotatePosition(point3);
				this.AppendLine(pt, end);
				this._isdirty = true;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Adds start only if that point is absent everywhere in _points, so a chain shares each
		/// joint vertex. Appending (A,B) then (B,C) gives points A,B,C and two segments, keeping
		/// one more point than there are segments.
		/// </summary>
		public virtual void AppendLine(Point start, Point end)
		{
			if (!this._points.Contains(start))
			{
				this._points.Add(start);
			}
			this._points.Add(end);
			this._lineConstructions.Add(new LineConstruction(start, end));
		}

		public virtual Point Start
		{
			get
			{
				// Converts the first stored vertex back with rotation first and mirror second, the
				// reverse of the setter's order.
				return this.GetMirrorPosition(this.GetRotatePosition(this._points[0]), this._flipType);
			}
			set
			{
				// Only the vertex changes; the first segment is rebuilt from it on the next Update
				// or GetValues.
				this._points[0] = this.GetOriginRotatePosition(this.GetOriginMirrorPosition(value, this._flipType));
				this._isdirty = true;
			}
		}

		public virtual Point End
		{
			get
			{
				// The last vertex, converted back the same way as Start.
				return this.GetMirrorPosition(this.GetRotatePosition(this._points[this._points.Count - 1]), this._flipType);
			}
			set
			{
				this._points[this._points.Count - 1] = this.GetOriginRotatePosition(this.GetOriginMirrorPosition(value, this._flipType));
				this._isdirty = true;
			}
		}

		public virtual List<Point> Points
		{
			get
			{
				// Returns a new list, so edits by the caller do not affect _points.
				return new List<Point>(this.GetRotateVerticesPosition(this._points));
			}
			set
			{
				// Old vertices and segments are discarded first, so null or fewer than two points
				// leaves the line with no vertices and no segments.
				this._points.Clear();
				this._lineConstructions.Clear();
				if (((value != null) && (value.Count >= 2)))
				{
					// Incoming points are converted back to stored coordinates before segments are
					// built.
					value = this.GetOriginVerticesPositionFromRotated(value);
					int index = 1;
					if ((1 < value.Count))
					{
						do
						{
							if ((index > 0))
							{
								// Each consecutive pair becomes one segment: four points yield
								// three AppendLine calls and three segments.
								this.AppendLine(value[(index - 1)], value[index]);
							}
							index++;
						}
						while ((index < value.Count));
					}
				}
				this._isdirty = true;
			}
		}

		public virtual IRValue Min
		{
			get
			{
				// Statistic getters bring the cache up to date before reading it.
				this.UpdateIfNeeded();
				return this._statistics.Min;
			}
		}

		public virtual IRValue Max
		{
			get
			{
				this.UpdateIfNeeded();
				return this._statistics.Max;
			}
		}

		public virtual IRValue Average
		{
			get
			{
				this.UpdateIfNeeded();
				return this._statistics.Avg;
			}
		}

		public virtual IRValue StdDev
		{
			get
			{
				this.UpdateIfNeeded();
				return this._statistics.StdDev;
			}
		}

		public virtual IRValue Sum
		{
			get
			{
				this.UpdateIfNeeded();
				return this._statistics.Sum;
			}
		}

		public virtual Point Coldspot
		{
			get
			{
				this.UpdateIfNeeded();
				// Spot positions come from the statistics in stored coordinates and are converted
				// back like the vertices.
				return this.GetMirrorPosition(this.GetRotatePosition(this._statistics.ColdSpot), this._flipType);
			}
		}

		public virtual Point Hotspot
		{
			get
			{
				this.UpdateIfNeeded();
				return this.GetMirrorPosition(this.GetRotatePosition(this._statistics.HotSpot), this._flipType);
			}
		}

		public virtual int Line_CursorIndex
		{
			get
			{
				return this.m_nCursorIndex;
			}
			set
			{
				this.m_nCursorIndex = value;
			}
		}

		public override void Update()
		{
			try
			{
				List<Point> all = new List<Point>();
				// Segment i is rebuilt from vertices i and i+1, which relies on _points holding
				// one more entry than _lineConstructions.
				for (int i = 0; (i < this._lineConstructions.Count); i++)
				{
					int index = i + 1;
					this._lineConstructions[i].Update(this._points[i], this._points[index]);
					// Joint pixels appear twice in the list, once as the end of one segment and
					// once as the start of the next.
					all.AddRange(this._lineConstructions[i].Points);
				}
				// With no pixels, the previous statistics are kept.
				if ((all.Count > 0))
				{
					this._statistics = this._radiometric.GetStatistics(all.ToArray(), this._radiometricData);
				}
				// Reached only without an exception; if anything above throws, such as a null
				// _radiometric, the exception is swallowed and _isdirty stays set.
				this._isdirty = false;
			}
			catch (Exception)
			{
			}
		}

		public override IRValue[] GetValues()
		{
			try
			{
				// The list is reused across calls, so the returned array reflects only this call.
				this._valuesList.Clear();
				for (int i = 0; (i < this._lineConstructions.Count); i++)
				{
					int index = i + 1;
					// Uses the stored image coordinates, as Update does.
					this._lineConstructions[i].Update(this._points[i], this._points[index]);
					for (int j = 0; (j < this._lineConstructions[i].Points.Length); j++)
					{
						// One value per rasterized pixel, in segment order; joint pixels are read
						// twice.
						this._valuesList.Add(this._radiometric.GetValue(this._lineConstructions[i].Points[j]));
					}
				}
				// Statistics are refreshed afterwards; on an exception the array holds the values
				// gathered before it.
				this.Update();
			}
			catch (Exception)
			{
			}
			return this._valuesList.ToArray();
		}

		public virtual bool IsHotSpotEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._isHotSpotEnabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._isHotSpotEnabled = value;
			}
		}

		public virtual bool IsHotSpotMarkerVisible
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._isHotSpotMarkerVisible;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._isHotSpotMarkerVisible = value;
			}
		}

		public virtual bool IsColdSpotEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._isColdSpotEnabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._isColdSpotEnabled = value;
			}
		}

		public virtual bool IsColdSpotMarkerVisible
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._isColdSpotMarkerVisible;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._isColdSpotMarkerVisible = value;
			}
		}

		public virtual bool IsAverageEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._isAverageEnabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._isAverageEnabled = value;
			}
		}

		/// <summary>
		/// This property and the area, validity, field-of-view and distance properties below return
		/// fixed values and ignore assignments.
		/// </summary>
		public virtual bool IsAreaEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
			}
		}

		public virtual float AreaDistance
		{
			get
			{
				return 0f;
			}
			set
			{
			}
		}

		public virtual short AreaX
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public virtual short AreaY
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public virtual bool Valid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
			}
		}

		public virtual short ValiedRadius
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public virtual float AreaM2
		{
			get
			{
				return 0f;
			}
			set
			{
			}
		}

		public virtual float Fov
		{
			get
			{
				return 0f;
			}
			set
			{
			}
		}

		public virtual float ObjectDistance
		{
			get
			{
				return 0f;
			}
			set
			{
			}
		}



		// Fields
		private List<Point> _points;
		/// <summary>
		/// One LineConstruction per consecutive pair of _points.
		/// </summary>
		private List<LineConstruction> _lineConstructions;
		/// <summary>
		/// Buffer filled by GetValues.
		/// </summary>
		private List<IRValue> _valuesList;
		private int m_nCursorIndex;
		private bool _isHotSpotEnabled;
		private bool _isHotSpotMarkerVisible;
		private bool _isColdSpotEnabled;
		private bool _isColdSpotMarkerVisible;
		private bool _isAverageEnabled;
	}
}
