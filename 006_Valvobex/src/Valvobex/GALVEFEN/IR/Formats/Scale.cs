using System;
using Valvobex.GALVEFEN.IR.Formats.Measurement;

using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.GALVEFEN.IR.Formats
{  
  /// <summary>
  /// Description of Scale.
  /// </summary>
  public class Scale : IScale, IDisposable
  {
    /// <summary>
    /// The min value of the scale.
    /// </summary>
    private double _scaleMin;
    /// <summary>
    /// The max value of the scale.
    /// </summary>
    private double _scaleMax;
    /// <summary>
    /// The min value of the range.
    /// </summary>
    private double _rangeMin;
    /// <summary>
    /// The max value of the range.
    /// </summary>
    private double _rangeMax;
    /// <summary>
    /// The type of scale.
    /// </summary>
    private ScaleType _scaleType;
    /// <summary>
    /// The type of color distribution.
    /// </summary>
    private ColorDistribution _ColorDistribution;

    /// <summary>
    /// Initializes a new instance of the <see cref="Scale"/> class.
    /// </summary>
    public Scale()
    {
      // Scale type
      _scaleType = ScaleType.Manual;
      // Scale Min
      _scaleMin = 0.0;
      // Scale Max
      _scaleMax = 0.0;
      // Range Min
      _rangeMin = 0.0;
      // Range Max
      _rangeMax = 0.0;
    }

    #region IScale Members

    /// <summary>
    /// Gets the minimum value of the scale.
    /// </summary>
    public virtual double Min
    {
      get { return _scaleMin; }
    }

    /// <summary>
    /// Gets the maximum value of the scale.
    /// </summary>
    public virtual double Max
    {
      get { return _scaleMax; }
    }

    /// <summary>
    /// Gets the type of the scale.
    /// </summary>
    public virtual ScaleType ScaleType
    {
      get { return _scaleType; }
    }

    /// <summary>
    /// Gets or sets the color distribution.
    /// </summary>
    public virtual  ColorDistribution ColorDistribution
    {
      get{
        // Not set by the constructor, so this starts at the enum's default value.
        return _ColorDistribution;
      }
      set{
        _ColorDistribution = value;
      }
    }

    /// <summary>
    /// Sets the specified type.
    /// </summary>
    /// <param name="type">The type.</param>
    public virtual void Set(ScaleType type)
    {
      // This only records the type; it does not change Min or Max.
      _scaleType = type;
    }

    /// <summary>
    /// Sets the specified min.
    /// </summary>
    /// <param name="min">The min.</param>
    /// <param name="max">The max.</param>
    public virtual void Set(double min, double max)
    {
      // Stored as given, with no ordering check, so a min above the max is kept as passed.
      _scaleMin = min;
      _scaleMax = max;
    }
    #endregion

    #region Range Settings

    /// <summary>
    /// Sets the range minimum max.
    /// </summary>
    /// <param name="dMin">The d min.</param>
    /// <param name="dMax">The d max.</param>
    public virtual void SetRangeMinMax(Double dMin, Double dMax)
    {
      // The range is kept apart from the scale bounds; setting one never changes the other.
      _rangeMin = dMin;
      _rangeMax = dMax;
    }

    /// <summary>
    /// Gets the range minimum.
    /// </summary>
    public virtual Double RangeMin
    {
      get { return _rangeMin; }
    }

    /// <summary>
    /// Gets the range maximum.
    /// </summary>
    public virtual Double RangeMax
    {
      get { return _rangeMax; }
    }
    #endregion

    #region IDisposable Members

    protected virtual void Dispose(bool disposing)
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
}
