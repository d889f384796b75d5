using System;
using System.Collections.Generic;
using Valvobex.Cronos.IR.Formats;
using System.Drawing;

using Valvobex.Cronos.Common;


using Valvobex.Cronos.IR;
using Spot = Valvobex.Cronos.Measurements.Spot;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;


namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
  /// <summary>
  /// The class implementing the IMeasurement interface.
  /// </summary>
  public sealed class Measurements : IMeasurements, IDisposable
  { 
    /// <summary>
    /// The spots defined
    /// </summary>
    private List<ISpot>     _spots;
    /// <summary>
    /// The areas defined
    /// </summary>
    private List<IArea>     _areas;
    /// <summary>
    /// The lines defined
    /// </summary>
    private List<ILine>     _lines;
    /// <summary>
    /// The ellipses defined
    /// </summary>
    private List<IEllipse>  _ellipses;
    /// <summary>
    /// The polygons defined
    /// </summary>
    private List<IPolygon>  _polygons;
    /// <summary>
    /// The rotation type
    /// </summary>
    private RotateFlipType? _rotateType; // Nullable type
    /// <summary>
    /// The orginal image rectangle dimensions
    /// </summary>
    private Rectangle       _imageRect;
    /// <summary>
    /// The flip type
    /// </summary>
    private MirrorMode      _flipType;
    /// <summary>
    /// The current PTW reference
    /// </summary>
    private PTWio m_io;

    /// <summary>
    /// Initializes a new instance of the <see cref="Measurements"/> class.
    /// </summary>
    public Measurements()
    {
      Init();
    }

    private static Measurements _instance = null; 
    /// <summary>
    /// Shapes are updated kind by kind in a fixed order: spots, areas, lines, ellipses, polygons.
    /// </summary>
    public void Update()
    {
      // Encapsulated call for Measurment Updtae
      for (int i = 0; i < _spots.Count; i++)
        _spots[i].Update();

      for (int i = 0; i < _areas.Count; i++)
        _areas[i].Update();

      for (int i = 0; i < _lines.Count; i++)
        _lines[i].Update();

      for (int i = 0; i < _ellipses.Count; i++)
        _ellipses[i].Update();
      
      for (int i=0; i < _polygons.Count; i++)
        _polygons[i].Update();
    }
    #region IMeasurements Members

    #region AddArea
    /// <summary>
    /// Add a IArea
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="guid">The GUID.</param>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddArea(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
    {
      // A null or empty name is replaced by the next free "Ar" name. Any other name is kept even
      // if another area already uses it.
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Ar", _areas);
      // Each shape takes the current rotation, flip and image rectangle when it is built.
      // ImageRect must therefore be set before shapes are added, or they get an empty rectangle.
      Area measurement = new Area(name, guid, rectangle, radiometric, _rotateType, _flipType, _imageRect);
      // Shapes take the io reference current at the time they are added. Changing IO later does
      // not reach shapes already in the list.
      measurement.Io = m_io;
      _areas.Add(measurement);
    }

    /// <summary>
    /// Add  an IArea
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddArea(string name, Rectangle rectangle, IRadiometric radiometric)
    {
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Ar", _areas);
      Area measurement = new Area(name, rectangle, radiometric, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      _areas.Add(measurement);
    }

    /// <summary>
    /// Add an IArea, the unique identify is passed
    /// </summary>
    /// <param name="guid">The GUID.</param>
    public void AddArea(Guid guid)
    {        
      // Shapes built without a name are named after construction, so the default name is chosen
      // against the list as it stands before this shape is added.
      Area measurement = new Area(guid, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name= FindNextDefaultName("Ar",_areas);
      _areas.Add(measurement);
    }

    /// <summary>
    /// Adds an area
    /// </summary>
    public void AddArea()
    {
      Area measurement = new Area(_rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("Ar", _areas);
      _areas.Add(measurement);
    }
    #endregion
    #region AddLine
    /// <summary>
    /// Adds the line.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="guid">The GUID.</param>
    /// <param name="start">The start.</param>
    /// <param name="end">The end.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddLine(string name, Guid guid, Point start, Point end, IRadiometric radiometric)
    {
      // Lines use the "Li" prefix and keep their own numbering, separate from the other kinds.
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Li", _lines);
      Line measurement = new Line(name, guid,start,end, radiometric, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      _lines.Add(measurement);
    }

    /// <summary>
    /// Adds the line.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="start">The start.</param>
    /// <param name="end">The end.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddLine(string name, Point start, Point end, IRadiometric radiometric)
    {
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Li", _lines);
      Line measurement = new Line(name, start, end, radiometric, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      _lines.Add(measurement);
    }

    /// <summary>
    /// Adds the line with GUID
    /// </summary>
    /// <param name="guid">The GUID.</param>
    public void AddLine(Guid guid)
    {
      Line measurement = new Line(guid, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("Li", _lines);
      _lines.Add(measurement);
    }

    /// <summary>
    /// Adds the line.
    /// </summary>
    public void AddLine()
    {
      Line measurement = new Line(_rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("Li", _lines);
      _lines.Add(measurement);
    }
    #endregion

    #region AddEllipse
    /// <summary>
    /// Adds the ellipse.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="guid">The GUID.</param>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddEllipse(string name, Guid guid, Rectangle rectangle, IRadiometric radiometric)
    {
      // Ellipses use the "El" prefix and keep their own numbering.
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("El", _ellipses);
      Ellipse measurement = new Ellipse(name, guid, rectangle, radiometric, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      _ellipses.Add(measurement);
    }

    /// <summary>
    /// Adds the ellipse.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddEllipse(string name, Rectangle rectangle, IRadiometric radiometric)
    {
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("El", _ellipses);
      Ellipse measurement = new Ellipse(name, rectangle, radiometric, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      _ellipses.Add(measurement);
    }

    /// <summary>
    /// Adds the ellipse.
    /// </summary>
    /// <param name="guid">The GUID.</param>
    public void AddEllipse(Guid guid)
    {
      Ellipse measurement = new Ellipse(guid, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("El", _ellipses);
      _ellipses.Add(measurement);
    }

    /// <summary>
    /// Adds the ellipse.
    /// </summary>
    public void AddEllipse()
    {
      Ellipse measurement = new Ellipse(_rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("El", _ellipses);
      _ellipses.Add(measurement);
    }
    #endregion
    #region AddSpot
    /// <summary>
    /// Adds the spot.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="guid">The GUID.</param>
    /// <param name="position">The position.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddSpot(string name, Guid guid, Point position, IRadiometric radiometric)
    {
      // Spots use the "Sp" prefix and keep their own numbering.
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Sp", _spots);
      Spot measurement = new Spot(name, guid, position, radiometric, _rotateType, _flipType, _imageRect);
      _spots.Add(measurement);
    }

    /// <summary>
    /// Adds the spot.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="position">The position.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddSpot(string name, Point position, IRadiometric radiometric)
    {
      if (string.IsNullOrEmpty(name))
        name = FindNextDefaultName("Sp", _spots);
      Spot measurement = new Spot(name, position, radiometric, _rotateType, _flipType, _imageRect);
      _spots.Add(measurement);
    }

    /// <summary>
    /// Adds the spot.
    /// </summary>
    /// <param name="guid">The GUID.</param>
    public void AddSpot(Guid guid)
    {
      Spot measurement = new Spot(guid, _rotateType, _flipType, _imageRect);
      measurement.Name = FindNextDefaultName("Sp", _spots);
      _spots.Add(measurement);
    }

    /// <summary>
    /// Adds the spot.
    /// </summary>
    public void AddSpot()
    {
      Spot measurement = new Spot(_rotateType, _flipType, _imageRect);
      measurement.Name = FindNextDefaultName("Sp", _spots);
      _spots.Add(measurement);
    }
    #endregion

   #region AddPolygon
    /// <summary>
    /// Adds the polygon.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="guid">The GUID.</param>
    /// <param name="points">The points.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddPolygon(string name, Guid guid, List<Point> points, IRadiometric radiometric)
    {
    }

    /// <summary>
    /// Adds the polygon.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="points">The points.</param>
    /// <param name="radiometric">The radiometric.</param>
    public void AddPolygon(string name, List<Point> points, IRadiometric radiometric)
    {

    }

    /// <summary>
    /// Adds the polygon.
    /// </summary>
    /// <param name="guid">The GUID.</param>
    public void AddPolygon(Guid guid)
    {
      // Polygons use the "Px" prefix and keep their own numbering.
      Polygon measurement = new Polygon(guid, _rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("Px", _polygons);
      _polygons.Add(measurement);
    }

    /// <summary>
    /// Adds the polygon.
    /// </summary>
    public void AddPolygon()
    {
      Polygon measurement = new Polygon(_rotateType, _flipType, _imageRect);
      measurement.Io = m_io;
      measurement.Name = FindNextDefaultName("Px", _polygons);
      _polygons.Add(measurement);
    }
   #endregion

    /// <summary>
    /// Init the current class instance
    /// </summary>
    public void Init()
    {
      // Init replaces every list, so any shapes held before are dropped. The rotation and the
      // image rectangle are left as they were; only the flip is reset.
      _spots    = new List<ISpot>();
      _areas    = new List<IArea>();
      _lines    = new List<ILine>();
      _ellipses = new List<IEllipse>();
      _polygons = new List<IPolygon>(); 
      _flipType = MirrorMode.None;
    }

    /// <summary>
    /// Updates the radiometry.
    /// </summary>
    /// <param name="radiometric">The radiometric.</param>
    public void UpdateRadiometry(IRadiometric radiometric)
    {
      // Encapsulated call for Measurment UpdateRadiometry
      for (int i = 0; i < _spots.Count; i++)
        _spots[i].Radiometric = radiometric;

      // Every shape of every kind is given the same radiometric argument, so one object serves all
      // of them after this call.
      for (int i = 0; i < _areas.Count; i++)
        _areas[i].Radiometric = radiometric;

      for (int i = 0; i < _lines.Count; i++)
        _lines[i].Radiometric = radiometric;

      for (int i = 0; i < _ellipses.Count; i++)
        _ellipses[i].Radiometric = radiometric;

      for (int i=0; i < _polygons.Count; i++)
        _polygons[i].Radiometric = radiometric;
    }

    /// <summary>
    /// Resets the rotation.
    /// </summary>
    public void ResetRotation()
    {
      // Flip is reset first, which pushes the stored rotation with no mirroring to every shape.
      // Rotate = null then pushes no rotation with the flip already cleared.
      Flip = MirrorMode.None;
      Rotate = null;
    }

    /// <summary>
    /// Instances the specified io.
    /// </summary>
    /// <param name="io">The io.</param>
    public static Measurements Instance(PTWio io)
    {
      // One shared instance serves all callers. Each call swaps in the given io, which only shapes
      // added afterwards pick up.
      if (_instance == null)
      {
        _instance = new Measurements();
        _instance.Init();
      }
      _instance.IO = io;
      return _instance;
    }

    #region Measurement lists

    /// <summary>
    /// Returns the spots
    /// </summary>
    public List<ISpot> Spots
    {
      // The live list is returned, so a caller's changes go straight into this collection without
      // the naming or the rotation settings.
      get { return _spots; }
    }
    /// <summary>
    /// Returns the areas
    /// </summary>
    public List<IArea> Areas
    {
      get { return _areas; }
    }
    /// <summary>
    /// Returns the lines
    /// </summary>
    public List<ILine> Lines
    {
      get { return _lines; }
    }
    /// <summary>
    /// Returns the ellipses
    /// </summary>
    public List<IEllipse> Ellipses
    {
      get { return _ellipses; }
    }
    /// <summary>
    /// Returns the polygons
    /// </summary>
    public List<IPolygon> Polygons
    {
      get { return _polygons; }
    }
   
    #endregion

    #region IRotateFlip Members

    /// <summary>
    /// Sets the rotate.
    /// </summary>
    public RotateFlipType? Rotate
    {
      // Shapes get the new rotation together with the current flip. The field is stored only after
      // all shapes are updated, so they never see a stale pairing from this object.
      set
      {
        for (int i = 0; i < _spots.Count; i++)
          _spots[i].SetRotateFlip(_imageRect, value, _flipType);

        for (int i = 0; i < _areas.Count; i++)
          _areas[i].SetRotateFlip(_imageRect, value, _flipType);

        for (int i = 0; i < _lines.Count; i++)
          _lines[i].SetRotateFlip(_imageRect, value, _flipType);

        for (int i = 0; i < _ellipses.Count; i++)
          _ellipses[i].SetRotateFlip(_imageRect, value, _flipType);

        for (int i = 0; i < _polygons.Count; i++)
          _polygons[i].SetRotateFlip(_imageRect, value, _flipType);

        _rotateType = value;
      }
      get 
      {
        return _rotateType;
      }
    }

    /// <summary>
    /// Sets the flip.
    /// </summary>
    public MirrorMode Flip
    {
      // Shapes get the new flip with the current rotation; the field is stored only after the
      // shapes are updated.
      set
      {
        for (int i = 0; i < _spots.Count; i++)
          _spots[i].SetRotateFlip(_imageRect, _rotateType, value);

        for (int i = 0; i < _areas.Count; i++)
          _areas[i].SetRotateFlip(_imageRect, _rotateType, value);

        for (int i = 0; i < _lines.Count; i++)
          _lines[i].SetRotateFlip(_imageRect, _rotateType, value);

        for (int i = 0; i < _ellipses.Count; i++)
          _ellipses[i].SetRotateFlip(_imageRect, _rotateType, value);

        for (int i = 0; i < _polygons.Count; i++)
          _polygons[i].SetRotateFlip(_imageRect, _rotateType, value);

        _flipType = value;
      }
      get 
      {
        return _flipType;
      }
    }

    /// <summary>
    /// Sets the image rect.
    /// </summary>
    public Rectangle ImageRect
    {
      // Only stored here; shapes already added keep the rectangle they were built with until the
      // next Rotate or Flip set passes the new one.
      set { _imageRect = value; }
    }

    #endregion

    /// <summary>
    /// Gets or sets the io.
    /// </summary>
    /// <value>The io.</value>
    public PTWio IO
    {
      set { m_io = value; }
    }

    /// <summary>
    /// Removes the shape.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public void RemoveShape(Guid shape)
    {
      // Kinds are searched in this order: areas, lines, spots, ellipses, polygons. Only the first
      // shape with a matching identifier is removed, and an unknown identifier changes nothing.
      for (uint i = 0; i < _areas.Count; i++)
      {
        if (_areas[(int)i].UniqueIdentifier == shape)
        {
          // The match is at index i and is the first equal item, so removing it by value removes
          // exactly this entry.
          _areas.Remove(_areas[(int)i]);
          return;
        }
      }
      for (uint i = 0; i < _lines.Count; i++)
      {
        if (_lines[(int)i].UniqueIdentifier == shape)
        {
          _lines.Remove(_lines[(int)i]);
          return;
        }
      }
      for (uint i = 0; i < _spots.Count; i++)
      {
        if (_spots[(int)i].UniqueIdentifier == shape)
        {
          _spots.Remove(_spots[(int)i]);
          return;
        }
      }
      for (uint i = 0; i < _ellipses.Count; i++)
      {
        if (_ellipses[(int)i].UniqueIdentifier == shape)
        {
          _ellipses.Remove(_ellipses[(int)i]);
          return;
        }
      }
      for (uint i = 0; i < _polygons.Count; i++)
      {
        if (_polygons[(int)i].UniqueIdentifier == shape)
        {
          _polygons.Remove(_polygons[(int)i]);
          return;
        }
      }
    }
    #endregion

    #region NameFinders
    /// <summary>
    /// Finds the next default name.
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    /// <param name="list">The list.</param>
    protected string FindNextDefaultName(string baseName, List<IPolygon> list)
    {
      // Default names are the prefix plus a number from 1, and the lowest free number wins. The
      // loop tries Count+1 candidates, and Count names cannot fill all of them, so one is always
      // free. Example: with Ar1 and Ar3 present, Count is 2; Ar1 is taken, so Ar2 is returned
      // before Ar3 is tried.
      int pad, numOfElements;
      ListExistPredicate hit;
      string strNum = "1";
      hit = new ListExistPredicate();
      numOfElements = list.Count;
      // An empty list needs no search; the first shape of a kind is always numbered 1.
      if (numOfElements == 0)
        return (baseName + strNum);
      else
      {
        pad = 0;
        do
        {
          // Names are compared by exact, case-sensitive string equality. A hand-set name such as
          // "ar2" therefore does not block "Ar2".
          hit.CompareName = baseName + string.Format("{0}", pad + 1);
          if (!list.Exists(hit.Exist))
            return hit.CompareName;
          pad++;
        } while (pad <= numOfElements);
      }
      return "";
    }

    /// <summary>
    /// Finds the next default name.
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    /// <param name="list">The list.</param>
    protected string FindNextDefaultName(string baseName, List<IEllipse> list)
    {
      // Same search as the polygon overload: the lowest free number after the prefix, trying
      // Count+1 candidates.
      int pad, numOfElements;
      ListExistPredicate hit;
      string strNum = "1";
      hit = new ListExistPredicate();
      numOfElements = list.Count;
      if (numOfElements == 0)
        return (baseName + strNum);
      else
      {
        pad = 0;
        do
        {
          hit.CompareName = baseName + string.Format("{0}", pad + 1);
          if (!list.Exists(hit.Exist))
            return hit.CompareName;
          pad++;
        } while (pad <= numOfElements);

      }
      return "";
    }

    /// <summary>
    /// Finds the next default name.
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    /// <param name="list">The list.</param>
    protected string FindNextDefaultName(string baseName, List<IArea> list)
    {
      // Same search as the polygon overload: the lowest free number after the prefix, trying
      // Count+1 candidates.
      int pad, numOfElements;
      ListExistPredicate hit;
      string strNum = "1";
      hit = new ListExistPredicate();
      numOfElements = list.Count;
      if (numOfElements == 0)
        return (baseName + strNum);
      else
      {
        pad = 0;
        do
        {
          hit.CompareName = baseName + string.Format("{0}", pad + 1);
          if (!list.Exists(hit.Exist))
            return hit.CompareName;
          pad++;
        } while (pad <= numOfElements);
      }
      return "";
    }

    /// <summary>
    /// Finds the next default name.
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    /// <param name="list">The list.</param>
    protected string FindNextDefaultName(string baseName, List<ISpot> list)
    {
      // Same search as the polygon overload: the lowest free number after the prefix, trying
      // Count+1 candidates.
      int pad, numOfElements;
      ListExistPredicate hit;
      string strNum = "1";
      hit = new ListExistPredicate();
      numOfElements = list.Count;
      if (numOfElements == 0)
        return (baseName + strNum);
      else
      {
        pad = 0;
        do
        {
          hit.CompareName = baseName + string.Format("{0}", pad + 1);
          if (!list.Exists(hit.Exist))
            return hit.CompareName;
          pad++;
        } while (pad <= numOfElements);
      }
      return "";
    }

    /// <summary>
    /// Finds the next default name.
    /// </summary>
    /// <param name="baseName">Name of the base.</param>
    /// <param name="list">The list.</param>
    protected string FindNextDefaultName(string baseName, List<ILine> list)
    {
      // Same search as the polygon overload: the lowest free number after the prefix, trying
      // Count+1 candidates.
      int pad, numOfElements;
      ListExistPredicate hit;
      string strNum = "1";
      hit = new ListExistPredicate();
      numOfElements = list.Count;
      if (numOfElements == 0)
        return (baseName + strNum);
      else
      {
        pad = 0;
        do
        {
          hit.CompareName = baseName + string.Format("{0}", pad + 1);
          if (!list.Exists(hit.Exist))
            return hit.CompareName;
          pad++;
        } while (pad <= numOfElements);
      }
      return "";
    }
    #endregion

    #region IDisposable Members

    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }

  /// <summary>
  /// Holds one name to compare, so List.Exists can test every shape kind against it; CompareName
  /// must be set before each search.
  /// </summary>
  internal class ListExistPredicate
  {
    protected String m_strName;

    protected MirrorMode _flipType;
    
    protected RotateFlipType _rotationType;

    public String CompareName
    {
      get { return m_strName; }
      set { m_strName = value; }
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(IEllipse measurement)
    {
      String strDataBase = m_strName;
      return ((measurement.Name == strDataBase));
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(IPolygon measurement)
    {
      String strDataBase = m_strName;
      return ((measurement.Name == strDataBase));
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(ISpot measurement)
    {
      String strDataBase = m_strName;
      return ((measurement.Name == strDataBase));
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(IArea measurement)
    {
      String strDataBase = m_strName;
      return ((measurement.Name == strDataBase));
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(ILine measurement)
    {
      String strDataBase = m_strName;
      return ((measurement.Name == strDataBase));
    }

    /// <summary>
    /// Exists the specified measurement.
    /// </summary>
    /// <param name="measurement">The measurement.</param>
    public bool Exist(IMeasurement measurement)
    {
      String strDataBase = m_strName;
      return (measurement.Name==strDataBase);
    }
  }

  public class RadiometricData : IRadiometricData
  {
    private double m_dEmissivity;
    private double m_dAtmosphericTemperature;
    private double m_dDistance;
    private double m_dExternalOpticsTemperature;
    private double m_dExternalOpticsTransmission;
    private double m_dReflectedTemperature;
    private double m_dRelativeHumidity;
    private double m_dTransmission;
    private double m_dReferenceTemperature;
    private bool m_bComputableTransmission;

    /// <summary>
    /// Initializes a new instance of the <see cref="RadiometricData"/> class.
    /// </summary>
    public RadiometricData()
    {
      // Defaults are emissivity 1.0, optics transmission 1.0 and relative humidity 1.0, with all
      // temperatures and the distance at 0.0.
      AtmosphericTemperature = 0.0;
      Distance = 0.0;
      // Transmission, ReferenceTemperature and IsComputableTransmission are not set here, so they
      // start at 0.0 and false.
      Emissivity = 1.0;
      ExternalOpticsTemperature = 0.0;
      ExternalOpticsTransmission = 1.0;
      ReflectedTemperature = 0.0;
      RelativeHumidity = 1.0;
    }

    #region IRadiometricData Members

    public virtual double AtmosphericTemperature
    {
      get { return m_dAtmosphericTemperature; }
      set { m_dAtmosphericTemperature = value; }
    }

    public virtual double Emissivity
    {
      get { return m_dEmissivity; }
      set { m_dEmissivity = value; }
    }

    public virtual double Distance
    {
      get { return m_dDistance; }
      set { m_dDistance = value; }
    }

    public virtual double ExternalOpticsTemperature
    {
      get { return m_dExternalOpticsTemperature; }
      set { m_dExternalOpticsTemperature = value; }
    }

    public virtual double ExternalOpticsTransmission
    {
      get { return m_dExternalOpticsTransmission; }
      set { m_dExternalOpticsTransmission = value; }
    }

    public virtual double ReflectedTemperature
    {
      get { return m_dReflectedTemperature; }
      set { m_dReflectedTemperature = value; }
    }

    public virtual double RelativeHumidity
    {
      get { return m_dRelativeHumidity; }
      set { m_dRelativeHumidity = value; }
    }

    public virtual double Transmission
    {
      get { return m_dTransmission; }
      set { m_dTransmission = value; }
    }

    public virtual double ReferenceTemperature
    {
      get { return m_dReferenceTemperature; }
      set { m_dReferenceTemperature = value; }
    }

    public virtual bool IsComputableTransmission
    {
      get { return m_bComputableTransmission; }
      set { m_bComputableTransmission = value; }
    }
    #endregion
  }
}
