/*
 * Holds five lists of shape measurements (spots, areas, lines, ellipses and polygons) together
 * with one shared image rectangle, rotation and mirror state. Each Add overload builds a shape
 * from the current rotation, mirror and rectangle. It then gives the shape the lowest free
 * identifier in that shape's own list and appends it. Overloads without a name first derive a
 * unique one from a two-letter prefix and that identifier. Setting Rotate or Flip pushes the new
 * value, the other stored value and the rectangle to every existing shape before storing it, so
 * ImageRect must be set before shapes are added or transformed. Update, UpdateRadiometry and
 * RemoveShape each walk the lists one kind after another.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Measurements
{
	public class Measurements : IMeasurements
	{
		private List<ISpot> _spots;

		private List<IArea> _areas;

		private List<ILine> _lines;

		private List<IEllipse> _ellipses;

		private List<IPolygon> _polygons;

		/// <summary>
		/// Set only through ImageRect and read when shapes are built or transformed. Assigning it
		/// does not touch shapes that already exist.
		/// </summary>
		private System.Drawing.Rectangle _imageRect;

		/// <summary>
		/// A null value means no rotation. The constructor leaves it null, so new shapes start
		/// unrotated.
		/// </summary>
		private RotateFlipType? _rotateType;

		private MirrorMode _flipType;

		public List<ISpot> Spots => _spots;

		public List<IArea> Areas => _areas;

		public List<IPolygon> Polygons => _polygons;

		public List<ILine> Lines => _lines;

		public List<IEllipse> Ellipses => _ellipses;

		/// <summary>
		/// There is no getter. A new rectangle reaches existing shapes only through a later
		/// assignment to Rotate or Flip.
		/// </summary>
		public System.Drawing.Rectangle ImageRect
		{
			set
			{
				_imageRect = value;
			}
		}

		/// <summary>
		/// Every shape gets the new rotation with the current Flip before the field changes.
		/// Assigning the same value again still re-applies it to all shapes.
		/// </summary>
		public RotateFlipType? Rotate
		{
			get
			{
				return _rotateType;
			}
			set
			{
				for (int i = 0; i < _spots.Count; i++)
				{
					_spots[i].SetRotateFlip(_imageRect, value, Flip);
				}
				for (int j = 0; j < _areas.Count; j++)
				{
					_areas[j].SetRotateFlip(_imageRect, value, Flip);
				}
				for (int k = 0; k < _polygons.Count; k++)
				{
					_polygons[k].SetRotateFlip(_imageRect, value, Flip);
				}
				for (int l = 0; l < _lines.Count; l++)
				{
					_lines[l].SetRotateFlip(_imageRect, value, Flip);
				}
				for (int m = 0; m < _ellipses.Count; m++)
				{
					_ellipses[m].SetRotateFlip(_imageRect, value, Flip);
				}
				_rotateType = value;
			}
		}

		/// <summary>
		/// This mirrors Rotate: shapes get the new mirror mode with the current rotation, then the
		/// field is stored.
		/// </summary>
		public MirrorMode Flip
		{
			get
			{
				return _flipType;
			}
			set
			{
				for (int i = 0; i < _spots.Count; i++)
				{
					_spots[i].SetRotateFlip(_imageRect, Rotate, value);
				}
				for (int j = 0; j < _areas.Count; j++)
				{
					_areas[j].SetRotateFlip(_imageRect, Rotate, value);
				}
				for (int k = 0; k < _polygons.Count; k++)
				{
					_polygons[k].SetRotateFlip(_imageRect, Rotate, value);
				}
				for (int l = 0; l < _lines.Count; l++)
				{
					_lines[l].SetRotateFlip(_imageRect, Rotate, value);
				}
				for (int m = 0; m < _ellipses.Count; m++)
				{
					_ellipses[m].SetRotateFlip(_imageRect, Rotate, value);
				}
				_flipType = value;
			}
		}

		/// <summary>
		/// The lists start empty and the mirror mode is None, so the first identifier handed out
		/// per kind is 1.
		/// </summary>
		public Measurements()
		{
			_spots = new List<ISpot>();
			_areas = new List<IArea>();
			_lines = new List<ILine>();
			_ellipses = new List<IEllipse>();
			_polygons = new List<IPolygon>();
			_flipType = MirrorMode.None;
		}

		/// <summary>
		/// Refreshes each shape in turn: spots, areas, lines, ellipses, then polygons.
		/// </summary>
		public void Update()
		{
			foreach (ISpot spot in _spots)
			{
				spot.Update();
			}
			foreach (IArea area in _areas)
			{
				area.Update();
			}
			foreach (ILine line in _lines)
			{
				line.Update();
			}
			foreach (IEllipse ellipse in _ellipses)
			{
				ellipse.Update();
			}
			foreach (IPolygon polygon in _polygons)
			{
				polygon.Update();
			}
		}

		/// <summary>
		/// Looks in spots, lines, areas, polygons and then ellipses, and removes only the first
		/// shape whose Guid matches. An unknown id leaves every list unchanged.
		/// </summary>
		public void RemoveShape(Guid id)
		{
			for (int i = 0; i < _spots.Count; i++)
			{
				if (Spots[i].UniqueIdentifier == id)
				{
					Spots.Remove(Spots[i]);
					return;
				}
			}
			for (int j = 0; j < _lines.Count; j++)
			{
				if (Lines[j].UniqueIdentifier == id)
				{
					Lines.Remove(Lines[j]);
					return;
				}
			}
			for (int k = 0; k < _areas.Count; k++)
			{
				if (Areas[k].UniqueIdentifier == id)
				{
					Areas.Remove(Areas[k]);
					return;
				}
			}
			for (int l = 0; l < _polygons.Count; l++)
			{
				if (Polygons[l].UniqueIdentifier == id)
				{
					Polygons.Remove(Polygons[l]);
					return;
				}
			}
			for (int m = 0; m < _ellipses.Count; m++)
			{
				if (Ellipses[m].UniqueIdentifier == id)
				{
					Ellipses.Remove(Ellipses[m]);
					break;
				}
			}
		}

		/// <summary>
		/// The cast requires every shape to derive from Measurement. Otherwise the cast gives null
		/// and the assignment throws.
		/// </summary>
		private void SetId(Measurement measurement, int id)
		{
			measurement.Identifier = id;
		}

		/// <summary>
		/// The identifier must be set before SetNextName, because naming starts from it. The shape
		/// is added last, so its own name is not checked against itself.
		/// </summary>
		public void AddPolygon()
		{
			IPolygon polygon = new Polygon(_rotateType, _flipType, _imageRect);
			int nextPolygonId = GetNextPolygonId(_polygons);
			SetId(polygon as Measurement, nextPolygonId);
			SetNextName("Px", _polygons, polygon);
			_polygons.Add(polygon);
		}

		public void AddPolygon(Guid guid)
		{
			IPolygon polygon = new Polygon(guid, _rotateType, _flipType, _imageRect);
			int nextPolygonId = GetNextPolygonId(_polygons);
			SetId(polygon as Measurement, nextPolygonId);
			SetNextName("Px", _polygons, polygon);
			_polygons.Add(polygon);
		}

		/// <summary>
		/// Named overloads skip SetNextName and keep the given name as it is, even if another
		/// polygon already uses it.
		/// </summary>
		public void AddPolygon(string name, List<System.Drawing.Point> points, IRadiometric radiometric)
		{
			IPolygon polygon = new Polygon(name, points, radiometric, _rotateType, _flipType, _imageRect);
			int nextPolygonId = GetNextPolygonId(_polygons);
			SetId(polygon as Measurement, nextPolygonId);
			_polygons.Add(polygon);
		}

		public void AddPolygon(string name, Guid guid, List<System.Drawing.Point> points, IRadiometric radiometric)
		{
			IPolygon polygon = new Polygon(name, guid, points, radiometric, _rotateType, _flipType, _imageRect);
			int nextPolygonId = GetNextPolygonId(_polygons);
			SetId(polygon as Measurement, nextPolygonId);
			_polygons.Add(polygon);
		}

		/// <summary>
		/// Areas follow the same steps as polygons, with the name prefix "Bx".
		/// </summary>
		public void AddArea()
		{
			IArea area = new Area(_rotateType, _flipType, _imageRect);
			int nextAreaId = GetNextAreaId(_areas);
			SetId(area as Measurement, nextAreaId);
			SetNextName("Bx", _areas, area);
			_areas.Add(area);
		}

		public void AddArea(Guid guid)
		{
			IArea area = new Area(guid, _rotateType, _flipType, _imageRect);
			int nextAreaId = GetNextAreaId(_areas);
			SetId(area as Measurement, nextAreaId);
			SetNextName("Bx", _areas, area);
			_areas.Add(area);
		}

		public void AddArea(string name, System.Drawing.Rectangle rectangle, IRadiometric radiometric)
		{
			IArea area = new Area(name, rectangle, radiometric, _rotateType, _flipType, _imageRect);
			int nextAreaId = GetNextAreaId(_areas);
			SetId(area as Measurement, nextAreaId);
			_areas.Add(area);
		}

		public void AddArea(string name, Guid guid, System.Drawing.Rectangle rectangle, IRadiometric radiometric)
		{
			IArea area = new Area(name, guid, rectangle, radiometric, _rotateType, _flipType, _imageRect);
			int nextAreaId = GetNextAreaId(_areas);
			SetId(area as Measurement, nextAreaId);
			_areas.Add(area);
		}

		/// <summary>
		/// Ellipses use the prefix "El" and the same steps.
		/// </summary>
		public void AddEllipse()
		{
			IEllipse ellipse = new Ellipse(_rotateType, _flipType, _imageRect);
			int nextEllipseId = GetNextEllipseId(_ellipses);
			SetId(ellipse as Measurement, nextEllipseId);
			SetNextName("El", _ellipses, ellipse);
			_ellipses.Add(ellipse);
		}

		public void AddEllipse(Guid guid)
		{
			IEllipse ellipse = new Ellipse(guid, _rotateType, _flipType, _imageRect);
			int nextEllipseId = GetNextEllipseId(_ellipses);
			SetId(ellipse as Measurement, nextEllipseId);
			SetNextName("El", _ellipses, ellipse);
			_ellipses.Add(ellipse);
		}

		public void AddEllipse(string name, System.Drawing.Rectangle rectangle, IRadiometric radiometric)
		{
			IEllipse ellipse = new Ellipse(name, rectangle, radiometric, _rotateType, _flipType, _imageRect);
			int nextEllipseId = GetNextEllipseId(_ellipses);
			SetId(ellipse as Measurement, nextEllipseId);
			_ellipses.Add(ellipse);
		}

		public void AddEllipse(string name, Guid guid, System.Drawing.Rectangle rectangle, IRadiometric radiometric)
		{
			IEllipse ellipse = new Ellipse(name, guid, rectangle, radiometric, _rotateType, _flipType, _imageRect);
			int nextEllipseId = GetNextEllipseId(_ellipses);
			SetId(ellipse as Measurement, nextEllipseId);
			_ellipses.Add(ellipse);
		}

		/// <summary>
		/// Lines use the prefix "Li" and the same steps.
		/// </summary>
		public void AddLine()
		{
			ILine line = new Line(_rotateType, _flipType, _imageRect);
			int nextLineId = GetNextLineId(_lines);
			SetId(line as Measurement, nextLineId);
			SetNextName("Li", _lines, line);
			_lines.Add(line);
		}

		public void AddLine(Guid guid)
		{
			ILine line = new Line(guid, _rotateType, _flipType, _imageRect);
			int nextLineId = GetNextLineId(_lines);
			SetId(line as Measurement, nextLineId);
			SetNextName("Li", _lines, line);
			_lines.Add(line);
		}

		public void AddLine(string name, System.Drawing.Point start, System.Drawing.Point end, IRadiometric radiometric)
		{
			ILine line = new Line(name, start, end, radiometric, _rotateType, _flipType, _imageRect);
			int nextLineId = GetNextLineId(_lines);
			SetId(line as Measurement, nextLineId);
			_lines.Add(line);
		}

		public void AddLine(string name, Guid guid, System.Drawing.Point start, System.Drawing.Point end, IRadiometric radiometric)
		{
			ILine line = new Line(name, guid, start, end, radiometric, _rotateType, _flipType, _imageRect);
			int nextLineId = GetNextLineId(_lines);
			SetId(line as Measurement, nextLineId);
			_lines.Add(line);
		}

		/// <summary>
		/// Spots use the prefix "Sp" and the same steps.
		/// </summary>
		public void AddSpot()
		{
			ISpot spot = new Spot(_rotateType, _flipType, _imageRect);
			int nextSpotId = GetNextSpotId(_spots);
			SetId(spot as Measurement, nextSpotId);
			SetNextName("Sp", _spots, spot);
			_spots.Add(spot);
		}

		public void AddSpot(Guid guid)
		{
			ISpot spot = new Spot(guid, _rotateType, _flipType, _imageRect);
			int nextSpotId = GetNextSpotId(_spots);
			SetId(spot as Measurement, nextSpotId);
			SetNextName("Sp", _spots, spot);
			_spots.Add(spot);
		}

		public void AddSpot(string name, System.Drawing.Point position, IRadiometric radiometric)
		{
			ISpot spot = new Spot(name, position, radiometric, _rotateType, _flipType, _imageRect);
			int nextSpotId = GetNextSpotId(_spots);
			SetId(spot as Measurement, nextSpotId);
			_spots.Add(spot);
		}

		public void AddSpot(string name, Guid guid, System.Drawing.Point position, IRadiometric radiometric)
		{
			ISpot spot = new Spot(name, guid, position, radiometric, _rotateType, _flipType, _imageRect);
			int nextSpotId = GetNextSpotId(_spots);
			SetId(spot as Measurement, nextSpotId);
			_spots.Add(spot);
		}

		/// <summary>
		/// The same radiometric object is assigned to every shape of every kind, replacing each
		/// shape's previous source.
		/// </summary>
		public void UpdateRadiometry(IRadiometric radiometric)
		{
			foreach (ISpot spot in _spots)
			{
				spot.Radiometric = radiometric;
			}
			foreach (IArea area in _areas)
			{
				area.Radiometric = radiometric;
			}
			foreach (IPolygon polygon in _polygons)
			{
				polygon.Radiometric = radiometric;
			}
			foreach (ILine line in _lines)
			{
				line.Radiometric = radiometric;
			}
			foreach (IEllipse ellipse in _ellipses)
			{
				ellipse.Radiometric = radiometric;
			}
		}

		/// <summary>
		/// Returns all shapes and the stored state to no rotation and no mirror.
		/// </summary>
		public void ResetRotation()
		{
			// The old rotation is captured here because Rotate = null below clears the field the
			// size check needs.
			RotateFlipType? rotateType = _rotateType;
			// Flip is cleared first so shapes get the still-current rotation with no mirror. Then
			// Rotate = null is pushed with MirrorMode.None.
			Flip = MirrorMode.None;
			Rotate = null;
			// After a quarter turn recorded as Rotate90 or Rotate270, the stored rectangle
			// holds the rotated size. Width and height are swapped back, after the shapes were
			// reset with the rotated rectangle.
			if (rotateType.HasValue)
			{
				RotateFlipType valueOrDefault = rotateType.GetValueOrDefault();
				if (valueOrDefault == RotateFlipType.Rotate90 || valueOrDefault == RotateFlipType.Rotate270)
				{
					// The rectangle is rebuilt at the origin with its sides swapped. For example,
					// 480 wide by 640 high becomes 640 wide by 480 high.
					_imageRect = new System.Drawing.Rectangle(0, 0, _imageRect.Height, _imageRect.Width);
				}
			}
		}

		/// <summary>
		/// Tries prefix plus number, starting at the shape's identifier and counting up until no
		/// shape in the list has that name. For example, identifier 2 with "Sp2" taken gives "Sp3".
		/// The comparison is case-sensitive.
		/// </summary>
		protected void SetNextName<T>(string prefix, List<T> measurements, T measurement)
		{
			int number = (measurement as Measurement).Identifier;
			string name;
			while (true)
			{
				name = prefix + number;
				if (!measurements.Exists((T x) => (x as Measurement).Name.Equals(name)))
				{
					break;
				}
				number++;
			}
			(measurement as Measurement).Name = name;
		}

		/// <summary>
		/// Sorts a copy by Identifier and returns one past the last identifier before the first
		/// gap, or one past the highest. For example, [1,2,4] gives 3, [2,3] gives 1, [] gives 1,
		/// and duplicates [1,1,3] give 2.
		/// </summary>
		protected int GetNextAreaId(List<IArea> areas)
		{
			List<IArea> sorted = new List<IArea>(areas);
			sorted.Sort(delegate(IArea x, IArea y)
			{
				Measurement first = x as Measurement;
				Measurement second = y as Measurement;
				return first.Identifier.CompareTo(second.Identifier);
			});
			int lastId = 0;
			foreach (Measurement item in sorted)
			{
				// A step of exactly 1, or of 0 for duplicates, is not a gap. Only a jump of 2 or
				// more means lastId + 1 is free.
				if (item.Identifier - lastId > 1)
				{
					return lastId + 1;
				}
				lastId = item.Identifier;
			}
			return lastId + 1;
		}

		/// <summary>
		/// Same lowest-gap search as GetNextAreaId, for polygons.
		/// </summary>
		protected int GetNextPolygonId(List<IPolygon> polygons)
		{
			List<IPolygon> sorted = new List<IPolygon>(polygons);
			sorted.Sort(delegate(IPolygon x, IPolygon y)
			{
				Measurement first = x as Measurement;
				Measurement second = y as Measurement;
				return first.Identifier.CompareTo(second.Identifier);
			});
			int lastId = 0;
			foreach (Measurement item in sorted)
			{
				if (item.Identifier - lastId > 1)
				{
					return lastId + 1;
				}
				lastId = item.Identifier;
			}
			return lastId + 1;
		}

		/// <summary>
		/// Same lowest-gap search as GetNextAreaId, for spots.
		/// </summary>
		protected int GetNextSpotId(List<ISpot> spots)
		{
			List<ISpot> sorted = new List<ISpot>(spots);
			sorted.Sort(delegate(ISpot x, ISpot y)
			{
				Measurement first = x as Measurement;
				Measurement second = y as Measurement;
				return first.Identifier.CompareTo(second.Identifier);
			});
			int lastId = 0;
			foreach (Measurement item in sorted)
			{
				if (item.Identifier - lastId > 1)
				{
					return lastId + 1;
				}
				lastId = item.Identifier;
			}
			return lastId + 1;
		}

		/// <summary>
		/// Same lowest-gap search as GetNextAreaId, for lines.
		/// </summary>
		protected int GetNextLineId(List<ILine> lines)
		{
			List<ILine> sorted = new List<ILine>(lines);
			sorted.Sort(delegate(ILine x, ILine y)
			{
				Measurement first = x as Measurement;
				Measurement second = y as Measurement;
				return first.Identifier.CompareTo(second.Identifier);
			});
			int lastId = 0;
			foreach (Measurement item in sorted)
			{
				if (item.Identifier - lastId > 1)
				{
					return lastId + 1;
				}
				lastId = item.Identifier;
			}
			return lastId + 1;
		}

		/// <summary>
		/// Same lowest-gap search as GetNextAreaId, for ellipses.
		/// </summary>
		protected int GetNextEllipseId(List<IEllipse> ellipses)
		{
			List<IEllipse> sorted = new List<IEllipse>(ellipses);
			sorted.Sort(delegate(IEllipse x, IEllipse y)
			{
				Measurement first = x as Measurement;
				Measurement second = y as Measurement;
				return first.Identifier.CompareTo(second.Identifier);
			});
			int lastId = 0;
			foreach (Measurement item in sorted)
			{
				if (item.Identifier - lastId > 1)
				{
					return lastId + 1;
				}
				lastId = item.Identifier;
			}
			return lastId + 1;
		}
	}
}
